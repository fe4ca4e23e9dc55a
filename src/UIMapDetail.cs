/*
 * Pops up details for one shop logo passed as the refresh argument. It fills the name, address and
 * icon, freezes map interaction while open, and lists up to 20 other currently shown shop logos as
 * nearby shops. Closing starts a delayed release of the freeze. The Go button enters the shop's
 * building scene, and the set-location button is shown only for super users.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Data;
using TorroNia.AutoQuote;
using System;
using TorroNia;

public class UIMapDetail : BaseUI
{
    [SerializeField] public Button mBtnBack;
    [SerializeField] public Text mTextShopName;
    [SerializeField] public Text mTextShopDetail;
    [SerializeField] public Image mShopIcon;
    [SerializeField] public Button mBtnGo;
    [SerializeField] public Button mBtnSetLocal;
    [SerializeField] public GameObject mContent;

    void OnClickBtnBack(Button go) //点击
    {
        UIClose();
    }

    void OnClickBtnGo(Button go) //点击
    {
        CenterCity(curMapBuild.pack);
    }

    void OnClickBtnSetLocal(Button go) //点击
    {
        // Calls LongKey on the current logo before closing.
        curMapBuild.LongKey();
        UIClose();
    }

    //以下注册关联按钮
    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(delegate { OnClickBtnBack(mBtnBack); });
        }

        if (mBtnGo != null)
        {
            mBtnGo.onClick.AddListener(delegate { OnClickBtnGo(mBtnGo); });
        }

        if (mBtnSetLocal != null)
        {
            mBtnSetLocal.onClick.AddListener(delegate { OnClickBtnSetLocal(mBtnSetLocal); });
        }

    }

    //以上注册UI关联按钮

    public MapLogo curMapBuild;
    public void Awake()
    {
        InitUI();

    }

    private List<MapShopJson> allNearShops;
    //刷新界面的时候的动作
    public override void OnUIRefresh(object arg)
    {
        // The argument must be a MapLogo; anything else becomes null, and reading pack on the next
        // line then throws.
        curMapBuild = arg as MapLogo;
        MapShopJson json = curMapBuild.pack.shopInfo;
        mTextShopName.text = json.store_name;
        mTextShopDetail.text = json.address;
        MapInteraction.I.Freeze(true);
        GetNearShops();
        mBtnSetLocal.gameObject.SetActive(Singleton<PlayerMa>.I.IsSuperman());

        mShopIcon.sprite = MapLogo.GetShopIcon(json.mapModelInfo.mo_type);
    }

    public override void OnUIClose()
    {
        if (MapInteraction.I != null)
        {
            MapInteraction.I.DelyReleaseFreeze();
        }
    }

    List<MapLogo> gos;
    void GetNearShops()
    {
        List<MapLogo> cache = SingletonMono<MapRectInteraction>.I.useShopLogos;
        gos = new List<MapLogo>();
        // Copies every non-null visible shop logo except the one being shown, matching by shop id.
        for (int i = 0, count = cache.Count; i < count; i++)
        {
            if (cache[i] != null
                && cache[i].pack.shopInfo.id != curMapBuild.pack.shopInfo.id)
            {
                gos.Add(cache[i]);
            }
        }

        int result = gos.Count;
        // Caps the list at 20 rows; with 25 other logos, only the first 20 are shown.
        if (result > 20) result = 20;
        UGUITool.RefreshChild(result, mContent.transform, OnRefreshNearShopRow, null);
    }

    void OnRefreshNearShopRow(GameObject go, int index)
    {
        // Rows whose index is past the collected logos are hidden rather than filled.
        if (index >= gos.Count)
        {
            go.SetActive(false);
            return;
        }
        go.SetActive(true);
        go.GetComponent<UICNearShop>().Refresh(gos[index]);
    }


    public void CenterCity(MapFileMa.ModelHTTPPack pack)
    {
        // The guard checks the current logo's pack, while the method goes on to use the pack
        // argument.
        if (curMapBuild.pack == null)
        {
            Debug.LogError(gameObject.name);
            UIPopTool.ShowPop("模型数据未配置,无法进入商场");
            return ;
        }
        MapInteraction.I.CenterBuildReleaseOp(pack);
        // The delayed close runs on CoroutineTool.I rather than on this component, so it does not
        // depend on this UI staying active.
        CoroutineTool.I.StartCoroutine(IEClose());
        UIMa.ShowUI(EUI.UIWaitCircle);
        Singleton<SceneMa>.I.LoadScene("MapBuild");
    }

    IEnumerator IEClose()
    {
        yield return new WaitForSeconds(0.1f);
        UIClose();
    }
}
