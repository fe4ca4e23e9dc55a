/*
 * Draws one post in a feed or detail view and handles its buttons. Awake wires the buttons and
 * builds the picture callbacks. Refresh binds a post's name, date, counts, follow state, text and
 * up to nine pictures, downloading textures asynchronously. Each picture callback checks that the
 * row still holds the same post, so a row rebound to another post ignores late downloads. The
 * follow, avatar, like, comment and detail buttons send requests or open other panels, using the
 * bound post and toID.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TorroNia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UICMommentItem : MonoBehaviour
{
    public Button mBtnConcern;
    public Button mBtnOther;
    public Button mBtnLike;
    public Button mBtnHead;
    public Button mBtnComment;

    public Button mBtnDetail1;
    public Button mBtnDetail2;
    public Button mBtnDetail3;
    public RawImage mHeadImg;
    public Text mCommentNum;
    public Text mLikeNum;

    public Text mTextInput;
    public Text mUserName;
    public Text mDate;
    public GameObject mImgContent;
    public GameObject mImgPic;
    [HideInInspector]
    public int friendType = 0;

    /// <summary>
    /// Slot 0 fills the single-picture view; slots 1 to 9 fill grid children 0 to 8.
    /// </summary>
    System.Action<Texture>[] onImgSetArray = new System.Action<Texture>[10];

    public int dynamicID;
    public int toID;


    /// <summary>
    /// The post last passed to Refresh; picture callbacks compare against it to drop stale results.
    /// </summary>
    Data.PerUserData data;

    /// <summary>
    /// True for the copy shown inside UIDetailMomment, where the detail buttons do nothing.
    /// </summary>
    public bool isDetailMomment;

    /// <summary>
    /// Set once the picture callbacks exist, so Awake and Init can both call InitImgAction without
    /// rebuilding them.
    /// </summary>
    bool isInit;
    // Use this for initialization
    void Awake()
    {
        mBtnConcern.onClick.AddListener(OnBtnConcern);
        mBtnOther.onClick.AddListener(OnBtnOther);
        mBtnLike.onClick.AddListener(OnBtnLike);
        mBtnHead.onClick.AddListener(OnBtnHead);
        mBtnComment.onClick.AddListener(OnBtnComment);
        mBtnDetail1.onClick.AddListener(OnBtnDetail);
        mBtnDetail2.onClick.AddListener(OnBtnDetail);
        mBtnDetail3.onClick.AddListener(OnBtnDetail);
        InitImgAction();
    }


    /// <summary>
    /// Clears isDetailMomment so the row can open the detail view again.
    /// </summary>
    public void Init()
    {
        InitImgAction();
        isDetailMomment = false;
    }

    public void Refresh(Data.PerUserData data)
    {

        this.data = data;
        this.toID = data.user_id;
        // Every picture and text area starts hidden, so nothing from the previously bound post
        // stays visible.
        mImgContent.SetActive(false);
        mImgPic.SetActive(false);
        mTextInput.gameObject.SetActive(false);

        friendType = data.friend_type;
        // Types 3 and 0 hide the follow button; every other value shows it.
        if (friendType == 3 || friendType == 0)//自己||已关注
        {
            mBtnConcern.gameObject.SetActive(false);
        }
        else//未关注
        {

            mBtnConcern.gameObject.SetActive(true);
        }
        // The cut to 8 characters is written back into the post data.
        if (data.dynamic_user_name.Length > 8)
            data.dynamic_user_name = data.dynamic_user_name.Substring(0, 8);
        mUserName.text = data.dynamic_user_name;
        mDate.text = data.create_time;
        // An empty count string is shown as 0.
        if (data.favor_num != "")
            mLikeNum.text = data.favor_num;
        else
            mLikeNum.text = "0";
        if (data.comment_num != "")
            mCommentNum.text = data.comment_num;
        else
            mCommentNum.text = "0";
        // Only types 2 and 3 change the like icon; any other value keeps the current sprite.
        if (data.favor_type == 2)//未点赞 
        {
            var path = "Assets/SollalorAsset/UI/Discover/favor.png";
            mBtnLike.GetComponent<Image>().sprite = TorroNia.ResourcesMa.Load<Sprite>(path);
        }
        else if (data.favor_type == 3)//已点赞
        {
            var path = "Assets/SollalorAsset/UI/Discover/favor2.png";
            mBtnLike.GetComponent<Image>().sprite = TorroNia.ResourcesMa.Load<Sprite>(path);

        }
        // Unlike the picture downloads, the avatar callback has no check against a later rebind.
        TorroNia.SingletonMono<Ma.HTTPMa>.I.DownloadTexture(data.dynamic_user_headImg, OnHeadSet);
        if (data.content != "")
        {
            mTextInput.gameObject.SetActive(true);
            mTextInput.text = data.content;
        }
        else
        {
            mTextInput.gameObject.SetActive(false);
        }
        int num = data.picture_text.Count;
        // One picture uses the large single view; two or more use the grid.
        if (num == 1)
        {
            mImgPic.SetActive(true);
            // The captured data is compared with this.data by reference, so a download finishing
            // after the row was rebound is ignored.
            TorroNia.SingletonMono<Ma.HTTPMa>.I.DownloadTexture(data.picture_text[0], (t) => { if (this.data == data) onImgSetArray[0](t); });
        }
        else if (num > 1)  // 大于一张图片
        {
            mImgContent.SetActive(true);
            // All grid cells are hidden first; each cell is shown only when its own texture
            // arrives.
            for (int i = 0; i < mImgContent.transform.childCount; i++)
                mImgContent.transform.GetChild(i).gameObject.SetActive(false);
            // At most 9 pictures are shown. Example: 4 pictures use slots 1 to 4, which show grid
            // children 0 to 3, while children 4 to 8 stay hidden.
            for (int i = 0; i < num && i < 9; i++)
            {
                var onImgSet = onImgSetArray[i + 1];
                TorroNia.SingletonMono<Ma.HTTPMa>.I.DownloadTexture(data.picture_text[i], (t) => { if (this.data == data) onImgSet(t); });
            }
        }
    }

    void OnHeadSet(Texture t)
    {

        if (mHeadImg != null)
        {
            mHeadImg.texture = t;
        }
    }

    void InitImgAction()
    {
        if (isInit)
            return;
        onImgSetArray[0] = (t) =>
        {
            mImgPic.transform.GetChild(0).GetComponent<RawImage>().texture = t;
        };
        for (int i = 0; i < 9; i++)
        {
            // A local copy per pass, so each callback keeps its own child index.
            int count = i;
            onImgSetArray[i + 1] = (t) =>
            {
                mImgContent.transform.GetChild(count).gameObject.SetActive(true);
                mImgContent.transform.GetChild(count).GetComponent<RawImage>().texture = t;
            };
        }
        isInit = true;
    }
    void OnBtnConcern()
    {
        // Asks for the posting user's info; OnConcern then opens the person card.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
        param.Add("to_id", toID.ToString());

        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/getUserDynamic", param,
            OnConcern, BestHTTP.HTTPMethods.Get
        );
    }

    void OnConcern(BestHTTP.JSON.LitJson.JsonData obj)
    {
        // Only the "result" field is parsed into UserInfo; no card opens when parsing yields null.
        var d = JsonUtility.FromJson<Data.UserInfo>(obj["result"].ToJson());
        if (d != null)
        {
            PersonCardArgs args = new PersonCardArgs();
            args.user = d;
            // Types 2 and 3 set both button types to the same value; any other type leaves the
            // args' defaults.
            if (friendType == 2)
            {
                args.addBtnType = 2;
                args.setBtnType = 2;
            }
            else if (friendType == 3)
            {
                args.addBtnType = 3;
                args.setBtnType = 3;
            }
            args.toID = toID.ToString();
            TorroNia.UIMa.ShowUI(EUI.UIPersonCard, args);

        }
    }
    void OnBtnOther()
    {
        UIMainBottom ui = TorroNia.UIMa.GetUI<UIMainBottom>(EUI.UIMainBottom);
        // Passes the posting user's id to the bottom bar's ShowTipsOff.
        ui.ShowTipsOff(toID.ToString());
    }
    void OnBtnLike()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
        param.Add("dynamic_id", data.dynamic_id.ToString());
        param.Add("dynamic_user_id", data.user_id.ToString());
        // Sends the opposite of the current state: liked (3) sends 2, anything else sends 3.
        if (data.favor_type == 3)
        {
            param.Add("favor_status", "2");
        }
        else
        {
            param.Add("favor_status", "3");
        }
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/dynamicFavor", param, OnFavor, BestHTTP.HTTPMethods.Post);
    }

    void OnFavor(BestHTTP.JSON.LitJson.JsonData json)
    {
        // Only a status of "1" changes anything; "result" holds the new like count.
        if (json["status"].ToString() == "1")
        {
            data.favor_num = json["result"].ToString();               
            //这里可能是从朋友圈进入该组件，当前已经离开朋友圈页
            if (mLikeNum)
                mLikeNum.text = data.favor_num;

            // The state flips 2 to 3; any other value, including 3, becomes 2.
            if (data.favor_type == 2)
            {
                data.favor_type = 3; //已点赞
                var path = "Assets/SollalorAsset/UI/Discover/favor2.png";
                mBtnLike.GetComponent<Image>().sprite = TorroNia.ResourcesMa.Load<Sprite>(path);
            }
            else
            {
                data.favor_type = 2;//未点赞
                var path = "Assets/SollalorAsset/UI/Discover/favor.png";
                mBtnLike.GetComponent<Image>().sprite = TorroNia.ResourcesMa.Load<Sprite>(path);
            }
        }
    }
    void OnBtnHead()
    {

        // Same request as the follow button, but the card opens with button types 1 and 2 whatever
        // friendType is.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
        param.Add("to_id", toID.ToString());

        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/getUserDynamic", param,
            OnGetUserInfo, BestHTTP.HTTPMethods.Get
        );
    }

    void OnGetUserInfo(BestHTTP.JSON.LitJson.JsonData obj)
    {
        var d = JsonUtility.FromJson<Data.UserInfo>(obj["result"].ToJson());
        if (d != null)
        {
            PersonCardArgs args = new PersonCardArgs();
            args.user = d;
            args.addBtnType = 1;
            args.setBtnType = 2;
            args.toID = toID.ToString();
            TorroNia.UIMa.ShowUI(EUI.UIPersonCard, args);

        }
    }

    void OnBtnComment()
    {
        // Hands the comment view this post's ids and this row's own comment-count Text.
        UIMainBottom mBottom = TorroNia.UIMa.GetUI<UIMainBottom>(EUI.UIMainBottom);
        GameObject commentScrollView = mBottom.ShowComment();
        UICCommentPanel p = commentScrollView.GetComponent<UICCommentPanel>();
        p.selectUserID = data.user_id.ToString();
        p.dynamicID = data.dynamic_id.ToString();
        p.commentNum = mCommentNum;
    }

    void OnBtnDetail()
    {
        // The copy inside the detail view skips this, so it cannot open another detail view.
        if (!isDetailMomment)
        {
            // The row height is passed so the detail view can place its comment area below the
            // post.
            float len = GetComponent<RectTransform>().sizeDelta.y;
            var detailPanel = TorroNia.UIMa.ShowUI<UIDetailMomment>(EUI.UIDetailMomment);
            detailPanel.SetData(data, len);
            var mom = TorroNia.UIMa.GetUI<UIMommentsPage>();
            // UIDetailMomment's return button sets this back to true.
            mom.isNotCoverRefresh = false;
        }
    }
}
