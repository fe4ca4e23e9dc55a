/*
 * Searches the loaded map shops by name, street or owner and pages the matches 20 rows at a time.
 * Toggles set searchType, and Search starts a MapMa coroutine for that type with OnSearchComplete
 * as its callback. A reentry flag and a wait circle cover the time until the callback runs.
 * OnSearchComplete stores the list and computes the page count, and RefreshPage lays out rows
 * through OnRefreshSearch. The two action buttons use the shop field: one centres the map on its
 * coordinates, and the other downloads its model and, once DownCompleteModelArgs reports the
 * download, closes the panel and loads the MapBuild scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UIMapSearch : BaseILUI
{
    #region Field

    /// <summary>
    /// Last query text; cleared on every refresh, and kept as is when Search receives null.
    /// </summary>
    private string oldStr = string.Empty; //上次搜索的字符串

    public enum SearchType
    {
        Shop,   //店铺
        Street, //街道
        ObjectGrid,     //店主
        /// <summary>
        /// All has no toggle here; it searches like Shop but labels rows the way ObjectGrid does.
        /// </summary>
        All, //所有
    }

    /// <summary>
    /// The toggle listeners ignore their bool, so this is set whenever a toggle's value changes,
    /// whether it turns on or off.
    /// </summary>
    public SearchType searchType;

    /// <summary>
    /// Results of the last search; the pages in OnRefreshSearch index into it.
    /// </summary>
    public List<MapShopJson> shopList = new List<MapShopJson>();
    /// <summary>
    /// Target of the head-for and store-for buttons; cleared to null on every refresh, and both
    /// buttons refuse to act while it is null.
    /// </summary>
    public MapShopJson shop;
    #endregion


    #region U3D UI button Event

    /// <summary>
    /// UI 退出事件
    /// </summary>
    private void OnClickBtnBack(Button go)
    {
        UIClose();
    }
    /// <summary>
    /// 选择 搜索参数
    /// </summary>
    /// <param name="go"></param>
    private void OnClickSwitch(Toggle go)
    {
    }

    /// <summary>
    /// 店铺
    /// </summary>
    /// <param name="go"></param>
    private void OnClickToggleShop(Toggle go)
    {
        searchType = SearchType.Shop;
    }

    /// <summary>
    /// 街道
    /// </summary>
    /// <param name="go"></param>
    private void OnClickToggleStreet(Toggle go)
    {
        searchType = SearchType.Street;
    }

    /// <summary>
    /// 店主
    /// </summary>
    /// <param name="go"></param>
    private void OnClickToggleMaster(Toggle go)
    {
        searchType = SearchType.ObjectGrid;
    }

    /// <summary>
    /// 找他
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnHeadFor(Button go)
    {
        if (shop == null)
        {
            TorroNia.UIPopTool.ShowPop("请选择搜索店铺");
            return;
        }
        double lat = 0;
        double lng = 0;
        // Fills lat and lng from the shop; the map is then centred there and zoomed to level 17 on
        // the UIMap panel.
        shop.GetWorldPos(out lat, out lng);
        var uiMap = TorroNia.UIMa.GetUI<UIMap>();

        MapInteraction.I.map.SetCoordinate(new TencentMap.CoordinateSystem.Coordinate(lat, lng));
        uiMap.SetLevel(17);

    }
    /// <summary>
    /// Set only by the store-for button, so OnDownModel acts only on a download this panel asked
    /// for; refresh and close both reset it.
    /// </summary>
    private bool isCenterStore = false;
    /// <summary>
    /// 到达
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnStoreFor(Button go)
    {
        if (shop == null)
        {
            TorroNia.UIPopTool.ShowPop("请选择搜索店铺");
            return;
        }

        isCenterStore = true;

        // The result comes back through the DownCompleteModelArgs event registered in
        // NormalRefresh.
        TorroNia.Singleton<MapFileMa>.I.DownloadModel(shop);
    }

    /// <summary>
    /// 搜索
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnSearch(Button go)
    {
        Search(mInputField.text);
    }

    /// <summary>
    /// 上一页
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnUp(Button go)
    {
        // Stops at page 0.
        if (mPageIndex > 0)
        {
            --mPageIndex;
            RefreshPage();
        }
    }

    /// <summary>
    /// 下一页
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnDown(Button go)
    {
        // Stops at the last page; with maxPage 0 after an empty search neither direction moves.
        if (mPageIndex < maxPage - 1)
        {
            ++mPageIndex;
            RefreshPage();
        }
    }

    #endregion


    #region UI 车内容

    [SerializeField] public Button mBtnBack;
    [SerializeField]
    private List<Toggle> mSwitch;
    [SerializeField] public Toggle mToggleShop;
    [SerializeField] public Toggle mToggleStreet;
    [SerializeField] public Toggle mToggleMaster;
    [SerializeField] public InputField mInputField; //搜索内容

    [SerializeField] public Button mBtnHeadFor;
    [SerializeField] public Button mBtnStoreFor;
    

    [SerializeField] public GameObject mContent;
    [SerializeField] public Button mRow;
    [SerializeField] public Button mBtnSearch;

    [SerializeField] public Button mBtnUp;
    [SerializeField] public Button mBtnDown;
    [SerializeField] public Text mPageText;

    /// <summary>
    /// Not null-checked, unlike the inspector fields, so it must be assigned before NormalInit
    /// runs.
    /// </summary>
    public Button btnCancel;
    //UI

    /// <summary>
    /// UI初始化
    /// </summary>
    public void InitUI()
    {
        //返回按钮
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(delegate ()
            {
                this.OnClickBtnBack(mBtnBack);
            });
        }
        //搜索条件选择
        for (int tIndex = 0; tIndex < mSwitch.Count; tIndex++)
        {
            // Copied into a local so each closure captures its own toggle; capturing tIndex would
            // make every closure see the final loop value.
            var toggle = mSwitch[tIndex];
            if (mSwitch != null)
            {
                mSwitch[tIndex].onValueChanged.AddListener(delegate (bool b)
                {
                    this.OnClickSwitch(toggle);
                });
            }
        }

        //店铺
        if (mToggleShop != null)
        {
            mToggleShop.onValueChanged.AddListener(delegate (bool b)
            {
                this.OnClickToggleShop(mToggleShop);
            });
        }
        //街道
        if (mToggleStreet != null)
        {
            mToggleStreet.onValueChanged.AddListener(delegate (bool b)
            {
                this.OnClickToggleStreet(mToggleStreet);
            });
        }
        //店主
        if (mToggleMaster != null)
        {
            mToggleMaster.onValueChanged.AddListener(delegate (bool b)
            {
                this.OnClickToggleMaster(mToggleMaster);
            });
        }

        //找他
        if (mBtnHeadFor != null)
        {
            mBtnHeadFor.onClick.AddListener(delegate ()
            {
                this.OnClickBtnHeadFor(mBtnHeadFor);
            });
        }
        //到达
        if (mBtnStoreFor != null)
        {
            mBtnStoreFor.onClick.AddListener(delegate ()
            {
                this.OnClickBtnStoreFor(mBtnStoreFor);
            });
        }

        if (mRow != null)
        {
            mRow.onClick.AddListener(delegate ()
            {
            });
        }
        //搜索
        if (mBtnSearch != null)
        {
            mBtnSearch.onClick.AddListener(delegate ()
            {
                this.OnClickBtnSearch(mBtnSearch);
            });
        }
        //上一页
        if (mBtnUp != null)
        {
            mBtnUp.onClick.AddListener(delegate ()
            {
                this.OnClickBtnUp(mBtnUp);
            });
        }

        //下一页
        if (mBtnDown != null)
        {
            mBtnDown.onClick.AddListener(delegate ()
            {
                this.OnClickBtnDown(mBtnDown);
            });
        }
    }

    #endregion

    #region Ctor

    public UIMapSearch()
    {
    }

    #endregion

    public override void NormalInit()
    {
        InitUI();


        mInputField.onValueChanged.AddListener(OnText);

        btnCancel.onClick.AddListener(delegate ()
        {
            UIClose();
        });

        // Template row kept hidden; the real rows are mContent's children.
        mRow.gameObject.SetActive(false);
        isBackAutoRefresh = false;
    }

    public override void NormalRefresh()
    {
        // Registered on each refresh and unregistered in NormalClose, so download events are
        // handled only while the panel is open.
        TorroNia.EventMa.Register<MapFileMa.ModelHTTPPack>(DownCompleteModelArgs.EventId, OnDownModel);


        isCenterStore = false;

        mRow.gameObject.SetActive(false);

        MapInteraction.I.Freeze(true);
        oldStr = string.Empty;
        mInputField.text = string.Empty;
        shopList = new List<MapShopJson>();
        // Refreshing with a count of 0 clears rows left over from the previous visit.
        TorroNia.UGUITool.RefreshChild(shopList.Count, mContent.transform, OnRefreshSearch);

        shop = null;

        // Cleared here so a search still in flight when the panel closed doesn't block new
        // searches.
        isSearch = false;
        // Selects the Shop toggle; if it was off, this raises its listener and resets searchType
        // to Shop.
        mToggleShop.isOn = true;
    }

    public override void NormalClose()
    {
        isCenterStore = false;
        TorroNia.EventMa.Unregister<MapFileMa.ModelHTTPPack>(DownCompleteModelArgs.EventId, OnDownModel);

        MapInteraction.I.DelyReleaseFreeze();
    }

    public override void NormalUpdate()
    {
    }

    private void OnText(string text)
    {
    }

    private IEnumerator TestExpetion(string text)
    {
        Text ui = null;
        ui.text = text;
        yield return new WaitForEndOfFrame();
    }

    private bool isSearch = false;

    private void Search(string text)
    {
        // Blocks a second search until OnSearchComplete or one of the early returns below resets
        // the flag.
        if (isSearch) return;
        isSearch = true;
        
        TorroNia.UIMa.ShowUI<UIWaitCircle>();
        // Null keeps the previous query; any other value, including an empty one, replaces it and
        // is then checked below.
        if (text != null)
        {
            if (oldStr != text)
            {
                oldStr = text;
            }
        }
        // Each early return clears isSearch and hides the wait circle so the panel stays usable.
        if (string.IsNullOrEmpty(oldStr) || oldStr.Length <= 0)
        {
            TorroNia.UIPopTool.ShowPop("请输入搜索内容");
            isSearch = false;
            UIMa.DisplayUI(EUI.UIWaitCircle, false);
            return;
        }

        // No shop data is loaded for the area, so no coroutine is started.
        if (Singleton<MapMa>.I.ShopCount() <= 0)
        {
            TorroNia.UIPopTool.ShowPop("当前地区,没有门牌数据");
            isSearch = false;
            UIMa.DisplayUI(EUI.UIWaitCircle, false);
            return;
        }
        // Picks the MapMa coroutine by type; All and any other value fall through to ShopSearch.
        if (searchType == SearchType.Shop)
        {
            StartCoroutine(Singleton<MapMa>.I.ShopSearch(oldStr, OnSearchComplete));
        }
        else if (searchType == SearchType.Street)
        {
            StartCoroutine(Singleton<MapMa>.I.ShopStreet(oldStr, OnSearchComplete));
        }
        else if (searchType == SearchType.ObjectGrid)
        {
            StartCoroutine(Singleton<MapMa>.I.ShopShopowner(oldStr, OnSearchComplete));
        }
        else
        {
            StartCoroutine(Singleton<MapMa>.I.ShopSearch(oldStr, OnSearchComplete));
        }

    }

    /// <summary>
    /// Rows per page; used for both the page count and the index offset.
    /// </summary>
    private int pageCount = 20;
    private void OnSearchComplete(List<MapShopJson> x)
    {
        // Moves the list content back to its start position for the new results.
        mContent.transform.localPosition = Vector3.zero;

        UIMa.DisplayUI(EUI.UIWaitCircle, false);

        isSearch = false;

        shopList = x;
        // Rounds up: 45 results give 45/20 = 2 and a remainder of 5, so 3 pages; 40 gives exactly
        // 2; 0 gives 0.
        maxPage = shopList.Count / pageCount;

        if (shopList.Count % pageCount > 0)
        {
            maxPage++;
        }

        // Each new result set opens on its first page.
        mPageIndex = 0;
        RefreshPage();
    }

    private void RefreshPage()
    {
        // Always lays out pageCount rows. OnRefreshSearch offsets each index by the page and hides
        // rows past the end.
        TorroNia.UGUITool.RefreshChild(pageCount, mContent.transform, OnRefreshSearch);
    }

    private int mPageIndex = 0;
    private int maxPage = 0;

    private void OnRefreshSearch(GameObject go, int index)
    {
        // Turns the row slot into a list index: on the second page (mPageIndex 1), slot 3 shows
        // shopList[23].
        index += mPageIndex * pageCount;
        UICSearchShopRow row = go.GetComponent<UICSearchShopRow>();

        // Rewritten by every row with the same value; a single empty result shows 1/0.
        mPageText.text = (mPageIndex + 1).ToString() + "/" + maxPage.ToString();
        // On the last page of 45 results, slots 5 to 19 map to indices 45 to 59 and are hidden.
        if (index >= shopList.Count)
        {
            if (row.gameObject.activeInHierarchy)
            {
                row.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!row.gameObject.activeInHierarchy)
            {
                row.gameObject.SetActive(true);
            }
            MapShopJson shop = shopList[index];
            // Each row keeps the entry it shows in its own shop field.
            row.shop = shop;
            // The border is hidden on each fill so a highlight doesn't stay on a row that now
            // shows a different shop.
            if (row.border.gameObject.activeInHierarchy)
            {
                row.border.gameObject.SetActive(false);
            }
            // The label depends on the current searchType, so changing the toggle and then paging
            // relabels rows before any new search.
            if (searchType == SearchType.Shop)
            {
                row.text.text = shop.store_name;
            }
            else if (searchType == SearchType.Street)
            {
                row.text.text = shop.address;
            }
            else if (searchType == SearchType.ObjectGrid)
            {
                row.text.text = shop.shopowner + "(" + shop.store_name + ")";
            }
            else
            {
                row.text.text = shop.shopowner + "(" + shop.store_name + ")";
            }
        }
    }

    /// <summary>
    /// Hides every child of mContent directly, without going through RefreshChild.
    /// </summary>
    public void HideSearchContent()
    {
        for (int tIndex = 0; tIndex < mContent.transform.childCount; tIndex++)
        {
            mContent.transform.GetChild(tIndex).gameObject.SetActive(false);
        }
    }

    public void CenterBuild(MapFileMa.ModelHTTPPack pack)
    {
        
        // The pack goes to MapInteraction first, then MapBuild loads with the wait circle shown.
        MapInteraction.I.CenterBuildReleaseOp(pack);
        TorroNia.Singleton<TorroNia.SceneMa>.I.LoadScene("MapBuild");
        UIMa.ShowUI(EUI.UIWaitCircle);
    }

    private void OnDownModel(MapFileMa.ModelHTTPPack pack)
    {
        if (isCenterStore)
        {
            // Closing first runs NormalClose, which unregisters this handler and resets
            // isCenterStore before the scene change.
            UIClose();

            CenterBuild(pack);
        }
    }
}

/// <summary>
/// Holds a tier index as its comment describes, plus last code, method and name strings that start
/// empty.
/// </summary>
public class SearchInfo
{
    public int tier;            //当前层级，如：省==0 市==1 区==2
    public string lastCode = string.Empty;
    public string lastMethod = string.Empty;
    public string lastName = string.Empty;
}
