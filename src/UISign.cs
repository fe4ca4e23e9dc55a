/*
 * Shows a monthly sign-in calendar. Each refresh asks HomeMa for sign data. When HomeMa raises
 * SignDataArgs, OnRefreshDay hands each month entry of the result to the month view at the same
 * position, chooses between the sign and already-signed buttons, and recentres the scroll view.
 * Signing sends today's local date to HomeMa.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using TorroNia;
using Data;
using Ma;

public class UISign : BaseILUI
{
    public List<UICSignMonth> months = new List<UICSignMonth>();
    public List<Sprite> signIcon = new List<Sprite>();
    /// <summary>
    /// Twelve header titles, each a pair of solar terms, one per month in calendar order.
    /// </summary>
    public string[] solarTermsText = {"小寒-大寒","立春-雨水","惊蛰-春分","清明-谷雨",
                                    "立夏-小满","芒种-夏至","小暑-大暑","立秋-处暑",
                                    "白露-秋分","寒露-霜降","立冬-小雪","大雪-冬至"};//日历头部标题
    public List<Sprite> monthIcon = new List<Sprite>();
    [SerializeField]
    public Button mBtnBack;
    [SerializeField]
    public Button mBtnSign;
    [SerializeField]
    public Text mBtnSignTxt;
    [SerializeField]
    public Image mScrollView;
    [SerializeField]
    public Button mBtnAlreadySign;
    [SerializeField]
    public Text mBtnSignTxt2;
    public UICPageScrollview scrollView;

    void OnClickBtnBack(Button go)
    {
        UIClose();
    }
    void OnClickBtnSign(Button go)
    {
        DateTime now = DateTime.Now;
        // Uses the device's local clock for the date.
        Singleton<HomeMa>.I.UserDaySign(now.Year, now.Month, now.Day);
    }
    void OnClickBtnAlreadySign(Button go)
    {
        UIPopTool.ShowPop("已签到", go.transform.position);
    }
    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(() => { OnClickBtnBack(mBtnBack); });
        }
        if (mBtnSign != null)
        {
            mBtnSign.onClick.AddListener(() => { OnClickBtnSign(mBtnSign); });
        }
        if (mBtnAlreadySign != null)
        {
            mBtnAlreadySign.onClick.AddListener(() => { OnClickBtnAlreadySign(mBtnAlreadySign); });
        }
    }

    // Init 会在窗口构造完 GameObject 但 OnUIRefresh 执行前调用
    public override void NormalInit()
    {
        InitUI();
        EventMa.Register(HomeMa.SignDataArgs.EventId, OnRefreshDay);

        // Until sign data arrives, the sign button shows and the already-signed button is hidden.
        mBtnSign.gameObject.SetActive(true);
        mBtnAlreadySign.gameObject.SetActive(false);

        ScrollRect scrollRect = mScrollView.GetComponent<ScrollRect>( );
        // Setting the horizontal position to 0.5 centres the content and keeps the vertical
        // position; focus then goes to page index 1. The same reset runs after each data refresh.
        scrollRect.normalizedPosition = new Vector2(0.5f, scrollRect.normalizedPosition.y);
        scrollView.defaultIndex = 1;
        scrollView.SetBottomFocus(1);
    }
    // 每次OnUIRefresh调用
    public override void NormalRefresh()
    {
        Singleton<HomeMa>.I.GetUerSignData();
    }
    private void OnRefreshDay()
    {
        SignJson sign = Singleton<HomeMa>.I.sign;
        if (sign != null)
        {
            int index = 0;
            // Month views are filled by position, so the nth result entry goes to months[n].
            foreach (var pack in sign.result)
            {
                    months[index].OnRefreshImg(pack);
                index++;
            }

            // Only the first result entry's current_status decides the buttons: "sign_no" offers
            // signing, and any other value shows the already-signed button.
            if (sign.result[0].current_status == "sign_no")
            {
                mBtnSign.gameObject.SetActive(true);
                mBtnAlreadySign.gameObject.SetActive(false);
            }
            else
            {
                mBtnSign.gameObject.SetActive(false);
                mBtnAlreadySign.gameObject.SetActive(true);
            }
        }
        // Runs even when sign is null, so the view is recentred while the buttons stay as they
        // were.
        ScrollRect scrollRect = mScrollView.GetComponent<ScrollRect>();
        scrollRect.normalizedPosition = new Vector2(0.5f, scrollRect.normalizedPosition.y);
        scrollView.defaultIndex = 1;
        scrollView.SetBottomFocus(1);
    }
    // 接收到关闭消息后，调用 Close
    public override void NormalClose()
    {
    }
}
