/*
 * Fetches an album from api/getUserAlbum on every refresh and fills mContent with one row per
 * result entry through UGUITool.RefreshChild. When the screen is opened with an argument, that
 * argument is sent as to_id; otherwise the player's own id goes as user_id. The parsed reply is
 * kept in userAlbum so the per-row callback can read it by index, and calSize recomputes the
 * content size afterwards.
 */
using System.Collections.Generic;
using Data;
using Ma;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UISelfAlbum : BaseILUI
{
    [SerializeField]
    public UnityEngine.UI.Button mBtnBack;
    [SerializeField]
    public GameObject mContent;

    public CalRectTranformSize calSize;
    
    private UserAlbumJson userAlbum;

    private void OnClickBtnBack(UnityEngine.UI.Button go)
    {
        base.UIClose();
    }
    public void InitUI()
    {
        if (this.mBtnBack != null)
        {
            this.mBtnBack.onClick.AddListener(delegate() { OnClickBtnBack (this.mBtnBack); });
        }
    }

    public override void NormalInit()
    {
        InitUI();
    }

    public override void NormalRefresh()
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        // When set, arg must be a string, since the cast throws InvalidCastException for other
        // types.
        if (arg != null)
        {
            postData.Clear();
            postData.Add("to_id",(string)arg);
            Debug.Log(arg.ToString()+ postData.Count);
            SingletonMono<HTTPMa>.I.SendHTTP("api/getUserAlbum",postData,OnGetUserAlbum,BestHTTP.HTTPMethods.Get);
        }
        else
        {
            postData.Clear();
            postData.Add("user_id",Singleton<PlayerMa>.I.userId);
            SingletonMono<HTTPMa>.I.SendHTTP("api/getUserAlbum",postData,OnGetUserAlbum,BestHTTP.HTTPMethods.Get);
        }
    }
    void OnGetUserAlbum(BestHTTP.JSON.LitJson.JsonData obj)
    {
        Debug.Log("OnGetUserAlbum: "+obj.ToJson());
        // The LitJson data is turned back into text so that Unity's JsonUtility can map it onto
        // UserAlbumJson.
        userAlbum = JsonUtility.FromJson<UserAlbumJson>(obj.ToJson());
        OnRefreshAlbum(userAlbum);
    }

    public override void NormalClose()
    {
    }

    void OnRefreshAlbum(UserAlbumJson data)
    {
        // A null album removes all rows. Destroy is deferred to the end of the frame, so
        // childCount doesn't shrink while this loop runs.
        if (data == null)
        {
            for (int i = 0; i < mContent.transform.childCount; i++)
            {
                Destroy(mContent.transform.GetChild(i).gameObject);
            }
            return;
        }
        // RefreshChild gets the entry count and calls OnRefreshRowAlbum for each child. CalSize
        // runs afterwards, so it measures the filled rows.
        UGUITool.RefreshChild(data.result.Count, mContent.transform, OnRefreshRowAlbum);
        calSize.CalSize();
    }

    void OnRefreshRowAlbum(GameObject go,int index)
    {
        var rowAlbum = go.GetComponent<UICSelfAlbumRow>();
        var data = userAlbum;
        // Children beyond the entry count are hidden rather than destroyed.
        if (index >= data.result.Count)
        {
            rowAlbum.gameObject.SetActive(false);
            return;
        }

        var row = data.result[index];
        rowAlbum.RefreshRow(row);
    }
}
