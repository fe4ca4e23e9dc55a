/*
 * Shows one moment post in a feed row or a detail view: user name, date, like and comment counts,
 * head image, text, and either one video or a set of pictures, and then sizes the row to fit.
 * Refresh takes a ScrollDa, keeps its PerUserData in data and rebuilds the media children under
 * mTextInput. Picture callbacks compare data with the post captured when the request was made, so
 * pictures that arrive late for a replaced post are dropped. The like button flips favor_type,
 * swaps the sprite and posts the new state, and OnFavor writes the returned count back. The other,
 * comment and detail buttons open delete, ShowTipsOff, comment or detail panels from index, isMe
 * and the stored scroll data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.JSON.LitJson;
using TorroNia;
using TorroNia.AutoQuote;
using Ma;
using Data;
using UnityEngine.Video;

public class UICMyMomment : BaseILUI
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
    /// Refresh resets this to 0, so when the post has text the media offset -rowCount * fontSize is
    /// 0 whatever the text length.
    /// </summary>
    int fontSize = 1;
    /// <summary>
    /// Characters per text row. For example, 65 characters give 65 / 30 + 1 = 3 rows.
    /// </summary>
    int perRowText = 30;
    RawImage[] shareImge;

    public GameObject mImgPic;
    public GameObject imgContent;
    public GameObject tipsOff;
    public PerUserData data;
    /// <summary>
    /// One callback per picture slot, built by InitImgSetArray so that each callback knows its own
    /// slot index.
    /// </summary>
    private Action<Texture>[] onImgSetArray;
    public GameObject commentPanel;
    public GameObject momentDetail;
    /// <summary>
    /// Textures received so far, handed to the detail view. With a single picture, OnImgSet
    /// replaces this with a one-element array.
    /// </summary>
    public Texture[] images;

    private string toID;

    public GameObject panDelete;
    public int index;
    public bool isMe;

    /// <summary>
    /// dynamicId comes from dataScroll, which is the ScrollDa stored by the last Refresh.
    /// </summary>
    private void OnClickBtnOther(Button go)
    {
        if (isMe)
        {
            panDelete.SetActive(true);
            UICDeleteMomment deleteMoment = panDelete.GetComponent<UICDeleteMomment>();
            deleteMoment.dynamicId = dataScroll.data.dynamic_id + "";
            deleteMoment.index = index;
        }
        else
        {
            UIMa.GetUI<UIMainBottom>(EUI.UIMainBottom).ShowTipsOff(toID);
        }
    }
    /// <summary>
    /// favor_type 2 becomes 3 and shows favor2.png; any other value becomes 2 and shows favor.png.
    /// This matches the sprites Refresh picks, and the request sends the new value.
    /// </summary>
    private void OnClickBtnLike(Button go)
    {
        if (data.favor_type == 2)
        {
            data.favor_type = 3;
            string path = "Assets/SollalorAsset/UI/Discover/favor2.png";
            mBtnLike.GetComponent<Image>().sprite = ResourcesMa.Load<Sprite>(path);
        }
        else
        {
            data.favor_type = 2;
            string path = "Assets/SollalorAsset/UI/Discover/favor.png";
            mBtnLike.GetComponent<Image>().sprite = ResourcesMa.Load<Sprite>(path);
        }

        var dic = new Dictionary<string, string>();
        dic.Add("user_id", Singleton<PlayerMa>.I.userId);
        dic.Add("dynamic_id", data.dynamic_id + "");
        dic.Add("dynamic_user_id", data.user_id + "");
        dic.Add("favor_status", data.favor_type + "");
        HTTPMa.I.SendHTTP("/api/dynamicFavor", dic, OnFavor, BestHTTP.HTTPMethods.Post);
    }
    private void OnClickBtnComment(Button go)
    {
        // When isNeedScroll is false the comment button does nothing.
        if (!isNeedScroll)
        {
            return;
        }
        // The panel gets the row's own mCommentNum Text object, so it can write the count shown in
        // this row.
        var cp = UIMa.GetUI<UIMainBottom>(EUI.UIMainBottom).ShowComment().GetComponent<UICCommentPanel>();
        cp.selectUserID = data.user_id + "";
        cp.dynamicID = data.dynamic_id + "";
        cp.commentNum = mCommentNum;
    }
    private void OnClickBtnShare(Button go)
    {
        Debug.Log("进入分享界面--微信QQ");
    }
    private void OnClickBtnDetail(Button go)
    {
        // The detail view gets a new ScrollDa with the same data and perHeight. For a post with
        // exactly one picture and no video, perHeight shrinks by oneImgH - imagH = 400 - 190 =
        // 210.
        var moment = UIMa.ShowUI(EUI.UIMomentDetail,"ShowDetail") as UIMomentDetail;
        ScrollDa scr = new ScrollDa();
        scr.data = dataScroll.data;
        scr.perHeight = dataScroll.perHeight;
        if (data.picture_text.Count == 1 && data.video_text == "")
        {
            scr.perHeight -= (oneImgH - imagH);
        }
        moment.isMe = isMe;
        moment.index = index;
        moment.dynamicId = dataScroll.data.dynamic_id + "";
        moment.SetData(scr, images);
    }

    /// <summary>
    /// Start calls this once. Calling it again would add a second listener to each button.
    /// </summary>
    public void InitUI(){
		if ( mBtnConcern != null){
			mBtnConcern.onClick.AddListener(() => { 
			});
		}
		if ( mBtnOther != null){
			mBtnOther.onClick.AddListener(() => { 
				OnClickBtnOther(mBtnOther);
			});
		}
		if ( mBtnLike != null){
			mBtnLike.onClick.AddListener(() => { 
				OnClickBtnLike(mBtnLike);
			});
		}
		if ( mBtnComment != null){
			mBtnComment.onClick.AddListener(() => { 
				OnClickBtnComment(mBtnComment);
			});
		}
		if ( mBtnShare != null){
			mBtnShare.onClick.AddListener(() => { 
				OnClickBtnShare(mBtnShare);
			});
		}
		if ( mHead != null){
			mHead.onClick.AddListener(() => { 
			});
		}
		if ( mBtnDetail != null){
			mBtnDetail.onClick.AddListener(() => { 
				OnClickBtnDetail(mBtnDetail);
			});
		}
	}
    private void Start()
    {
        InitUI();
    }
    public void Refresh(ScrollDa sd)
    {
        // Reset before the layout is chosen, so a reused row does not keep the 20 left by an
        // earlier post with no text.
        fontSize = 0;
        dataScroll = sd;

        // Destroy is deferred to the end of the frame, so walking the children by index over
        // childCount still reaches each of them. Every path below sets the row height again.
        for (int i = 0; i < mTextInput.transform.childCount; i++)
        {
            Destroy(mTextInput.transform.GetChild(i).gameObject);
            RectTransform selfRect = this.GetComponent<RectTransform>();
            selfRect.sizeDelta = new Vector2(selfRect.sizeDelta.x, defaultH);
        }
        if (mBtnDetail != null)
        {
            // The detail button's height is set to sd.perHeight, the media height the caller
            // supplies.
            RectTransform detailRect = mBtnDetail.GetComponent<RectTransform>();
            detailRect.sizeDelta = new Vector2(detailRect.sizeDelta.x, sd.perHeight);
        }


        data = sd.data;
        toID = data.user_id + "";
        // Names longer than 8 characters are cut to 8 in the data itself, so the shortened name
        // also reaches the detail view and later refreshes.
        if (data.dynamic_user_name.Length > 8)
        {
            data.dynamic_user_name = data.dynamic_user_name.Substring(0, 8);
        }
        mUserName.text = data.dynamic_user_name;
        mDate.text = data.create_time;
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
        // OnHeadSet only checks that mHeadImg still exists; this download has no check that the
        // post is still the one shown.
        HTTPMa.I.DownloadTexture(data.dynamic_user_headImg, OnHeadSet);
        if (data.favor_type == 2)
        {
            string path = "Assets/SollalorAsset/UI/Discover/favor.png";
            mBtnLike.GetComponent<Image>().sprite = ResourcesMa.Load<Sprite>(path);
        }
        else
        {
            string path = "Assets/SollalorAsset/UI/Discover/favor2.png";
            mBtnLike.GetComponent<Image>().sprite = ResourcesMa.Load<Sprite>(path);
        }

        mTextInput.text = data.content;
        // A post with a video shows the video and returns early, skipping images.
        if (data.video_text != "")
        {
            GameObject clone = GameObject.Instantiate(mImgPic, mTextInput.transform);
            clone.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 300);

            VideoPlayer mVideo = clone.AddComponent<VideoPlayer>();
            mVideo.source = VideoSource.Url;
            mVideo.url = data.video_text;
            mVideo.SetDirectAudioVolume(mVideo.audioTrackCount, 0);
            // The texture is assigned and playback starts only after preparation. The mVideo check
            // skips this when the clone was destroyed by a later Refresh in the meantime.
            mVideo.prepareCompleted += (x) =>
            {
                if (mVideo)
                {
                    clone.GetComponent<RawImage>().texture = mVideo.texture;
                    mVideo.errorReceived += delegate (VideoPlayer source, string message) { Debug.LogError(message); };
                    mVideo.Play();
                }
            };
            RectTransform videoRect = this.GetComponent<RectTransform>();
            videoRect.sizeDelta = new Vector2(videoRect.sizeDelta.x, defaultH + sd.perHeight);
            return;
        }


        int rowCount = 0;
        if (data.content != "")
        {
            rowCount = data.content.Length / perRowText;
            rowCount += 1;
        }
        else
        {
            // With no text, rowCount is -1 and fontSize 20, so images are placed at +20, above the
            // text origin.
            rowCount = -1;
            fontSize = 20;
        }

        // In the feed, a single picture gets its own image, sized later by OnImgSet. Several
        // pictures, or any count when isNeedScroll is false, go into an imgContent container. Zero
        // pictures in the feed create neither.
        int imageCount = data.picture_text.Count;

        if (imageCount == 1 && isNeedScroll)
        {
            GameObject singleImg = GameObject.Instantiate(mImgPic, mTextInput.transform);
            shareImge = new RawImage[1];
            shareImge[0] = singleImg.GetComponent<RawImage>();
            PerUserData shown = data;
            // shown holds the post for this request, so a texture that arrives after a later
            // Refresh is ignored.
            HTTPMa.I.DownloadTexture(data.picture_text[0], (t) => { if (data == shown) OnImgSet(t); });
            singleImg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -rowCount * fontSize);
        }
        else if (!isNeedScroll || imageCount > 1)
        {
            Transform content = GameObject.Instantiate(imgContent, mTextInput.transform).transform;
            content.localScale = new Vector3(1, 1, 1);
            shareImge = new RawImage[imageCount];
            InitImgSetArray(imageCount);

            for (int i = 0; i < imageCount; i++)
            {
                GameObject img = GameObject.Instantiate(mImgPic, content);
                shareImge[i] = img.GetComponent<RawImage>();
                HTTPMa.I.DownloadTexture(data.picture_text[i], onImgSetArray[i]);
                img.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }

            content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -rowCount * fontSize);
        }
        // Row height is defaultH plus the media height, for example 175 + 300 = 475.
        RectTransform rowRect = this.GetComponent<RectTransform>();
        rowRect.sizeDelta = new Vector2(rowRect.sizeDelta.x, defaultH + sd.perHeight);
    }
    /// <summary>
    /// Must run after data and shareImge are set for the current post, because each callback
    /// captures data as shown and indexes into shareImge.
    /// </summary>
    private void InitImgSetArray(int count)
    {
        onImgSetArray = new Action<Texture>[count];
        images = new Texture[count];
        PerUserData shown = data;
        for (int i = 0; i < count; i++)
        {
            // The for loop variable is one variable shared by all iterations, so it is copied here
            // to keep the right slot index in each closure.
            int newIndex = i;
            onImgSetArray[i] =
                (t) =>
                {
                    int index = newIndex;
                    // A later Refresh may show another post while downloads are pending, so its
                    // late pictures are dropped.
                    if (index >= shareImge.Length || data != shown)
                        return;
                    // Unity's bool check on shareImge[index] skips images destroyed by a later
                    // Refresh.
                    if (shareImge[index])
                    {
                        images[index] = t;
                        shareImge[index].texture = t;
                        // Every picture in the container is shown as an imagH square, 190 by 190.
                        shareImge[index].GetComponent<RectTransform>().sizeDelta = new Vector2(imagH, imagH);
                    }
                }
                ;
        }
    }

    private void OnHeadSet(Texture t)
    {
        if (mHeadImg)
        {
            mHeadImg.texture = t;
        }
    }
    /// <summary>
    /// Row height with no media. oneImgH is the height of a single picture, and imagH is the side
    /// of each square in the container.
    /// </summary>
    private float defaultH = 175;
    private float oneImgH = 400;
    private float imagH = 190;
    /// <summary>
    /// When false, the comment button is disabled and even a single picture goes into the container
    /// layout.
    /// </summary>
    public bool isNeedScroll = true;
    private ScrollDa dataScroll = new ScrollDa();
    private void OnImgSet(Texture t)
    {
        if (this.transform == null)
        {
            return;
        }
        if (shareImge.Length == 0 || shareImge[0] == null)
        {
            return;
        }
        images = new Texture[1];
        images[0] = t;
        if (shareImge.Length == 1 && shareImge[0])
        {
            shareImge[0].texture = t;

            // Width keeps the aspect ratio at a height of 400. For example, an 800x600 texture
            // gives 400 / 600 * 800 ≈ 533 wide.
            shareImge[0].GetComponent<RectTransform>().sizeDelta = new Vector2(oneImgH / t.height * t.width, oneImgH);
        }
    }
    private void OnFavor(JsonData json)
    {
        // The server's result is stored in data as the new like count, so a later Refresh of the
        // same data shows it too.
        data.favor_num = json["result"].ToString();
        if (mLikeNum)
        {
            mLikeNum.text = data.favor_num;
        }
    }
}
