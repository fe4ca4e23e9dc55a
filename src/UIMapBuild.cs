/*
 * Shows a shop's detail panel inside the building scene, filled from MapBuild.I.mapShopJson on
 * each NormalRefresh. Two toggles switch between the introduction and a goods panel, and showing
 * the goods also requests that shop's coupons using the mch id saved at refresh. Other buttons
 * hand the shop's coordinates or phone number to PhonePlatformTool, and Back returns to the map
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using TorroNia.AutoQuote;
using System;
using TorroNia;

[AAutoQuote]
public class UIMapBuild : BaseILUI 
{
    [SerializeField] public Button mBtnBack;
    [SerializeField] public Button mShopIntroductionPL;
    [SerializeField] public Toggle mToggle1;
    [SerializeField] public Toggle mToggle2;
    [SerializeField] public Button mBtnNavigation;
    [SerializeField] public Image mShopIntroduction;
    [SerializeField] public Text mShopName;
    [SerializeField] public Text mIPhone;
    [SerializeField] public Text mMaster;
    [SerializeField] public Text mNumberInformation;
    [SerializeField] public Button mBtnPhone;
    void OnClickBtnBack(Button go) //点击
    {
        // The isBuildMapBack flag is set before the map scene loads, so the map can tell it was
        // entered from a building.
        Singleton<MapMa>.I.centerData.isBuildMapBack = true;
        Singleton<SceneMa>.I.LoadScene(WuConstant.MapScene);
        UIClose();
    }

    void OnClickShopIntroductionPL(Button go) //点击
    {
        mShopIntroductionPL.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggle handlers ignore the new bool, so each one runs whenever its toggle changes, whether
    /// it turns on or off.
    /// </summary>
    void OnClickToggle1(Toggle go) //点击
    {
        mShopIntroduction.gameObject.SetActive(true);
        panelGoodsInfo.gameObject.SetActive(false);
    }

    void OnClickToggle2(Toggle go) //点击
    {
        mShopIntroduction.gameObject.SetActive(false);
        panelGoodsInfo.gameObject.SetActive(true);
        Singleton<CuponsMa>.I.GetShopCoupons(mchId);
    }

    void OnClickBtnNavigation(Button go) //点击
    {
        Debug.Log("跳转百度地图导航");
        MapShopJson data = SingletonMono<MapBuild>.I.mapShopJson;
        // lnglat must hold at least two comma-separated numbers in longitude,latitude order.
        // CalMap receives them swapped: "116.4,39.9" becomes CalMap(39.9, 116.4, address).
        string[] gps = data.lnglat.Split(',');
        Singleton<Ma.PhonePlatformTool>.I.CalMap(Convert.ToDouble(gps[1]), Convert.ToDouble(gps[0]), data.address);
    }

    void OnClickBtnPhone(Button go) //点击
    {
        MapShopJson data = SingletonMono<MapBuild>.I.mapShopJson;
        Singleton<Ma.PhonePlatformTool>.I.CalPhone(data.mobile);
    }
    //以下注册关联按钮
    public void InitUI()
    {
        if (mBtnBack != null )
        {
            mBtnBack.onClick.AddListener(delegate { OnClickBtnBack(mBtnBack); });
        }
        if (mShopIntroductionPL != null )
        {
            mShopIntroductionPL.onClick.AddListener(delegate { OnClickShopIntroductionPL(mShopIntroductionPL); });
        }
        if (mToggle1 != null )
        {
            mToggle1.onValueChanged.AddListener(delegate(bool a) { OnClickToggle1(mToggle1); });
        }
        if (mToggle2 != null )
        {
            mToggle2.onValueChanged.AddListener(delegate(bool a) { OnClickToggle2(mToggle2); });
        }
        if (mBtnNavigation != null )
        {
            mBtnNavigation.onClick.AddListener(delegate { OnClickBtnNavigation(mBtnNavigation); });
        }
        if (mBtnPhone != null )
        {
            mBtnPhone.onClick.AddListener(delegate { OnClickBtnPhone(mBtnPhone); });
        }
    }

    //以上注册UI关联按钮
    public override void NormalInit()
    {
        InitUI();
    }

    public override void NormalRefresh()
    {
        // The panels are reset directly because setting isOn to a value it already holds does not
        // raise onValueChanged.
        mShopIntroductionPL.gameObject.SetActive(false);
        mShopIntroduction.gameObject.SetActive(true);
        panelGoodsInfo.gameObject.SetActive(false);
        mToggle1.isOn= true;

        MapShopJson data = SingletonMono<MapBuild>.I.mapShopJson;
        mShopName.text = data.store_name;
        mIPhone.text = data.mobile;
        mMaster.text = data.shopowner;
        mNumberInformation.text = data.address;
        // Kept so the goods tab can request coupons for this shop later.
        mchId = data.mch;
    }

    public void ShowShopPL()
    {
        mShopIntroductionPL.gameObject.SetActive(true);
    }

    public override void NormalClose()
    {
    }

    public override void NormalUpdate()
    {
    }

    public GameObject panelGoodsInfo;

    private int mchId;
}
