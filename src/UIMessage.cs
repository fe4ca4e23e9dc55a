/*
 * Two-button confirmation dialog: NormalRefresh reads a UIMessageData from arg and shows its
 * title, and each button closes the dialog and then invokes the matching optional callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UIMessage : BaseILUI
{
    /// <summary>
    /// Passed as the UI arg; either callback may be null and is then skipped.
    /// </summary>
    public class UIMessageData
    {
        public string title;
        public Action onOK;
        public Action onCancel;
    }
    private UIMessageData data;

    #region Field


    #endregion


    #region U3D UI button Event

    /// <summary>
    /// UI 退出事件
    /// </summary>

    private void OnClickBtnConfirm(Button go)
    {
        // The dialog closes before onOK runs.
        UIClose();
        if (data.onOK != null)
        {
            data.onOK();
        }
    }

    private void OnClickBtnCancel(Button go)
    {
        UIClose();
        if (data.onCancel != null)
        {
            data.onCancel();
        }
    }

    #endregion

    #region UI 车内容

    [SerializeField] public Text mTitle;
    [SerializeField] public Button mBtnConfirm;
    [SerializeField] public Button mBtnCancel;


    //UI

    /// <summary>
    /// UI初始化
    /// </summary>
    public void InitUI()
    {
        if (mBtnConfirm != null)
        {
            mBtnConfirm.onClick.AddListener(delegate ()
            {
                this.OnClickBtnConfirm(mBtnConfirm);
            });
        }
        if (mBtnCancel != null)
        {
            mBtnCancel.onClick.AddListener(delegate ()
            {
                this.OnClickBtnCancel(mBtnCancel);
            });
        }
    }

    #endregion


    public override void NormalInit()
    {
        InitUI();

    }

    public override void NormalRefresh()
    {
        // The cast with as gives null for any other arg type, and the next line then fails when
        // reading title.
        data = arg as UIMessageData;

        mTitle.text = data.title;
    }

    public override void NormalClose()
    {
    }

    public UIMessage()
    { }

}
