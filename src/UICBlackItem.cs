/*
 * Shows one blacklist entry, with a head image downloaded from the entry's URL and the note name.
 * Its remove button posts user_id and friend_id to /api/moveBlockFriend and then refreshes the
 * UISetBlacklist screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UICBlackItem : BaseILUI
{
    #region NodeInit
#pragma warning disable 649
    [SerializeField]
    public RawImage mImage;
    [SerializeField]
    public Text mText;
    [SerializeField]
    public Button mBtnRemove;
#pragma warning restore 649
    #endregion
    #region ButtonClickCallback

    void OnClickBtnRemove(Button go)
    {
        // The dictionary is shared across clicks, so it is cleared first; Dictionary.Add throws on
        // a key that is already present.
        dic.Clear();
        dic.Add("user_id",Singleton<PlayerMa>.I.userId);
        dic.Add("friend_id",data.friend_id.ToString());
        SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/moveBlockFriend", dic, (obj) =>
        {

            Debug.Log(obj["message"].ToJson());
        });
        // This refresh runs right after the request is sent, not from the response callback.
        UIMa.GetUI<UISetBlacklist>(EUI.UISetBlacklist).NormalRefresh();
    }
   
    #endregion
    public void InitUI()
    {
        if (mBtnRemove != null)
        {
            mBtnRemove.onClick.AddListener(() => { OnClickBtnRemove(mBtnRemove); });
        }
    }

    void Start()
    {
        InitUI();
    }

    Data.BlackItemJson data = new Data.BlackItemJson();

    Dictionary<string,string> dic = new Dictionary<string, string>();

    /// <summary>
    /// Refresh stores the entry so that a later remove sends this entry's friend_id.
    /// </summary>
    public void Refresh(Data.BlackItemJson  data)
    {
        this.data = data;
        Debug.Log( data.headImg);
        SingletonMono<Ma.HTTPMa>.I.DownloadTexture(data.headImg, (t) => {
            // The download finishes asynchronously, so the texture is set only if mImage is still
            // assigned.
            if (mImage != null)
            {
                mImage.texture = t;
            }
        });
        mText.text = data.note_name;
    }
}
