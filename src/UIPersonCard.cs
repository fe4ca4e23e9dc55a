/*
 * Shows a user's profile card, with basic details, a wall image, an album strip and a dynamic feed
 * tab, either for the local player (no args) or for the user described by PersonCardArgs.
 * NormalInit wires the buttons once and listens for age updates. NormalRefresh resets the tabs,
 * picks the user, sets which action buttons are visible from addBtnType and setBtnType, and starts
 * the wall and album downloads. User data comes with the args or from the getUserDynamic request,
 * which OnGetUserInfo handles and the Basic Info tab also sends. Album textures fill
 * downTextureAry as downloads finish, and OnClickBtnBack picks its return screen from flags stored
 * during refresh.
 */
using System.Collections.Generic;
using BestHTTP.JSON.LitJson;
using Data;
using DG.Tweening;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UIPersonCard : BaseILUI
{
    [SerializeField]
    public Button mBtnBack;

    [SerializeField]
    public Button mBtnDetail;

    [SerializeField]
    public Button mBtnDetailFriend;

    [SerializeField]
    public Button mBtnReport;

    [SerializeField]
    public RawImage mWallImg;

    [SerializeField]
    public Button mBtnBasicInfo;

    [SerializeField]
    public Text mBasicInfoTxt;

    [SerializeField]
    public Button mBtnDynamic;

    [SerializeField]
    public Text mDynamicTxt;

    [SerializeField]
    public Image mBottomTabIndex;

    [SerializeField]
    public Image mBasicNode;

    [SerializeField]
    public Text mName;

    [SerializeField]
    public Image mSex;

    [SerializeField]
    public Text mCity;

    [SerializeField]
    public Text mID;

    [SerializeField]
    public Text mCharmValue;

    [SerializeField]
    public Text mConstellation;

    [SerializeField]
    public Text mAge;

    [SerializeField]
    public Text mSocialStatus;

    [SerializeField]
    public Text mUserLevel;

    [SerializeField]
    public Button mBtnOpenAlbum;

    [SerializeField]
    public Image mQuickAlbumContent;

    [SerializeField]
    public UICQuickAlbumPhoto mQuickAblumRow;

    [SerializeField]
    public Button mBtnOpenSign;

    [SerializeField]
    public Text mSignText;

    [SerializeField]
    public Button mBtnAddFriend;

    [SerializeField]
    public Button mBtnSendMsg;

    [SerializeField]
    public Image mDynamicNode;

    [SerializeField]
    public Image mDynamicIcon;

    /// <summary>
    /// Index 0 is used when user.sex is "1" and index 1 for any other value, so the array needs at
    /// least two sprites.
    /// </summary>
    public Sprite[] sexTypeAry;

    /// <summary>
    /// Id of the profile shown, set in NormalRefresh and passed to the album, report, friend, chat
    /// and dynamic calls.
    /// </summary>
    private string toID;

    /// <summary>
    /// Note name when it is non-empty, otherwise nickname. The own-profile path of NormalRefresh
    /// leaves it unchanged until OnGetUserInfo runs.
    /// </summary>
    private string displayName;

    /// <summary>
    /// Next free slot in downTextureAry. NormalRefresh resets it to 0 and each finished download
    /// advances it by one.
    /// </summary>
    private int downloadedAlbumCount;

    /// <summary>
    /// Number of album URLs requested for the current user; OnGetTexture rebuilds the row to this
    /// many children.
    /// </summary>
    private int albumTotal;

    /// <summary>
    /// Copied from PersonCardArgs. 1 hides both the add and send buttons, 2 shows only add, and any
    /// other value shows only send; 3 also opens the conversation before chatting.
    /// </summary>
    private int addBtnType;

    /// <summary>
    /// Copied from PersonCardArgs. When addBtnType is also 1, Back shows the main UI instead of
    /// closing the card.
    /// </summary>
    private int setBtnType;

    public GameObject goAddFriendBtn;

    public GameObject goSendMsgBtn;

    public ScrollRect sRect;

    private GameObject addBtn;

    private GameObject sendBtn;

    /// <summary>
    /// Set when setBtnType is outside 1, 2, 3 and 5. Back then reopens the IM chat and clears the
    /// flag.
    /// </summary>
    private bool backJava = false;

    public DynamicNode dynamic;

    private UserInfo user;

    public int fontSize1 = 28;

    public int fontSize2 = 35;

    public Color color1 = Color.blue;

    public Color color2 = Color.blue;

    /// <summary>
    /// Raw toID from the args; the value "openIM" makes Back schedule DelayShow.
    /// </summary>
    private string msg;

    /// <summary>
    /// Taken from PersonCardArgs. When true, NormalRefresh opens the conversation UI and Back
    /// schedules the message screen.
    /// </summary>
    public bool isOpenByIm;

	/// <summary>
	/// Album textures stored in arrival order, with 20 slots, emptied on each refresh.
	/// </summary>
	[HideInInspector]
	private Texture[] downTextureAry = new Texture[20];

    /// <summary>
    /// There are two exits. When both button types are 1, the main UI is shown and the card stays
    /// open. Otherwise the card closes after 0.2 s and chat or message screens reopen according to
    /// flags set in NormalRefresh.
    /// </summary>
    private void OnClickBtnBack(Button go)
    {
        if (addBtnType == 1 && setBtnType == 1)
        {
            TorroNia.UIMa.ShowUI(EUI.UIMain);
            return;
        }
        // Invoke finds methods by name, so renaming UIClose, ResetFresh, DelayShow or
        // DelayShowMessage breaks these delayed calls without a compile error.
        Invoke("UIClose", 0.2f);
        TIMMa timMa = TorroNia.Singleton<TIMMa>.I;
        ImSDK imSdk = SingletonMono<ImSDK>.I;
        if (backJava)
        {
            timMa.ShowChatUI(imSdk.toID, imSdk.name);
            backJava = false;
        }
        if (imSdk.isImOpen)
        {
            timMa.ShowChatUI(imSdk.toID, imSdk.name);
            imSdk.isImOpen = false;
        }
        // Auto refresh stays off during the 0.2 s close delay, and ResetFresh turns it back on at
        // the same delay.
        isBackAutoRefresh = false;
        Invoke("ResetFresh", 0.2f);
        if (msg == "openIM")
        {
            Debug.Log(msg);
            // Cleared so that a later Back press on this instance does not schedule DelayShow
            // again.
            msg = "";
            Invoke("DelayShow", 0.2f);
        }
        if (isOpenByIm)
        {
            Invoke("DelayShowMessage", 0.2f);
        }
    }

    private void OnClickBtnDetail(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UISelfSet);
    }

    private void OnClickBtnDetailFriend(Button go)
    {
        DeleteDa arg = default(DeleteDa);
        arg.toID = toID;
        arg.name = displayName;
        TorroNia.UIMa.ShowUI(EUI.UIDeleteFriend, arg);
    }

    private void OnClickBtnReport(Button go)
    {
        TipsOffInfos arg = new TipsOffInfos
        {
            selectUserID = toID,
            isReportUser = true
        };
        TorroNia.UIMa.ShowUI(EUI.UICTipsOffPanel, arg);
    }

    private void OnClickBtnBasicInfo(Button go)
    {
        mBasicNode.gameObject.SetActive(true);
        mDynamicNode.gameObject.SetActive(false);
        // Re-fetches the user each time this tab opens, so the basic fields show the server's
        // current values.
        RefreshBasicNode();
        // The active tab gets fontSize2 and color2, and the other tab gets fontSize1 and color1.
        mBasicInfoTxt.fontSize = fontSize2;
        mBasicInfoTxt.color = color2;
        mDynamicTxt.fontSize = fontSize1;
        mDynamicTxt.color = color1;
        RectTransform rectTransform = mBtnBasicInfo.transform as RectTransform;
        // Slides the underline to this tab's x over 0.5 s, keeping the underline's own y.
        mBottomTabIndex.rectTransform.DOAnchorPos(new Vector2(rectTransform.anchoredPosition.x, mBottomTabIndex.rectTransform.anchoredPosition.y), 0.5f).SetEase(Ease.InBack);
    }

    private void OnClickBtnDynamic(Button go)
    {
        mBasicNode.gameObject.SetActive(false);
        // This is the only place dynamic.toID is set, so the feed always follows the profile
        // loaded by the last NormalRefresh.
        dynamic.toID = toID;
        mDynamicNode.gameObject.SetActive(true);
        mBasicInfoTxt.fontSize = fontSize1;
        mBasicInfoTxt.color = color1;
        mDynamicTxt.fontSize = fontSize2;
        mDynamicTxt.color = color2;
        RectTransform rectTransform = mBtnDynamic.transform as RectTransform;
        mBottomTabIndex.rectTransform.DOAnchorPos(new Vector2(rectTransform.anchoredPosition.x, mBottomTabIndex.rectTransform.anchoredPosition.y), 0.5f).SetEase(Ease.InBack);
    }

    private void OnClickBtnOpenAlbum(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UISelfAlbum, toID);
    }

    private void OnClickBtnOpenSign(Button go)
    {
    }

    private void OnClickBtnAddFriend(Button go)
    {
        // OnAddFriend hides the wait circle shown next, on success and on failure alike.
        TorroNia.Singleton<Ma.FriendMa>.I.PostAddFriend(toID, OnAddFriend);
        TorroNia.UIMa.ShowUI(EUI.UIWaitCircle);
    }

    private void OnClickBtnSendMsg(Button go)
    {
        // Type 3 opens the conversation before the chat with this user is shown.
        if (addBtnType == 3)
        {
            TorroNia.Singleton<TIMMa>.I.OpenConversation();
        }
        TorroNia.Singleton<TIMMa>.I.ShowChatUI(toID, displayName);
    }

    /// <summary>
    /// Registers one listener per assigned button and skips null references, so the prefab may omit
    /// buttons. AddListener accumulates, so a second call would make each click run twice.
    /// </summary>
    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(delegate
            {
                OnClickBtnBack(mBtnBack);
            });
        }
        if (mBtnDetail != null)
        {
            mBtnDetail.onClick.AddListener(delegate
            {
                OnClickBtnDetail(mBtnDetail);
            });
        }
        if (mBtnDetailFriend != null)
        {
            mBtnDetailFriend.onClick.AddListener(delegate
            {
                OnClickBtnDetailFriend(mBtnDetailFriend);
            });
        }
        if (mBtnReport != null)
        {
            mBtnReport.onClick.AddListener(delegate
            {
                OnClickBtnReport(mBtnReport);
            });
        }
        if (mBtnBasicInfo != null)
        {
            mBtnBasicInfo.onClick.AddListener(delegate
            {
                OnClickBtnBasicInfo(mBtnBasicInfo);
            });
        }
        if (mBtnDynamic != null)
        {
            mBtnDynamic.onClick.AddListener(delegate
            {
                OnClickBtnDynamic(mBtnDynamic);
            });
        }
        if (mBtnOpenAlbum != null)
        {
            mBtnOpenAlbum.onClick.AddListener(delegate
            {
                OnClickBtnOpenAlbum(mBtnOpenAlbum);
            });
        }
        if (mBtnOpenSign != null)
        {
            mBtnOpenSign.onClick.AddListener(delegate
            {
                OnClickBtnOpenSign(mBtnOpenSign);
            });
        }
        if (mBtnAddFriend != null)
        {
            mBtnAddFriend.onClick.AddListener(delegate
            {
                OnClickBtnAddFriend(mBtnAddFriend);
            });
        }
        if (mBtnSendMsg != null)
        {
            mBtnSendMsg.onClick.AddListener(delegate
            {
                OnClickBtnSendMsg(mBtnSendMsg);
            });
        }
    }

    public override void NormalInit()
    {
        InitUI();
        // The add and send actions are shown and hidden through these parents, which toggles the
        // whole button container.
        addBtn = goAddFriendBtn.transform.parent.gameObject;
        sendBtn = goSendMsgBtn.transform.parent.gameObject;
        // When the age observer fires, OnUpdAge updates only the age label.
        ObserverMa.I.Register(Obs.ageUpd, OnUpdAge);
    }

    public void OnUpdAge(object args)
    {
        // The payload must be a boxed int; any other type throws here.
        int num = (int)args;
        mAge.text = "年龄：" + num;
    }

    public override void NormalRefresh()
    {
		// Empties the texture slots so that no photo from the previous profile can reappear.
		for(int i = 0; i < downTextureAry.Length; i ++)
		{
			downTextureAry[i] = null;
		}
		// Requests zero children, which clears the row until the new user's downloads refill it.
		TorroNia.UGUITool.RefreshChild(0,mQuickAlbumContent.transform, (GameObject go, int index) => 
		{
			UICQuickAlbumPhoto	photo = go.GetComponent<UICQuickAlbumPhoto>();
			if(downTextureAry[index] == null)
			{
				photo.gameObject.SetActive(false);
				return;
			}
			photo.mRawImage.GetComponent<RawImage>().texture = downTextureAry[index];
			photo.index = index;
		},null);
        dynamic.gameObject.SetActive(false);
        mBasicNode.gameObject.SetActive(true);
        RectTransform rectTransform = mBtnBasicInfo.transform as RectTransform;
        // Snaps the underline under the Basic Info tab without a tween.
        mBottomTabIndex.rectTransform.anchoredPosition3D = new Vector3(rectTransform.anchoredPosition.x, mBottomTabIndex.rectTransform.anchoredPosition.y);
        // A value of 1 is the top of the scroll content.
        sRect.verticalNormalizedPosition = 1f;
        mBasicInfoTxt.fontSize = fontSize2;
        mBasicInfoTxt.color = color2;
        mDynamicTxt.fontSize = fontSize1;
        mDynamicTxt.color = color1;
        // Without args the card shows the local player.
        if (arg == null)
        {
            user = TorroNia.Singleton<PlayerMa>.I.user;
            mName.text = TorroNia.Singleton<PlayerMa>.I.user.nickname;
            toID = TorroNia.Singleton<PlayerMa>.I.userId;
            dynamic.isMe = true;
        }
        else
        {
            // A non-null arg must be a PersonCardArgs; otherwise personCardArgs is null and the
            // next line throws.
            PersonCardArgs personCardArgs = arg as PersonCardArgs;
            isOpenByIm = personCardArgs.isOpenByIm;
            if (isOpenByIm)
            {
                TorroNia.Singleton<TIMMa>.I.ShowConversationUI(0, 0);
            }
            msg = personCardArgs.toID;
            // A supplied UserInfo takes priority over the bare id. When only an id is given, the
            // details are fetched and filled in by OnGetUserInfo.
            toID = personCardArgs.user != null ? personCardArgs.user.id : personCardArgs.toID;
            if (personCardArgs.user != null)
            {
                user = personCardArgs.user;
            }
            else
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
                dictionary.Add("to_id", toID);
                SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/getUserDynamic", dictionary, OnGetUserInfo);
            }
            dynamic.isMe = false;
            // Opening the card on one's own id through args still marks the feed as the player's
            // own.
            if (toID == TorroNia.Singleton<PlayerMa>.I.userId)
            {
                dynamic.isMe = true;
            }
            addBtnType = personCardArgs.addBtnType;
            setBtnType = personCardArgs.setBtnType;
            if (personCardArgs.addBtnType == 1)
            {
                addBtn.SetActive(false);
                sendBtn.SetActive(false);
            }
            else if (personCardArgs.addBtnType == 2)
            {
                addBtn.SetActive(true);
                sendBtn.SetActive(false);
            }
            else
            {
                addBtn.SetActive(false);
                sendBtn.SetActive(true);
            }
            // Values 1 to 3 each show exactly one of detail, report or friend-detail, and 5 shows
            // none. Any other value leaves the three buttons as they were and sets backJava.
            if (personCardArgs.setBtnType == 1)
            {
                mBtnDetail.gameObject.SetActive(true);
                mBtnReport.gameObject.SetActive(false);
                mBtnDetailFriend.gameObject.SetActive(false);
            }
            else if (personCardArgs.setBtnType == 2)
            {
                mBtnDetail.gameObject.SetActive(false);
                mBtnReport.gameObject.SetActive(true);
                mBtnDetailFriend.gameObject.SetActive(false);
            }
            else if (personCardArgs.setBtnType == 3)
            {
                mBtnDetail.gameObject.SetActive(false);
                mBtnReport.gameObject.SetActive(false);
                mBtnDetailFriend.gameObject.SetActive(true);
            }
            else if (personCardArgs.setBtnType == 5)
            {
                mBtnDetail.gameObject.SetActive(false);
                mBtnReport.gameObject.SetActive(false);
                mBtnDetailFriend.gameObject.SetActive(false);
            }
            else
            {
                backJava = true;
            }
            displayName = (user.note_name != string.Empty ? user.note_name : user.nickname);
            mName.text = displayName;
        }
        // Cleared first so the previous wall does not show while the new one downloads. The
        // callback checks mWallImg because the view may be destroyed before the download ends.
        mWallImg.texture = null;
        SingletonMono<Ma.HTTPMa>.I.DownloadTexture(user.wall_image, delegate(Texture x)
        {
            if (mWallImg != null)
            {
                mWallImg.texture = x;
            }
        });
        mCity.text = user.address;
        mID.text = "ID: " + user.id;
        mAge.text = "年龄: " + user.age;
        mCharmValue.text = "魅力值: " + user.charm_value;
        mConstellation.text = "星座: " + user.constellation;
        mUserLevel.text = user.levels + "级";
        mSocialStatus.text = "身价: " + user.social_value;
        if (user.sex == "1")
        {
            mSex.sprite = sexTypeAry[0];
        }
        else
        {
            mSex.sprite = sexTypeAry[1];
        }
        // The counters are reset before any download starts, because each callback increments
        // downloadedAlbumCount.
        downloadedAlbumCount = 0;
        // Each finished download rebuilds the row to albumTotal children.
        albumTotal = user.imgs.Length;
        for (int i = 0; i < user.imgs.Length; i++)
        {
			SingletonMono<Ma.HTTPMa>.I.DownloadTexture(user.imgs[i], OnGetTexture);
        }
        // The row is hidden when the user has no album images.
        mQuickAblumRow.gameObject.SetActive(user.imgs.Length > 0);
        // Caps the signature at 25 characters and writes the cut value back into user, which may
        // be the object passed in the args. A 30-character signature keeps its first 25.
        if (user.signature.Length > 25)
        {
            user.signature = user.signature.Substring(0, 25);
        }
        mSignText.text = user.signature;
    }

    /// <summary>
    /// Sends the same request as the id-only path of NormalRefresh, using the local player's id and
    /// toID.
    /// </summary>
    private void RefreshBasicNode()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
        dictionary.Add("to_id", toID);
        SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/getUserDynamic", dictionary, OnGetUserInfo);
    }

    public override void NormalUpdate()
    {
    }

    /// <summary>
    /// Fills slots in completion order, not the order of user.imgs, then rebuilds the row and hides
    /// any child whose slot is still null. With albumTotal 3, the first arrival fills slot 0 and
    /// shows child 0 while children 1 and 2 stay hidden; after the third arrival all three show.
    /// </summary>
    private void OnGetTexture(Texture x)
    {
		downTextureAry[downloadedAlbumCount] = x;
		TorroNia.UGUITool.RefreshChild(albumTotal,mQuickAlbumContent.transform, (GameObject go, int index) => 
		{
			UICQuickAlbumPhoto	photo = go.GetComponent<UICQuickAlbumPhoto>();
			if(downTextureAry[index] == null)
			{
				photo.gameObject.SetActive(false);
				return;
			}
			photo.mRawImage.GetComponent<RawImage>().texture = downTextureAry[index];
			photo.index = index;
		},null);
		
		// Incremented after the rebuild, so the slot used above belongs to the current arrival.
		downloadedAlbumCount ++;
    }

    /// <summary>
    /// Re-serialises the result node so Unity's JsonUtility can parse it into a UserInfo that
    /// replaces user. City, wall, album and signature are not updated here.
    /// </summary>
    private void OnGetUserInfo(JsonData obj)
    {
        user = JsonUtility.FromJson<UserInfo>(obj["result"].ToJson());
        displayName = (user.note_name != string.Empty ? user.note_name : user.nickname);
        mName.text = displayName;
        mID.text = "ID: " + user.id;
        mAge.text = "年龄: " + user.age;
        mCharmValue.text = "魅力值: " + user.charm_value;
        mConstellation.text = "星座: " + user.constellation;
        mUserLevel.text = user.levels + "级";
        mSocialStatus.text = "身价: " + user.social_value;
        if (user.sex == "1")
        {
            mSex.sprite = sexTypeAry[0];
        }
        else
        {
            mSex.sprite = sexTypeAry[1];
        }
    }

    public override void NormalClose()
    {
    }

    private void DelayShowMessage()
    {
        TorroNia.UIMa.ShowUI(EUI.UIMainMessage);
    }

    /// <summary>
    /// Hides the message panel's scroll view, then opens the conversation UI with arguments 1 and
    /// 0.
    /// </summary>
    private void DelayShow()
    {
        TorroNia.UIMa.GetUI<UIMainMessage>(EUI.UIMainMessage).plMessage.GetComponent<UICMessagePL>().scrollView.SetActive(false);
        TorroNia.Singleton<TIMMa>.I.ShowConversationUI(1, 0);
    }

    /// <summary>
    /// OnClickBtnBack schedules this to turn auto refresh back on.
    /// </summary>
    public void ResetFresh()
    {
        isBackAutoRefresh = true;
    }

    /// <summary>
    /// Status 1 means the request succeeded; any other status shows the server's message.
    /// </summary>
    private void OnAddFriend(JsonData obj)
    {
        Debug.Log(obj.ToJson());
        AddFriendJson addFriendJson = JsonUtility.FromJson<AddFriendJson>(obj.ToJson());
        Debug.Log(addFriendJson.status);
        if (addFriendJson.status == 1)
        {
            UIPopTool.ShowPop("添加好友成功");
            addBtn.SetActive(false);
            // Refreshes the recommend list, then sets addBtnType to 1 in the args so a later
            // refresh with the same args hides both action buttons.
            TorroNia.UIMa.GetUI<UIMainMessage>(EUI.UIMainMessage).plRecommend.GetComponent<UICRecommendPL>().RefreshRecommend();
            (arg as PersonCardArgs).addBtnType = 1;
        }
        else
        {
            UIPopTool.ShowPop(addFriendJson.message);
        }
        // Closes the wait circle that OnClickBtnAddFriend opened.
        UIMa.DisplayUI(EUI.UIWaitCircle, isDisplay: false);
    }
}
