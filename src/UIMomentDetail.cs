/*
 * Moment detail screen. SetData draws the moment through a UICShareMoment, gives each picture a
 * UICImgBtn with its index and the shared textures, and adds a video button when the moment has a
 * video; then it sizes the comment area and requests the comments. The reply is turned into rows
 * whose height grows with content length, and UICScrollComment clears and refills with them.
 * Sending a comment posts it, raises the shown count at once and reloads the list when the server
 * answers.
 */
using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;
using TorroNia.AutoQuote;
using Data;
using BestHTTP;
using BestHTTP.JSON.LitJson;
using Ma;

[AAutoQuote]
public class UIMomentDetail : BaseILUI
{
    public Button returnBtn;
    public Transform perMoment;
    public Button sendBtn;
    public Transform allComment;
    private string selectUserID;
    private string dynamicID;
    public GameObject popGo;
    public Text commentText;
    public Transform imgParent;
    private Texture[] images;
    public Text commentNum;
    public UICScrollComment commentScroll;
    /// <summary>
    /// A comment row gets one extra line of fontSize height for each full rowFonts characters; see
    /// OnGetAllComment.
    /// </summary>
    private int rowFonts = 60;
    private float fontSize = 20;
    public GameObject videoPanel;
    private float viewportLen;
    public RectTransform viewport;
    public InputField inputF;
    public bool isMe;
    public int index;
    public string dynamicId;
    public RectTransform node;
    public Transform commentContent;

    void Start()
    {
        returnBtn.onClick.AddListener(OnReturnBtn);
        sendBtn.onClick.AddListener(OnSentComment);
    }

    public override void NormalRefresh()
    {
        // Only the "ShowDetail" argument sets isDetail on the moment; any other argument leaves it
        // unchanged.
        if (arg as string == "ShowDetail")
        {
            perMoment.GetComponent<UICShareMoment>().isDetail = true;
        }
        //清除之前的评论
        for (int i = 0; i < commentContent.childCount; i++)
        {
            commentContent.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void SetCommentViewHeight()
    {
        //改变滚动框起始位置
        RectTransform rt = allComment.GetComponent<RectTransform>();
        // The comment area's top is placed 15 units below node, and its height is the distance
        // from that top to the send button's local y.
        float contentY = node.position.y - 15;
        rt.position = new Vector3(rt.position.x, contentY);

        //设置滚动框高度
        float btnPos = sendBtn.GetComponent<RectTransform>().localPosition.y;
        float viewHeight = Mathf.Abs(btnPos - rt.localPosition.y);

        Debug.Log(btnPos + "+" + rt.localPosition.y + "=" + viewHeight);
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, viewHeight);
    }

    private void OnReturnBtn()
    {
        gameObject.SetActive(false);
        UIMa.ShowUI<UIMainDiscover>(EUI.UIMainDiscover);
    }

    public void SetData(ScrollDa da, Texture[] imgs)
    {
        // images refers to the caller's array (null for a moment without pictures), so the viewer
        // shares its textures.
        images = imgs;
        //设置详情
        UICShareMoment details = perMoment.GetComponent<UICShareMoment>();
        details.isMe = isMe;
        details.index = index;
        details.dynamicId = da.data.dynamic_id.ToString();
        details.isNeedScroll = false;
        details.RefreshMoment(da);

        selectUserID = da.data.user_id.ToString();
        dynamicID = da.data.dynamic_id.ToString();

        //图片
        // The children of the moment shown before are destroyed only at the end of the frame, so the
        // new pictures or video are the last child.
        Transform imgT = details.mTextInput.transform.GetChild(details.mTextInput.transform.childCount - 1);
        Debug.Log(imgT.name);
        for (int i = 0; i < imgT.childCount; i++)
        {
            UICImgBtn img = imgT.GetChild(i).gameObject.GetComponent<UICImgBtn>();
            if (img == null)
            {
                img = imgT.GetChild(i).gameObject.AddComponent<UICImgBtn>();
            }
            img.curIndex = i;
            // Every picture gets its own position but the same images array.
            img.mTextures = images;
        }
        //视频
        if (da.data.video_text != "")
        {
            // The video is the new last child, so each moment's video gets its own UICVideoBtn.
            UICVideoBtn videoBtn = imgT.gameObject.AddComponent<UICVideoBtn>();
            videoBtn.URL = da.data.video_text;
            videoBtn.videoPanel = videoPanel;
        }
        //调整评论框高度
        SetCommentViewHeight();

        #region 动态评论
        //获取服务器端评论
        GetCommentData();

        #endregion
    }

    /// <summary>
    /// 获取评论数据
    /// </summary>
    public void GetCommentData()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("user_id", PlayerMa.I.userId);
        dic.Add("dynamic_id", dynamicID);
        HTTPMa.I.SendHTTP("/api/getDynamicCommentList", dic, OnGetAllComment);
    }

    private void OnGetAllComment(JsonData json)
    {
        Debug.Log(json["result"].ToJson());
        CommentListJson listData = JsonUtility.FromJson<CommentListJson>(json.ToJson());
        int num = listData.result.Count;
        ScrollCommentData[] comments = new ScrollCommentData[num];
        for (int i = 0; i < num; i++)
        {
            ScrollCommentData da = new ScrollCommentData();
            // Integer division, so only full 60-character runs add height: 130 characters gives
            // 130/60 = 2 lines, which is 40 extra, and a comment under 60 characters adds nothing.
            int len = listData.result[i].content.Length / rowFonts;
            da.perH = len * fontSize;
            da.data = listData.result[i];
            comments[i] = da;
        }
        // Clearing first lets a reload after sending replace the old rows instead of adding to
        // them.
        commentScroll.ClearAll();
        commentScroll.AddAllNode(comments);
    }
    /// <summary>
    /// 发送评论
    /// </summary>
    private void OnSentComment()
    {
        if (commentText.text != "")
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Clear();
            dic.Add("user_id", PlayerMa.I.userId);
            dic.Add("dynamic_id", dynamicID);
            dic.Add("content", inputF.text);
            //评论动态
            HTTPMa.I.SendHTTP("/api/dynamicComment", dic, OnSend, HTTPMethods.Post);
            inputF.text = string.Empty;
            // The shown count rises before the server answers; int.Parse throws unless commentNum
            // holds a plain integer.
            int num = int.Parse(commentNum.text) + 1;
            commentNum.text = num.ToString();
        }
        else
        {
            UIPopTool.ShowPop("物格社交：评论内容不能为空！", popGo.transform.position);
        }
    }

    private void OnSend(JsonData json)
    {
        Debug.Log(json["message"].ToString());
        // Reloads the whole list so the new comment appears with the server's data.
        GetCommentData();
    }
}
