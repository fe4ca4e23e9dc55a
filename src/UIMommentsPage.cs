/*
 * Hosts the square, friend and nearby feed tabs. The selected panel sits at x 0 and the others are
 * parked at x 750. Opening the page hides old rows, clears MommentsMa's data, requests the first
 * page of every feed, selects Square and hides the wait indicator after one second. Tab buttons
 * call BtnAnimation, which moves the panels, scrolls the chosen one to the top, slides the marker
 * under its button and enlarges its label.
 */
using DG.Tweening;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UIMommentsPage : BaseILUI
{
    //朋友圈好友
    public UICFriend panelFriend;
    //朋友圈广场
    public UICSquare panelSquare;
    //朋友圈附近
    public UICNearby panelNearby;
    /// <summary>
    /// 广场按钮
    /// </summary>
    public Button btnSquare;
    /// <summary>
    /// 关注页面
    /// </summary>
    public Button btnFriend;
    /// <summary>
    /// 附近页面
    /// </summary>
    public Button btnNearby;
    /// <summary>
    /// 发布按钮
    /// </summary>
    public Button btnPublish;

    /// <summary>
    /// The tab currently shown; the tab handlers compare against it so clicking the current tab
    /// does nothing.
    /// </summary>
    MommentType mommentType;

    public RectTransform sliderImg;

    enum MommentType
    {
        Square,
        Friend,
        Nearby,
    }

    public override void NormalInit()
    {
        btnSquare.onClick.AddListener(OnBtnSquare);
        btnFriend.onClick.AddListener(OnBtnFriend);
        btnNearby.onClick.AddListener(OnBtnNearby);
        btnPublish.onClick.AddListener(OnBtnPublish);
    }

    public override void NormalRefresh()
    {
        //先关闭所有展示的树结构
        CloseAllNode();

        //获取第一页数据
        TorroNia.Singleton<MommentsMa>.I.ClearData();
        TorroNia.Singleton<MommentsMa>.I.GetSquareData();
        panelSquare.SetScrollTop();
        TorroNia.Singleton<MommentsMa>.I.GetNearbyData();
        panelNearby.SetScrollTop();
        TorroNia.Singleton<MommentsMa>.I.GetFriendData();
        panelFriend.SetScrollTop();

        mommentType = MommentType.Square;
        BtnAnimation(mommentType);

        // The y of the square panel is reused for all three panels, so they share one height.
        float y = panelSquare.GetComponent<RectTransform>().anchoredPosition.y;
        SetPanel(y);
        panelSquare.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, y);


        // The wait indicator is hidden one second later, whether or not the feeds have answered.
        StartCoroutine(CloseWaitUI());

    }

    System.Collections.IEnumerator CloseWaitUI()
    {
        yield return new WaitForSeconds(1);
        TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);
    }

    public void SetPanel(float y)
    {
        //广场
        panelSquare.GetComponent<RectTransform>().anchoredPosition = new Vector2(750, y);
        //关注
        panelFriend.GetComponent<RectTransform>().anchoredPosition = new Vector2(750, y);
        //附近
        panelNearby.GetComponent<RectTransform>().anchoredPosition = new Vector2(750, y);
    }

    public void OnBtnSquare()
    {
        if (mommentType != MommentType.Square)
        {
            mommentType = MommentType.Square;
            BtnAnimation(mommentType);
        }

    }

    public void OnBtnFriend()
    {
        if (mommentType != MommentType.Friend)
        {
            mommentType = MommentType.Friend;
            BtnAnimation(mommentType);
        }
    }

    public void OnBtnNearby()
    {
        if (mommentType != MommentType.Nearby)
        {
            mommentType = MommentType.Nearby;
            BtnAnimation(mommentType);
        }
    }

    public void OnBtnPublish()
    {
        TorroNia.UIMa.ShowUI(EUI.UIPublish, null);
    }

    void BtnAnimation(MommentType type)
    {
        // Every label is reset to 30 before the chosen one is set to 38, so only one stays large.
        btnSquare.transform.GetChild(0).GetComponent<Text>().fontSize = 30;
        btnFriend.transform.GetChild(0).GetComponent<Text>().fontSize = 30;
        btnNearby.transform.GetChild(0).GetComponent<Text>().fontSize = 30;
        Button nowBtn = btnSquare;
        // The switch moves every panel off to the side, then brings the chosen one back to x 0 at
        // the same y.
        float y = panelSquare.GetComponent<RectTransform>().anchoredPosition.y;
        switch (type)
        {
            case MommentType.Square:
                nowBtn = btnSquare;
                SetPanel(y);
                panelSquare.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, y);
                panelSquare.SetScrollTop();
                break;
            case MommentType.Friend:
                nowBtn = btnFriend;
                SetPanel(y);
                panelFriend.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, y);
                panelFriend.SetScrollTop();
                break;
            case MommentType.Nearby:
                nowBtn = btnNearby;
                SetPanel(y);
                panelNearby.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, y);
                panelNearby.SetScrollTop();
                break;
        }
        RectTransform rect = nowBtn.transform as RectTransform;
        var sY = sliderImg.anchoredPosition.y;
        // Only the marker's x follows the button, over 0.5 seconds with an InBack ease; its y
        // stays the same.
        sliderImg.DOAnchorPos(new Vector2(rect.anchoredPosition.x, sY), 0.5f).SetEase(Ease.InBack);
        nowBtn.transform.GetChild(0).GetComponent<Text>().fontSize = 38;
    }

    /// <summary>
    /// Hides the rows of all three feeds without destroying them.
    /// </summary>
    public void CloseAllNode()
    {
        panelSquare.CloseMommentPage();
        panelFriend.CloseMommentPage();
        panelNearby.CloseMommentPage();
    }

    public override void OnUIClose()
    {
        // Closing the page hides the same rows as CloseAllNode.
        panelSquare.CloseMommentPage();
        panelFriend.CloseMommentPage();
        panelNearby.CloseMommentPage();
    }
}
