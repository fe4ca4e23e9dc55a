/*
 * Shows the stores linked to the player's phone number. On refresh it freezes map interaction and
 * shows either the phone-entry view or the phone-info view, depending on whether PlayerData
 * already holds a number. If a number is known, it renders the cached MapMa.myStore list or, if
 * none is cached, requests it. Saving a number validates it, stores it in PlayerData and sends the
 * same request. Each reply raises UserMapListArgs, which NormalInit routes to OnSearchMyStore to
 * rebuild the rows, and closing releases the map freeze after a delay.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UIMapMyStore : BaseILUI
{
    #region Field

    /// <summary>
    /// Prepended to the number in mPhoneTitle and handed to SubstringEnd by OnClickBtnSearch to get
    /// the number back, so the two uses must stay in step.
    /// </summary>
    public string phonePrefix = "手机号: ";

    #endregion

    #region U3D UI button Event

    /// <summary>
    /// UI 退出事件
    /// </summary>
    private void OnClickBackClick(Button go)
    {
        UIClose();
    }
    /// <summary>
    /// 确定
    /// </summary>
    private void OnClickBtnSetModify(Button go)
    {
        // Trimmed before both checks, so spaces typed around the number don't fail the digit test
        // or count toward the 11 characters.
        string phone = mPhone.text.Trim(); //手机号
        if (!TorroNia.RegexTool.IsNumericInteger(phone))
        {
            TorroNia.UIPopTool.ShowPop("手机号必须全部是数字");
            return;
        }
        // A 10-digit entry such as 1380013800 passes the numeric check but stops here.
        if (phone.Length != 11)
        {
            TorroNia.UIPopTool.ShowPop("手机号必须是11位");
            return;
        }

        //手机号信息
        PlayerData.I.Phone = phone;
        // Saved in PlayerData so the next NormalRefresh starts in the info view; the title is
        // updated here because NormalRefresh won't run again until the panel is reopened.
        mPhoneTitle.text = phonePrefix + phone;

        // Switches to the info view before the request is sent; the store list fills in later
        // through the UserMapListArgs event.
        mSetPhone.gameObject.SetActive(false);
        mPhoneInfo.gameObject.SetActive(true);

        //寻找自己相关的坐标
        Singleton<MapMa>.I.PostUserMapList(phone);
    }
    /// <summary>
    /// 取消
    /// </summary>
    private void OnClickBtnModifyCancel(Button go)
    {
        // Leaves PlayerData.I.Phone untouched, so the previously saved number stays in effect.
        mSetPhone.gameObject.SetActive(false);
        mPhoneInfo.gameObject.SetActive(true);
    }
    /// <summary>
    /// 设置
    /// </summary>
    private void OnClickBtnOpenSet(Button go)
    {
        mSetPhone.gameObject.SetActive(true);
        mPhoneInfo.gameObject.SetActive(false);
    }
    /// <summary>
    /// 搜索
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnSearch(Button go)
    {
        // Reads the number from the displayed title rather than from PlayerData, passing
        // phonePrefix so SubstringEnd can separate it from the label text.
        string phone = TorroNia.StringTool.SubstringEnd(mPhoneTitle.text.Trim(), phonePrefix);
        Singleton<MapMa>.I.PostUserMapList(phone);
    }
    /// <summary>
    /// x
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnX(Button go)
    {
        UIClose();
    }

    #endregion


    #region UI 车内容

    [SerializeField] public Button mBackClick;
    [SerializeField] public Image mSetPhone;
    [SerializeField] public InputField mPhone;
    [SerializeField] public Button mBtnSetModify;
    [SerializeField] public Button mBtnModifyCancel;
    [SerializeField] public Image mScrollView;
    [SerializeField] public GameObject mContent;
    /// <summary>
    /// Set inactive on every refresh; the visible rows are children of mContent filled by
    /// RefreshList.
    /// </summary>
    [SerializeField] public UICMyStoreRow mRow;
    [SerializeField] public Image mPhoneInfo;
    [SerializeField] public Text mPhoneTitle;
    [SerializeField] public Button mBtnOpenSet;
    [SerializeField] public Button mBtnSearch;
    [SerializeField] public Button mBtnX;

    //UI

    /// <summary>
    /// UI初始化
    /// </summary>
    public void InitUI()
    {

        //返回
        if (mBackClick != null)
        {
            // Each listener is attached only when its field is assigned, so a prefab missing a
            // button just lacks that action.
            mBackClick.onClick.AddListener(delegate ()
            {
                this.OnClickBackClick(mBackClick);
            });
        }

        //设置电话号码
        if (mBtnSetModify != null)
        {
            mBtnSetModify.onClick.AddListener(delegate ()
            {
                this.OnClickBtnSetModify(mBtnSetModify);
            });
        }
        //设置电话号码
        if (mBtnModifyCancel != null)
        {
            mBtnModifyCancel.onClick.AddListener(delegate ()
            {
                this.OnClickBtnModifyCancel(mBtnModifyCancel);
            });
        }

        //设置
        if (mBtnOpenSet != null)
        {
            mBtnOpenSet.onClick.AddListener(delegate ()
            {
                this.OnClickBtnOpenSet(mBtnOpenSet);
            });
        }
        if (mBtnSearch != null)
        {
            mBtnSearch.onClick.AddListener(delegate ()
            {
                this.OnClickBtnSearch(mBtnSearch);
            });
        }

        if (mBtnX != null)
        {
            mBtnX.onClick.AddListener(delegate ()
            {
                this.OnClickBtnX(mBtnX);
            });
        }


    }

    #endregion

    #region Ctor

    public UIMapMyStore()
    {
    }

    #endregion

    public override void NormalInit()
    {
        InitUI();


        // Subscribed through eventc, so every PostUserMapList reply, from any of the three call
        // sites, lands in OnSearchMyStore.
        eventc.RegisterEvent(UserMapListArgs.EventId, OnSearchMyStore);


    }

    public override void NormalRefresh()
    {
        // Paired with DelyReleaseFreeze in OnUIClose.
        MapInteraction.I.Freeze(true);
        string phone = PlayerData.I.Phone;

        // With no saved number the panel opens straight into the entry view.
        if (string.IsNullOrEmpty(phone))
        {
            mSetPhone.gameObject.SetActive(true);
            mPhoneInfo.gameObject.SetActive(false);
        }
        else
        {
            mSetPhone.gameObject.SetActive(false);
            mPhoneInfo.gameObject.SetActive(true);
        }

        mPhoneTitle.text = phonePrefix + phone;
        mPhone.text = phone;

        mScrollView.gameObject.SetActive(true);
        mRow.gameObject.SetActive(false);

        // A cached myStore is reused and only a missing one triggers a request, so reopening the
        // panel doesn't refetch.
        if (!string.IsNullOrEmpty(phone))
        {
            if (Singleton<MapMa>.I.myStore == null)
            {
                Singleton<MapMa>.I.PostUserMapList(phone);
            }
            else
            {
                this.RefreshList();
            }
        }
        else
        {
            // Overwrites the title set just above with a hint, since prefix plus an empty number
            // would be meaningless.
            mPhoneTitle.text = "先设置手机号,才能显示自己的店铺";
            mRow.gameObject.SetActive(false);
        }
    }

    public override void OnUIClose()
    {
        MapInteraction.I.DelyReleaseFreeze();
    }

    #region 消息

    private void OnSearchMyStore()
    {
        // An empty result still goes on to RefreshList, which hides all rows.
        if (Singleton<MapMa>.I.myStore.result.Count == 0)
        {
            TorroNia.UIPopTool.ShowPop("没有自己相关店铺");
        }

        this.RefreshList();
    }

    #endregion

    private void RefreshList()
    {
        MyStoreJson list = Singleton<MapMa>.I.myStore;
        // The callback hides any child whose index is at or past the result count and fills the
        // rest, so with 3 results children 0–2 show entries 0–2 and later children are hidden.
        TorroNia.UGUITool.RefreshChild(list.result.Count, mContent.transform, (go, index) =>
        {
            UICMyStoreRow row = go.GetComponent<UICMyStoreRow>();
            if (index >= list.result.Count)
            {
                go.gameObject.SetActive(false);
            }
            else
            {
                go.gameObject.SetActive(true);
                row.Refresh(list.result[index]);
            }
        });
    }


}
