/*
 * Privacy consent dialog. Declining quits the application, while confirming closes the dialog,
 * asks the launch UI to show login and records consent by setting PlayerData.I.PrivacyPolicy to 1.
 * The inline text links and the separate buttons open the same user protocol and software protocol
 * screens. NormalInit wires the buttons; refresh and close do nothing.
 */
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UIPrivacyPolicy : BaseILUI
{
    [SerializeField]
    public Button mBtnStandingOff;

    [SerializeField]
    public Button mBtnConfirm;

    [SerializeField]
    public Text mTitle;

    [SerializeField]
    public Text mContent;

    [SerializeField]
    public Button mBtnTextUserProtocol;

    [SerializeField]
    public Button mBtnTextPrivacyProtocol;

    [SerializeField]
    public Button mBtnUserProtocol;

    [SerializeField]
    public Button mBtnPrivacyProtocol;

    private void OnClickBtnStandingOff(Button go)
    {
        // Application.Quit is ignored in the Unity editor and only ends a built player.
        Application.Quit();
    }

    private void OnClickBtnConfirm(Button go)
    {
        // Setting PrivacyPolicy to 1 is the only consent record made here; the decline path stores
        // nothing before quitting.
        UIClose();
        TorroNia.UIMa.GetUI<UILaunch>(EUI.UILaunch).ShowLogin();
        PlayerData.I.PrivacyPolicy = 1;
    }

    private void OnClickBtnTextUserProtocol(Button go)
    {
        // This text link and mBtnUserProtocol open the same UIUserProtocol screen, and the privacy
        // pair likewise both open UISoftwareProtocol.
        TorroNia.UIMa.ShowUI(EUI.UIUserProtocol);
    }

    private void OnClickBtnTextPrivacyProtocol(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UISoftwareProtocol);
    }

    private void OnClickBtnUserProtocol(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UIUserProtocol);
    }

    private void OnClickBtnPrivacyProtocol(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UISoftwareProtocol);
    }

    /// <summary>
    /// Skips null buttons. AddListener accumulates, so this runs once, from NormalInit.
    /// </summary>
    public void InitUI()
    {
        if (mBtnStandingOff != null)
        {
            mBtnStandingOff.onClick.AddListener(delegate
            {
                OnClickBtnStandingOff(mBtnStandingOff);
            });
        }
        if (mBtnConfirm != null)
        {
            mBtnConfirm.onClick.AddListener(delegate
            {
                OnClickBtnConfirm(mBtnConfirm);
            });
        }
        if (mBtnTextUserProtocol != null)
        {
            mBtnTextUserProtocol.onClick.AddListener(delegate
            {
                OnClickBtnTextUserProtocol(mBtnTextUserProtocol);
            });
        }
        if (mBtnTextPrivacyProtocol != null)
        {
            mBtnTextPrivacyProtocol.onClick.AddListener(delegate
            {
                OnClickBtnTextPrivacyProtocol(mBtnTextPrivacyProtocol);
            });
        }
        if (mBtnUserProtocol != null)
        {
            mBtnUserProtocol.onClick.AddListener(delegate
            {
                OnClickBtnUserProtocol(mBtnUserProtocol);
            });
        }
        if (mBtnPrivacyProtocol != null)
        {
            mBtnPrivacyProtocol.onClick.AddListener(delegate
            {
                OnClickBtnPrivacyProtocol(mBtnPrivacyProtocol);
            });
        }
    }

    public override void NormalInit()
    {
        InitUI();
    }

    public override void NormalRefresh()
    {
    }

    public override void NormalClose()
    {
    }
}
