/*
 * Popup that shows the current user's charm value, read from PlayerMa on each refresh, and closes
 * through BaseILUI's UIClose when confirmed.
 */
using BestHTTP.JSON;
using Data;
using DG.Tweening;
using Ma;
using TorroNia.AutoQuote;
using UnityEngine;
using UnityEngine.UI;

public class UICharmValue : BaseILUI
{
    [SerializeField] public Text mTitle;
    [SerializeField] public Button mBtnConfirm;
    [SerializeField] public Text mCharmValue;

    private void OnClickBtnConfirm(Button go)
    {
        base.UIClose();
    }

    public void InitUI()
    {
        if (mBtnConfirm != null)
        {
            mBtnConfirm.onClick.AddListener(() => { OnClickBtnConfirm(mBtnConfirm); });
        }
    }

    public override void NormalInit()
    {
        InitUI();
    }

    public override void NormalRefresh()
    {
        UserInfo info = PlayerMa.I.user;
        mCharmValue.text = info.charm_value;
    }

    public override void NormalClose()
    {
    }
}
