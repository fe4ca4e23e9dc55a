/*
 * Shows the discover page with three feed tabs (square, friend, nearby). Each tab has its own
 * panel, content object, label and ScrollVeiw. Opening a tab runs ShowShareMoments: it empties
 * that tab's scroll, asks DiscoverMa for items, switches the visible panel and label size, and
 * slides the indicator under the button. The results come back through the RefreshDiscoverArgs
 * event, and OnRefrehsDiscover routes them by DiscoverMa.dynamicType. For this reason each click
 * sets dynamicType before the request is made.
 */
using DG.Tweening;
using TorroNia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMainDiscover : BaseILUI
{
    #region InspectorGUI参数

    [SerializeField] public Button mBtnSquare;
    [SerializeField] public Text mSquareTxt;
    [SerializeField] public Button mBtnFriend;
    [SerializeField] public Text mFriendTxt;
    [SerializeField] public Button mBtnNearby;
    [SerializeField] public Text mNearTxt;
    [SerializeField] public Button mBtnPublish;
    [SerializeField] public Image mSliderImg;
    [SerializeField] public Image mSquarePanel;
    [SerializeField] public GameObject mSquareContent;
    [SerializeField] public Image mFriendPanel;
    [SerializeField] public GameObject mFriendContent;
    [SerializeField] public Image mNearlyPanel;
    [SerializeField] public GameObject mNearlyContent;
    private Vector3 showPos;
    private float speed;
    private int moveState;
    private bool isMove;

    private int fontSize1 = 30;
    private int fontSize2 = 35;
    #endregion


    #region btn回调

    private void OnClickBtnSquare(Button go)
    {
        // The type is set even when the panel is already open, so a response that arrives later
        // still goes to the tab that is visible now.
        TorroNia.Singleton<DiscoverMa>.I.dynamicType = DiscoverMa.DynamicType.Square;

        if (mSquarePanel.gameObject.activeSelf)
        {
            return;
        }
        ShowShareMoments(squareScro,mSquareContent, DiscoverMa.DynamicType.Square, mSquarePanel,  mSquareTxt,  mBtnSquare);
    }
    private void OnClickBtnNearby(Button go)
    {
        TorroNia.Singleton<DiscoverMa>.I.dynamicType = DiscoverMa.DynamicType.Nearly;

        if (mNearlyPanel.gameObject.activeSelf)
        {
            return;
        }
        ShowShareMoments(nearlyScro, mNearlyContent, DiscoverMa.DynamicType.Nearly, mNearlyPanel, mNearTxt, mBtnNearby);
    }
    private void OnClickBtnFriend(Button go)
    {
        TorroNia.Singleton<DiscoverMa>.I.dynamicType = DiscoverMa.DynamicType.Friend;

        if (mFriendPanel.gameObject.activeSelf)
        {
            return;
        }

        ShowShareMoments(friendScro, mFriendContent, DiscoverMa.DynamicType.Friend, mFriendPanel, mFriendTxt, mBtnFriend);
    }
    private void OnClickBtnPublish(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UIPublish);
        // Turned back on in NormalRefresh when that call gets an int argument of 1.
        isBackAutoRefresh = false;
    }

    #endregion


    #region 按钮绑定

    public void InitUI()
    {
        if (mBtnSquare != null)
        {
            mBtnSquare.onClick.AddListener(() => { OnClickBtnSquare(mBtnSquare); });
        }
        if (mBtnFriend != null)
        {
            mBtnFriend.onClick.AddListener(() => { OnClickBtnFriend(mBtnFriend); });
        }
        if (mBtnNearby != null)
        {
            mBtnNearby.onClick.AddListener(() => { OnClickBtnNearby(mBtnNearby); });
        }
        if (mBtnPublish != null)
        {
            mBtnPublish.onClick.AddListener(() => { OnClickBtnPublish(mBtnPublish); });
        }
    }
    #endregion

    #region 位置参数
    public GameObject mPanels;
    private float screenWide;
    private float curLenth;//当前坐标
    private float moveLenth;//自动滑动坐标
    #endregion
    public override void NormalInit()
    {
        InitUI();
       
        // The event carries no data. The handler reads the loaded lists from the DiscoverMa
        // singleton instead.
        TorroNia.EventMa.Register(DiscoverMa.RefreshDiscoverArgs.EventId,OnRefrehsDiscover);
        
        showPos = mPanels.transform.position;
        speed = 2000;
        moveState = 1;
        // Stores the width of the reference resolution taken from the CanvasScaler on DiscoverMa's
        // uiRoot.
        screenWide = TorroNia.Singleton<DiscoverMa>.I.uiRoot.GetComponent<CanvasScaler>().referenceResolution.x;
    }

    public GameObject discoverMoment;
    private Vector3 dir;
    public override void NormalRefresh()
    {
        // An int argument of 1 resets DiscoverMa and always reloads the square feed, even if it is
        // already open. A tab click skips the reload in that case.
        if (arg is int && (int)arg == 1)
        {
            isBackAutoRefresh = true;
            TorroNia.Singleton<DiscoverMa>.I.Reset();

            ShowShareMoments(squareScro, mSquareContent, DiscoverMa.DynamicType.Square, mSquarePanel, mSquareTxt, mBtnSquare);

        }
    }
    public ScrollVeiw squareScro;
    public ScrollVeiw friendScro;
    public ScrollVeiw nearlyScro;
    private void OnDisable()
    {
    }
    public override void NormalClose()
    {
        TorroNia.Singleton<DiscoverMa>.I.Reset();

    }
    private void OnRefrehsDiscover()
    {
        DiscoverMa discoverMa = TorroNia.Singleton<DiscoverMa>.I;

        // The handler chooses the scroll by the current dynamicType, not by which request
        // finished. It assigns the matching list from DiscoverMa, calls OnAddHead and sets
        // isStart.
        switch (discoverMa.dynamicType)
        {
            case DiscoverMa.DynamicType.Square:
                squareScro.scrollData = discoverMa.squareData;
                squareScro.OnAddHead();
                squareScro.isStart = true;
                break;
            case DiscoverMa.DynamicType.Friend:
                friendScro.scrollData = discoverMa.friendData;
                friendScro.OnAddHead();
                friendScro.isStart = true;
                break;
            case DiscoverMa.DynamicType.Nearly:
                nearlyScro.scrollData = discoverMa.nearlyData;
                nearlyScro.OnAddHead();
                nearlyScro.isStart = true;
                break;
        }
    }

    private void InitAll()
    {
        mSquarePanel.gameObject.SetActive(false);
        mFriendPanel.gameObject.SetActive(false);
        mNearlyPanel.gameObject.SetActive(false);

        mSquareTxt.fontSize = fontSize1;
        mFriendTxt.fontSize = fontSize1;
        mNearTxt.fontSize = fontSize1;
    }



    private void ClearChildNode(Transform tf)
    {
        // The count is read once before the loop. Deactivating children does not remove them, so
        // the logged count stays the same as this value.
        int childCount= tf.childCount;
        for (int i = 0; i < childCount; i++)
        {
            tf.GetChild(i).gameObject.SetActive(false);
        }
        Debug.Log(tf.childCount);
    }


    //打开朋友圈
    private void ShowShareMoments(ScrollVeiw scroll,GameObject content, DiscoverMa.DynamicType type, Image panel, Text text, Button btn)
    {

        // The old scroll data is cleared and the content is set to width 720 with height zero
        // before the new request, so stale rows are not shown.
        scroll.scrollData.ClearAll();

        content.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 0); 

        // Old item objects are only deactivated, not destroyed.
        ClearChildNode(content.transform);
        DiscoverMa.I.GetDiscoverInfos(type, -1);
        
        // InitAll hides all three panels and resets all three labels to fontSize1. The lines after
        // it then bring back only the chosen panel and enlarge its label.
        InitAll();
        

        panel.gameObject.SetActive(true);
        
        text.fontSize = fontSize2;
        RectTransform rt = btn.transform as RectTransform;
        float yPos = mSliderImg.rectTransform.anchoredPosition.y;
        // The indicator moves to the button's anchored x and keeps its own y, over 0.5 seconds
        // with an InBack ease.
        mSliderImg.rectTransform.DOAnchorPos(new Vector2(rt.anchoredPosition.x, yPos), 0.5f).SetEase(Ease.InBack);
    }
}
