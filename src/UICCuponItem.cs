/*
 * Shows one coupon with the coupon sprite and its name, and remembers the coupon's id. Its button
 * opens the UIGetCuponConfirm screen and passes that id along. imgGame is not used by this code.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;
using TorroNia.AutoQuote;
using Ma;
[AAutoQuote]
public class UICCuponItem : MonoBehaviour
{
    #region NodeInit
#pragma warning disable 649
    [SerializeField]
    public Image mIcon;
    [SerializeField]
    public Text mText;
    [SerializeField]
    public Button mBtnGetCupon;

#pragma warning restore 649
    #endregion
    public Sprite imgGame;
    public Sprite imgCupon;

    public int cuponId;


    #region ButtonClickCallback

    void OnClickBtnGetCupon(Button go)
    {
        UIMa.ShowUI(EUI.UIGetCuponConfirm,cuponId);
    }
    
    #endregion
    public void InitUI()
    {

        if (mBtnGetCupon != null)
        {
            mBtnGetCupon.onClick.AddListener(() => { OnClickBtnGetCupon(mBtnGetCupon); });
        }
    }

    void Start()
    {
        InitUI();
    }

    public void RefreshItem(Data.CouponInfoJson data)
    {
        mIcon.sprite = imgCupon;
        mText.text = data.name;
        // cuponId is the value that OnClickBtnGetCupon hands to the confirm screen.
        cuponId = data.id;
    }
}
