/*
 * Room id entry dialog: confirm passes the typed id to GameModuleMa.SearchRoom, and cancel closes
 * the dialog. The field is emptied on each refresh.
 */
using TorroNia;
using TorroNia.AutoQuote;
using UnityEngine;
using UnityEngine.UI;

[AAutoQuote]
public class UISearchRoom : BaseILUI
{
    [SerializeField]
    public UnityEngine.UI.Button mBackground;
    [SerializeField]
    public UnityEngine.UI.InputField mInputRoomId;
    [SerializeField]
    public UnityEngine.UI.Button mBtnCancel;
    [SerializeField]
    public UnityEngine.UI.Button mBtnAffirm;
    /// <summary>
    /// The background button has an empty handler, so clicking it has no effect.
    /// </summary>
    private void OnClickBackground(UnityEngine.UI.Button go)
    {
    }
    private void OnClickBtnCancel(UnityEngine.UI.Button go)
    {
        UIClose();
    }
    private void OnClickBtnAffirm(UnityEngine.UI.Button go)
    {
        // An empty field is ignored without feedback. The dialog stays open after a search is
        // sent.
        if(string.IsNullOrEmpty(mInputRoomId.text))
            return;
        Singleton<Ma.GameModuleMa>.I.SearchRoom(mInputRoomId.text);
    }
    public void InitUI()
    {
        if (this.mBackground != null)
        {
            this.mBackground.onClick.AddListener(delegate() { OnClickBackground (this.mBackground); });
        }
        if (this.mBtnCancel != null)
        {
            this.mBtnCancel.onClick.AddListener(delegate() { OnClickBtnCancel (this.mBtnCancel); });
        }
        if (this.mBtnAffirm != null)
        {
            this.mBtnAffirm.onClick.AddListener(delegate() { OnClickBtnAffirm (this.mBtnAffirm); });
        }
    }

    public override void NormalInit()
    {
        InitUI();
    }
    
    public override void NormalRefresh()
    {
        // Cleared on every refresh so a reopened dialog starts empty.
        mInputRoomId.text = "";
    }

    public override void NormalClose()
    {
    }
}
