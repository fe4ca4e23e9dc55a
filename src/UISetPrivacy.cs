/*
 * Privacy settings screen. The back button closes it, the arrow opens the blacklist screen, and
 * the nearby toggle writes straight into PlayerData.I.FriendNearby.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;
using UnityEngine.EventSystems;

public class UISetPrivacy : BaseILUI
{
    [SerializeField]
    public Button mBtnBack;
    [SerializeField]
    public Toggle mNearbyToggle;
    [SerializeField]
    public Button mBtnArrow;

    void OnClickBtnBack(Button go)
    {
        UIClose();
    }
    void OnClickNearbyToggle(Toggle go)
    {
        // Stored as 1 when the toggle is on and 0 when it is off.
        PlayerData.I.FriendNearby = go.isOn == true ? 1 : 0;
    }
    void OnClickBtnArrow(Button go)
    {
        TorroNia.UIMa.ShowUI(EUI.UISetBlacklist);
    }
    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(() => { OnClickBtnBack(mBtnBack); });
        }
        if (mNearbyToggle != null)
        {
            mNearbyToggle.onValueChanged.AddListener((a) => { OnClickNearbyToggle(mNearbyToggle); });
        }
        if (mBtnArrow != null)
        {
            mBtnArrow.onClick.AddListener(() => { OnClickBtnArrow(mBtnArrow); });
        }
    }

    // Init 会在窗口构造完 GameObject 但 OnUIRefresh 执行前调用
	public override void NormalInit()
	{
		InitUI();
	}

	// 每次OnUIRefresh调用
	public override void NormalRefresh()
	{
        // Any positive value counts as on. Setting isOn to a different value raises
        // onValueChanged, which writes 1 or 0 back through OnClickNearbyToggle.
        mNearbyToggle.isOn = PlayerData.I.FriendNearby > 0 ? true : false;
	}

	// 接收到关闭消息后，调用 Close
	public override void NormalClose()
	{
	}

}
