/*
 * Renders one post in a feed list or in a detail view, chosen by isNeedScroll, and handles the
 * buttons on that post. RefreshMoment takes a ScrollDa and fills the author, date, like and
 * comment counts and like icon. It then builds either a video player or picture children under the
 * text, and resizes the row to defaultH plus the content height. Pictures and the avatar download
 * asynchronously, and the picture callbacks compare the row's current data against the post they
 * were started for. Likes post to the server and OnFavor flips the local like state. The head and
 * follow buttons fetch the author's profile and open a person card, and the detail button opens
 * UIMomentDetail with the textures collected so far.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Data;
using Ma;
using TorroNia;
using DG.Tweening;
using BestHTTP.JSON;
using BestHTTP.JSON.LitJson;
using TorroNia.AutoQuote;
using UnityEngine.Video;

[AAutoQuote]
public class UICShareMoment : MonoBehaviour
{

    [SerializeField]
    public Text mUserName;
    [SerializeField]
    public Text mDate;
    [SerializeField]
    public Button mBtnConcern;
    [SerializeField]
    public Button mBtnOther;
    [SerializeField]
    public Button mBtnLike;
    [SerializeField]
    public Text mLikeNum;
    [SerializeField]
    public Button mBtnComment;
    [SerializeField]
    public Text mCommentNum;
    [SerializeField]
    public Button mBtnShare;
    [SerializeField]
    public Button mHead;
    [SerializeField]
    public RawImage mHeadImg;
    [SerializeField]
    public Text mTextInput;
    [SerializeField]
    public Button mBtnDetail;

    /// <summary>
    /// Picture RawImages for the current post, rebuilt by each RefreshMoment; download callbacks
    /// index into it, so its length bounds which callbacks still apply.
    /// </summary>
    private RawImage[] shareImge;
    public GameObject mImgPic;
    public GameObject imgContent;
    private int fontSize;
    public GameObject tipsOff;

    public Data.PerUserData data;
    /// <summary>
    /// One texture callback per picture in the grid path, built by InitImgSetArray so each closure
    /// keeps its own index.
    /// </summary>
    Action<Texture>[] onImgSetArray;

    public GameObject commentPanel;
    public GameObject momentDetail;

    /// <summary>
    /// Downloaded picture textures in post order; slots stay null until their download completes,
    /// and OnClickBtnDetail hands this array to UIMomentDetail as it is at click time.
    /// </summary>
    public Texture[] images;

    /// <summary>
    /// Follow button does not change the follow state here. It fetches the author's profile and
    /// opens the person card, with the friendType buttons set in OnConcern.
    /// </summary>
    private void OnClickBtnConcern(Button go)
    {
        Dictionary<string, string> dataDic = new Dictionary<string, string>();
        dataDic.Add("user_id", PlayerMa.I.userId);
        // to_id is the post author's id copied in RefreshMoment; the response goes to OnConcern.
        dataDic.Add("to_id", toID.ToString());
        HTTPMa.I.SendHTTP("api/getUserDynamic", dataDic, OnConcern);
    }

    /// <summary>
    /// Author id of the current post, set in RefreshMoment and used by the follow, head and report
    /// actions.
    /// </summary>
    private int toID;
    private void OnClickBtnOther(Button go)
    {
        // isMe decides between reporting another user's post and deleting one's own.
        if (!isMe)
        {
            UIMa.GetUI<UIMainBottom>(EUI.UIMainBottom).ShowTipsOff(toID.ToString());
        }
        else
        {
            // The delete panel is reused, so its fields are overwritten on each open with this
            // row's dynamicId and index.
            deletePan.SetActive(true);
            var delete=deletePan.GetComponent<UICDeleteMomment>();
            delete.dynamicId = dynamicId;
            delete.index = index;
            delete.isDetail = true;
        }

    }

    public GameObject deletePan;
    public int index;
    private void OnClickBtnLike(Button go)
    {
        Dictionary<string, string> dataDic = new Dictionary<string, string>();
        dataDic.Add("user_id", PlayerMa.I.userId);
        dataDic.Add("dynamic_id", data.dynamic_id.ToString());
        dataDic.Add("dynamic_user_id", data.user_id.ToString());
        // The favor_status sent is the opposite of the current state: favor_type 3 sends 2, any
        // other value sends 3. Local state and icon change only in OnFavor after the server
        // answers.
        if (data.favor_type == 3)
        {
            dataDic.Add("favor_status", "2");
        }
        else
        {
            dataDic.Add("favor_status", "3");
        }

        HTTPMa.I.SendHTTP("/api/dynamicFavor", dataDic, OnFavor, BestHTTP.HTTPMethods.Post);
    }

    /// <summary>
    /// 评论按钮 
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnComment(Button go)
    {
        // The comment panel opens only in list mode; with isNeedScroll false the button does
        // nothing.
        if (!isNeedScroll)
        {
            return;
        }

        var comment = UIMa.GetUI<UIMainBottom>(EUI.UIMainBottom).ShowComment().GetComponent<UICCommentPanel>();
        comment.selectUserID = data.user_id.ToString();
        comment.dynamicID = data.dynamic_id.ToString();
        // Passing mCommentNum hands the panel this row's count label rather than a copy of the
        // number.
        comment.commentNum = mCommentNum;
    }

    private void OnClickBtnShare(Button go)
    {
        // Sharing only writes a log line; no request is sent.
        Debug.Log("进入分享界面--微信QQ");
    }

    private void OnClickHead(Button go)
    {
        Dictionary<string, string> dataDic = new Dictionary<string, string>();
        dataDic.Add("user_id", PlayerMa.I.userId);
        dataDic.Add("to_id", toID.ToString());
        // Same request as the follow button, but the response goes to OnGetUserInfo, which opens
        // the card with fixed button types.
        HTTPMa.I.SendHTTP("api/getUserDynamic", dataDic, OnGetUserInfo);
    }

    private void OnClickBtnDetail(Button go)
    {
        ScrollDa scrollDa = new ScrollDa();
        scrollDa.data = data;
        scrollDa.perHeight = dataScroll.perHeight;
        // In the grid path pictures are imagH square, while a lone list picture is oneImgH tall,
        // so the height passed on shrinks by the difference; with oneImgH 400 and imagH 190 that
        // is 210.
        if (data.picture_text.Count == 1)
        {
            scrollDa.perHeight -= (oneImgH - imagH);
        }
        UIMa.ShowUI<UIMomentDetail>(EUI.UIMomentDetail, "ShowDetail").SetData(scrollDa, images);
    }
    
    /// <summary>
    /// 每行60个字符
    /// </summary>
    int perRowText = 60;

    /// <summary>
    /// Base row height; RefreshMoment resets to it before adding the post's content height.
    /// </summary>
    float defaultH = 175;
    /// <summary>
    /// Height of a lone picture in list mode; Start replaces the 400 with DiscoverMa's value.
    /// </summary>
    float oneImgH = 400;
    /// <summary>
    /// Side length of each square picture in the grid path.
    /// </summary>
    float imagH = 190;
    
    public bool isMe = false;
    public string dynamicId;
    int friendType = 0;

    public bool isDetail;
    /// <summary>
    /// Last ScrollDa given to RefreshMoment; its perHeight feeds the detail view.
    /// </summary>
    ScrollDa dataScroll = new ScrollDa();

    /// <summary>
    /// Each call adds another listener to every button, so a second call would fire each handler
    /// twice; Start calls it once.
    /// </summary>
    public void InitUI()
    {
        if (mBtnConcern != null)
        {
            mBtnConcern.onClick.AddListener(() => { OnClickBtnConcern(mBtnConcern); });
        }

        if (mBtnOther != null)
        {
            mBtnOther.onClick.AddListener(() => { OnClickBtnOther(mBtnOther); });
        }

        if (mBtnLike != null)
        {
            mBtnLike.onClick.AddListener(() => { OnClickBtnLike(mBtnLike); });
        }

        if (mBtnComment != null)
        {
            mBtnComment.onClick.AddListener(() => { OnClickBtnComment(mBtnComment); });
        }

        if (mBtnShare != null)
        {
            mBtnShare.onClick.AddListener(() => { OnClickBtnShare(mBtnShare); });
        }

        if (mHead != null)
        {
            mHead.onClick.AddListener(() => { OnClickHead(mHead); });
        }

        if (mBtnDetail != null)
        {
            mBtnDetail.onClick.AddListener(() => { OnClickBtnDetail(mBtnDetail); });
        }
    }

    private void Start()
    {
        // oneImgH is replaced before the listeners go live; anything that runs before Start still
        // sees the field default of 400.
        oneImgH = DiscoverMa.I.oneImgH;
        InitUI();
    }

    void SetIsMe()
    {
        // Own posts hide the follow button and disable the head button, so clicks on one's own
        // avatar do nothing.
        if (isMe)
        {
            mBtnConcern.gameObject.SetActive(false);
            mHead.enabled = false;
        }
        else
        {
            mBtnConcern.gameObject.SetActive(true);
            mHead.enabled = true;
        }
    }

    public void RefreshMoment(ScrollDa sd)
    {
        // Stays 0 when there is text, so images sit at offset 0. Only empty content sets 20 with
        // rowCount -1, which moves images up by 20.
        fontSize = 0;
        // isMe compares the author id as text with the logged-in user id.
        if (sd.data.user_id.ToString() != PlayerMa.I.userId)
        {
            isMe = false;
        }
        else
        {
            isMe = true;
        }
        SetIsMe();
        this.dataScroll = sd;
        //清理原来的图片惊奇文字动态
        for (int i = 0; i < mTextInput.transform.childCount; i++)
        {
            Destroy(mTextInput.transform.GetChild(i).gameObject);
        }

        //动态的高度重置
        RectTransform self = GetComponent<RectTransform>();
        var sizeDelta = self.sizeDelta;
        self.sizeDelta = new Vector2(sizeDelta.x, defaultH);

        if (mBtnDetail != null)
        {
            RectTransform buttonRect = mBtnDetail.GetComponent<RectTransform>();
            // The detail button is sized to sd.perHeight, the same amount added to the row height
            // below.
            buttonRect.sizeDelta = new Vector2(buttonRect.sizeDelta.x, sd.perHeight);
        }

        data = sd.data;
        toID = data.user_id;
        friendType = data.friend_type;
        // friend_type 0 or 3 hides the follow button and any other value shows it; this runs after
        // SetIsMe and overrides the visibility it set.
        if (friendType == 3 || friendType == 0)
        {
            mBtnConcern.gameObject.SetActive(false);
        }
        else
        {
            mBtnConcern.gameObject.SetActive(true);
        }
        // Names longer than 8 characters are cut to 8, and the cut is written back into sd.data,
        // so the shortened name stays on that PerUserData.
        if (data.dynamic_user_name.Length > 8)
        {
            data.dynamic_user_name = data.dynamic_user_name.Substring(0,8);
        }
        mUserName.text = data.dynamic_user_name;
        mDate.text = data.create_time;
        // Empty counts are shown as 0.
        if (data.favor_num != "")
        {
            mLikeNum.text = data.favor_num;
        }
        else
        {
            mLikeNum.text = "0";
        }
        if (data.comment_num != "")
        {
            mCommentNum.text = data.comment_num;
        }
        else
        {
            mCommentNum.text = "0";
        }
        // The avatar loads asynchronously and OnHeadSet applies it when the download finishes.
        HTTPMa.I.DownloadTexture(data.dynamic_user_headImg, OnHeadSet);


        // favor_type 2 and 3 select the two like icons; other values leave the current sprite
        // unchanged.
        if (data.favor_type == 2)
        {
            //点赞
            string setImage = "Assets/SollalorAsset/UI/Discover/favor.png";
            mBtnLike.GetComponent<Image>().sprite = ResourcesMa.Load<Sprite>(setImage);
        }
        else if (data.favor_type == 3)
        {
            //已经点赞
            string setImage = "Assets/SollalorAsset/UI/Discover/favor2.png";
            mBtnLike.GetComponent<Image>().sprite = ResourcesMa.Load<Sprite>(setImage);
        }

        mTextInput.text = data.content;
        // A non-empty video_text takes precedence. Pictures are not shown in that case.
        if (data.video_text != "")
        {
            GameObject clone;
            // The video reuses the picture prefab, whose RawImage receives the video texture once
            // preparation completes.
            clone = Instantiate(mImgPic, mTextInput.transform);
            //如果是视频  播放视频
            clone.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
            VideoPlayer vp = clone.AddComponent<VideoPlayer>();
            //进行显示
            vp.source = VideoSource.Url;
            vp.url = data.video_text;
            vp.SetDirectAudioVolume(vp.audioTrackCount, 0);
            vp.prepareCompleted += delegate (VideoPlayer x)
            {
                // vp is a Unity object, so this check fails if a later RefreshMoment destroyed the
                // clone before preparation finished.
                if (vp)
                {
                    clone.GetComponent<RawImage>().texture = vp.texture;
                    vp.errorReceived += delegate (VideoPlayer source, string message)
                    {
                        Debug.LogError(message);
                    };
                    vp.Play();

                }
            };
            // Video posts add the same perHeight as picture posts.
            this.GetComponent<RectTransform>().sizeDelta += new Vector2(0, sd.perHeight);
        }
        else
        {
            //行数相关 高度
            int rowCount = 0;
            if (data.content != "")
            {
                // Integer division: 59 characters give 0 + 1 = 1 row, and 60 give 2.
                rowCount = data.content.Length / perRowText;
                rowCount++;
            }
            else
            {
                rowCount = -1;
                fontSize = 20;
            }

            //计算图片数 内容部分的高度
            int imagCount = data.picture_text.Count;
            // List mode with exactly one picture gets a lone aspect-scaled picture. Detail mode,
            // or more than one picture, uses the grid container with imagH squares. List mode with
            // no pictures builds nothing but still adds perHeight.
            if (imagCount == 1 && isNeedScroll)
            {
                //创建一个图片父节点预制体
                GameObject clone;
                clone = Instantiate(mImgPic, mTextInput.transform);
                shareImge = new RawImage[1];
                shareImge[0] = clone.GetComponent<RawImage>();
                Data.PerUserData shown = data;
                // Same stale-download check as the grid callbacks, comparing by reference against
                // the post captured on the line above.
                HTTPMa.I.DownloadTexture(data.picture_text[0], delegate (Texture t) { if (data == shown) OnImgSet(t); });
                //图片左下
                clone.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -rowCount * fontSize);
            }
            else if (!isNeedScroll || imagCount > 1)
            {
                //创建一个图片父节点预制体
                Transform parentImgTransform = Instantiate(imgContent, mTextInput.transform).transform;
                //自适应问题
                parentImgTransform.localScale = new Vector3(1, 1, 1);
                // The arrays are sized to the picture count before any download starts, because
                // the callbacks index into them.
                shareImge = new RawImage[imagCount];
                InitImgSetArray(imagCount);
                for (int i = 0; i < imagCount; i++)
                {
                    var clone = Instantiate(mImgPic, parentImgTransform);
                    shareImge[i] = clone.GetComponent<RawImage>();
                    HTTPMa.I.DownloadTexture(data.picture_text[i], onImgSetArray[i]);

                    clone.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                }

                //图片左下
                parentImgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -rowCount * fontSize);
            }
            this.GetComponent<RectTransform>().sizeDelta += new Vector2(0, sd.perHeight);
        }
    }
    /// <summary>
    /// Builds one callback per picture index; newIndex copies the loop variable so each closure
    /// keeps its own index. images is reallocated, so the detail view sees only this post's
    /// textures.
    /// </summary>
    private void InitImgSetArray(int count)
    {
        onImgSetArray = new Action<Texture>[count];
         images = new Texture[count];
        Data.PerUserData shown = data;
        for (int i = 0; i < count; i++)
        {
            int newIndex = i;
            onImgSetArray[i] = delegate (Texture t)
            {
                int index = newIndex;
                // Drops late downloads when a reused row has since shown another post.
                if (index >= shareImge.Length || data != shown)
                {
                    return;
                }
                // RawImage uses Unity's null check, so a picture object destroyed by a later
                // refresh is skipped.
                if (shareImge[index] != null)
                {
                    images[index] = t;
                    shareImge[index].texture = t;
                    shareImge[index].GetComponent<RectTransform>().sizeDelta = new Vector2(imagH, imagH);
                    UICImgBtn imgBtn = shareImge[index].gameObject.AddComponent<UICImgBtn>();
                    imgBtn.mTextures = images;
                    imgBtn.curIndex = index;
                    imgBtn.Init(index, images[index]);
                }
            };
        }
    }

    /// <summary>
    /// 设置头像
    /// </summary>
    /// <param name="t"></param>
    private void OnHeadSet(Texture t)
    {
        if (mHeadImg != null)
        {
            mHeadImg.texture = t;
        }
    }

    /// <summary>
    /// Handles the lone-picture case. images becomes a one-slot array holding this texture, and the
    /// picture keeps its aspect ratio at height oneImgH; an 800x600 texture with oneImgH 400
    /// becomes about 533 wide.
    /// </summary>
    private void OnImgSet(Texture t)
    {
        //固定图片宽度
        images = new Texture[1];
        images[0] = t;
        // The length check skips the texture if a later refresh rebuilt shareImge for a grid.
        if (shareImge.Length == 1)
        {
            if (shareImge[0])
            {
                shareImge[0].texture = t;
                shareImge[0].GetComponent<RectTransform>().sizeDelta = new Vector2(oneImgH / t.height * t.width, oneImgH);
                //图片按钮挂载脚本
                UICImgBtn imgBtn = shareImge[0].gameObject.AddComponent<UICImgBtn>();
                imgBtn.mTextures = images;
                imgBtn.Init(0, t);
            }
        }
    }

    private void OnBtnDetail()
    {
        ScrollDa scrollDa = new ScrollDa();
        scrollDa.data = data;
        scrollDa.perHeight = dataScroll.perHeight;
        if (data.picture_text.Count == 1)
        {
            scrollDa.perHeight -= (oneImgH - imagH);
        }
        UIMa.ShowUI<UIMomentDetail>(EUI.UIMomentDetail, "ShowDetail").SetData(scrollDa, images);
    }

    /// <summary>
    /// 设置关注
    /// </summary>
    /// <param name="obj"></param>
    private void OnConcern(JsonData obj)
    {
        // The result object is re-serialized and parsed with JsonUtility into UserInfo.
        UserInfo ui = JsonUtility.FromJson<UserInfo>(obj["result"].ToJson());
        if (ui != null)
        {
            PersonCardArgs ca = new PersonCardArgs();
            ca.user = ui;
            // friendType 2 or 3 sets both card button types to that value; other values leave the
            // PersonCardArgs defaults.
            if (friendType == 2)
            {
                ca.addBtnType = 2;
                ca.setBtnType = 2;
            }
            else if (friendType == 3)
            {
                ca.addBtnType = 3;
                ca.setBtnType = 3;
            }
            ca.toID = toID.ToString();
            UIMa.ShowUI(EUI.UIPersonCard, ca);
        }
    }

    private void OnFavor(JsonData json)
    {
        // Only status "1" changes anything, and the server's result becomes the new like count.
        if (json["status"].ToString() == "1")
        {
            data.favor_num = json["result"].ToString();
            if (mLikeNum)
            {
                mLikeNum.text = data.favor_num;
            }
            // favor_type flips between 2 and 3 and the icon follows; any value other than 2,
            // including 3, becomes 2.
            if (data.favor_type == 2)
            {
                data.favor_type = 3;
                //点赞
                string setImage = "Assets/SollalorAsset/UI/Discover/favor2.png";
                mBtnLike.GetComponent<Image>().sprite = ResourcesMa.Load<Sprite>(setImage);
            }
            else
            {
                data.favor_type = 2;
                //未点赞
                string setImage = "Assets/SollalorAsset/UI/Discover/favor.png";
                mBtnLike.GetComponent<Image>().sprite = ResourcesMa.Load<Sprite>(setImage);
            }
        }
    }

    private void OnGetUserInfo(JsonData obj)
    {
        UserInfo ui = JsonUtility.FromJson<UserInfo>(obj["result"].ToJson());
        if (ui != null)
        {
            PersonCardArgs ca = new PersonCardArgs();
            ca.user = ui;
            // The head path always opens the card with add type 1 and set type 2, regardless of
            // friend_type.
            ca.addBtnType = 1;
            ca.setBtnType = 2;
            ca.toID = toID.ToString();
            UIMa.ShowUI(EUI.UIPersonCard, ca);
        }
    }

    /// <summary>
    /// 是否需要滚动列表，true为需要
    /// </summary>
    public bool isNeedScroll = true;
}
