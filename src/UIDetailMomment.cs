/*
 * Shows one post at full size above its comment list and lets the user add a comment. SetData
 * stores the post and places the comment area below it. 0.3 seconds later it sizes that area,
 * fetches the comments and refreshes the embedded post row as a detail copy. Sending a comment
 * posts it, raises the shown count at once, and reloads the list when the server answers.
 */
using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单条朋友圈详情界面
/// </summary>
public class UIDetailMomment : BaseILUI
{
    /// <summary>
    /// 返回按钮
    /// </summary>
    public Button returnBtn;

    /// <summary>
    /// 该朋友圈结构体
    /// </summary>
    public RectTransform perMoment;
    /// <summary>
    /// 发送按钮
    /// </summary>
    public Button sendBtn;
    /// <summary>
    /// 评论整体受限框
    /// </summary>
    public RectTransform allComment;
    /// <summary>
    /// 被评论人ID
    /// </summary>
    private string selectUserID;
    /// <summary>
    /// 动态ID
    /// </summary>
    private string dynamicID;
    /// <summary>
    /// 提示文本空时弹出描述
    /// </summary>
    public GameObject popGo;
    /// <summary>
    /// 评论文本
    /// </summary>
    public Text commentText;
    /// <summary>
    /// 当前评论数
    /// </summary>
    public Text commentNum;
    public UICScrollComment commentScroll;

    /// <summary>
    /// Estimated characters per text row and pixel height per row, used for each comment's perH.
    /// </summary>
    int rowFonts = 60, fontSize = 20;

    public InputField inputF;
    public int index;
    public string dynamicId;
    //帖子底部
    public RectTransform node;
    public Transform commentContent;
    Data.PerUserData data;
    private void Start()
    {
        returnBtn.onClick.AddListener(OnReturnBtn);
        sendBtn.onClick.AddListener(OnSentComment);
    }

    public override void NormalRefresh()
    {
        //关闭所有的子节点
        for (int i = 0; i < commentContent.childCount; i++)
        {
            // Comment rows are hidden, not destroyed.
            commentContent.GetChild(i).gameObject.SetActive(false);
        }
    }

    void SetCommentViewHeight()
    {
        //帖子结尾Y坐标
        float endY = node.anchoredPosition.y - 10f;
        // Example: node at y -600 and send button at y -1200 give endY -610 and a height of 590.
        float height = Mathf.Abs(sendBtn.GetComponent<RectTransform>().anchoredPosition.y - endY);

        float width = allComment.sizeDelta.x;
        // Only the height changes; the width is kept.
        allComment.sizeDelta = new Vector2(width, height);

        // The list is fetched only after the area has been sized.
        GetCommentData();
    }

    void OnReturnBtn()
    {
        // Setting isNotCoverRefresh to true undoes the false set when the detail view was opened.
        gameObject.SetActive(false);
        var mmp = TorroNia.UIMa.ShowUI<UIMommentsPage>(EUI.UIMommentsPage);
        mmp.isNotCoverRefresh = true;
    }

    /// <summary>
    /// 设置界面数据
    /// </summary>
    /// <param name="da">朋友圈</param>
    public void SetData(Data.PerUserData da, float len)
    {

        data = da;
        // The extra 10 leaves a gap between the post and the comment area.
        float heightOffset = len + 10;
        allComment.anchoredPosition = perMoment.anchoredPosition - new Vector2(0, heightOffset);
        selectUserID = da.user_id.ToString();
        dynamicID = da.dynamic_id.ToString();

        // Both steps run 0.3 seconds later, not within this call.
        this.Invoke("SetCommentViewHeight", 0.3f);

        this.Invoke("OnRefreshItem", 0.3f);

    }

    void OnRefreshItem()
    {
        var item = perMoment.GetComponent<UICMommentItem>();
        // Marks the embedded row as a detail copy, so its detail buttons do nothing.
        item.isDetailMomment = true;
        item.Refresh(data);
    }

    /// <summary>
    /// 获取评论数据
    /// </summary>
    public void GetCommentData()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
        param.Add("dynamic_id", dynamicID);
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/getDynamicCommentList", param,
            OnGetAllComment, BestHTTP.HTTPMethods.Get
        );
    }

    void OnGetAllComment(BestHTTP.JSON.LitJson.JsonData json)
    {
        var info = JsonUtility.FromJson<Data.CommentListJson>(json.ToJson());

        int count = info.result.Count;
        ScrollCommentData[] nodes = new ScrollCommentData[count];
        for (int i = 0; i < count; i++)
        {
            ScrollCommentData da = new ScrollCommentData();
            // Integer division. Example: a 130-character comment gives 2 rows and perH 40;
            // anything under 60 characters gives 0.
            int rowCount = info.result[i].content.Length / rowFonts;
            da.perH = rowCount * fontSize;
            da.data = info.result[i];
            nodes[i] = da;
        }
        // The whole list is replaced on each load, including the reload after sending.
        commentScroll.ClearAll();
        commentScroll.AddAllNode(nodes);
    }

    /// <summary>
    /// 发送评论
    /// </summary>
    void OnSentComment()
    {
        // The emptiness check reads commentText, while the text sent is inputF.text.
        if (commentText.text != "")
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Clear();
            param.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
            param.Add("dynamic_id", dynamicID);
            param.Add("content", inputF.text);
            TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/dynamicComment", param,
                OnSend, BestHTTP.HTTPMethods.Post
            );
            // The input is cleared as soon as the request is sent, before the server answers.
            inputF.text = string.Empty;
            // The count goes up locally without waiting for the reply; int.Parse throws if the
            // shown text is not a whole number.
            int curNum = int.Parse(commentNum.text) + 1;
            commentNum.text = curNum.ToString();

        }
        else
        {//弹出提示框
            TorroNia.UIPopTool.ShowPop("物格社交,评论内容不能为空", popGo.transform.position);
        }

    }

    void OnSend(BestHTTP.JSON.LitJson.JsonData json)
    {
        Debug.Log(json["message"].ToString());
        // The comment list is fetched again after every reply, whatever the message says.
        GetCommentData();
    }
}
