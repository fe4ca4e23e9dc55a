/*
 * Confirmation dialog for claiming a coupon. NormalRefresh takes the coupon id from the UI
 * argument. Confirm requests the coupon for the player's szr value, shows a popup right after
 * issuing the request, and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using Ma;
public class UICGetCupon : BaseILUI
{
    public Button btnCancel;
    public Button btnConfirm;
    int cuponId;
    public override void NormalInit()
    {
        btnCancel.onClick.AddListener(OnBtnCancel);
        btnConfirm.onClick.AddListener(OnBtnComfirm);
    }
    public override void NormalRefresh()
    {
        // arg must be a boxed int; any other type throws when unboxed.
        cuponId = (int)arg;
    }
    private void OnBtnCancel()
    {
        UIClose();
    }
    private void OnBtnComfirm()
    {
        
        Debug.Log("szrID:" + TorroNia.Singleton<PlayerMa>.I.user.szr);
        TorroNia.Singleton<CuponsMa>.I.GetCouponsByUser(TorroNia.Singleton<PlayerMa>.I.user.szr, cuponId);
        TorroNia.UIPopTool.ShowPop("领取优惠券成功!");
        UIClose();
    }
}
