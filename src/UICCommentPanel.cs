/*
 * Runs the popup that sends a comment on a dynamic post. Sending posts user_id, dynamicID and the
 * input text to /api/dynamicComment, but only if the input is non-empty. OnSend then bumps the
 * displayed comment count, shows a success pop, asks detailMoment to reload its comments and hides
 * the panel. selectUserID is not read here. The input is cleared every time the panel is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorroNia;
using TorroNia.AutoQuote;
using BestHTTP.JSON.LitJson;
[AAutoQuote]
public class UICCommentPanel : MonoBehaviour
{
    #region NodeInit
#pragma warning disable 649
    [SerializeField]
    public Button mCancelBtn;
    [SerializeField]
    public Text mText;
    [SerializeField]
    public Button mSendBtn;
#pragma warning restore 649
    #endregion
    public string selectUserID;
    public string dynamicID;
    public Text commentNum;
    public GameObject popGo;
    public UIMomentDetail detailMoment;
    public InputField mInputField;
    #region ButtonClickCallback

    void OnClickCancelBtn(Button go)
    {
        this.gameObject.SetActive(false);
    }

    void OnClickSendBtn(Button go)
    {
        // Empty input sends nothing and shows a warning pop at popGo's position instead.
        if(mInputField.text!="")
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Clear();
            data.Add("user_id", Singleton<PlayerMa>.I.userId);
            data.Add("dynamic_id", dynamicID);
            data.Add("content", mInputField.text);
            // The input is cleared as soon as the request goes out, before any reply arrives.
            mInputField.text = "";
            SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/dynamicComment", data, OnSend);
        }
        else
        {
            TorroNia.UIPopTool.ShowPop("评论内容不能为空！", popGo.transform.position);
        }
    }
    #endregion
    public void InitUI()
    {
        if(mCancelBtn != null)
        {
            mCancelBtn.onClick.AddListener(()=> {OnClickCancelBtn(mCancelBtn);});
        }
        if(mSendBtn != null)
        {
            mSendBtn.onClick.AddListener(()=>{OnClickSendBtn(mSendBtn);});
        }
    }

    void Start()
    {
        InitUI();
    }

    void OnEnable()
    {
        mInputField.text = "";
    }
    void OnSend(JsonData json)
    {
        Debug.Log(json["message"].ToString());
        // int.Parse needs commentNum to hold a plain integer; a label of "3" becomes "4".
        var num = int.Parse(commentNum.text) + 1;
        commentNum.text = num.ToString();
        TorroNia.UIPopTool.ShowPop("评论成功！", popGo.transform.position);
    
        // Any exception from reloading the detail view's comments is swallowed, so the panel still
        // closes.
        try
        {
            detailMoment.GetCommentData();
        }
        catch
        {

        }
        this.gameObject.SetActive(false);
    }

}
