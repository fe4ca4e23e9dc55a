/*
 * Lets the user drill down from province to city to county and then centers the map on the chosen
 * region. Each CenterCity call pushes a SearchInfo holding the parent code, name and tier, then
 * requests the next level through MapMa.PostSearch. Replies arrive as the SearchFrontierArgs
 * event, which rebuilds the rows from MapMa.searchCity. Past the county level, CenterCity requests
 * that region's shops instead. The back button pops the stack and repeats the earlier search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Data;
using TorroNia.AutoQuote;
using System;
using Ma;
using TorroNia;

public class UIMapFrontier : BaseILUI 
{
    [SerializeField] public Button mBack;
    [SerializeField] public GameObject mContent;
    [SerializeField] public Button mBtnClose;
    [SerializeField] public Button mBtnBackLevel;
    void OnClickBack(Button go) //点击
    {
        UIClose();
    }

    void OnClickBtnClose(Button go) //点击
    {
        UIClose();
    }

    void OnClickBtnBackLevel(Button go) //点击
    {
        // The back button is visible only while the stack is non-empty, which keeps Pop from
        // throwing on an empty stack.
        SearchInfo info = searchs.Pop();
        tier = info.tier;
        // The region listed again becomes the parent that the next pick pushes, and its name is cut.
        city = new SearchCity() { code = info.lastCode };
        cityName = info.lastName;
        Debug.Log("返回城市编码: " + info.lastMethod + "   " + info.lastCode);
        Singleton<MapMa>.I.PostSearch(info.lastMethod, info.lastCode);
    }
    //以下注册关联按钮
    public void InitUI()
    {
        if (mBack != null )
        {
            mBack.onClick.AddListener(delegate { OnClickBack(mBack); });
        }
        if (mBtnClose != null )
        {
            mBtnClose.onClick.AddListener(delegate { OnClickBtnClose(mBtnClose); });
        }
        if (mBtnBackLevel != null )
        {
            mBtnBackLevel.onClick.AddListener(delegate { OnClickBtnBackLevel(mBtnBackLevel); });
        }
    }

    //以上注册UI关联按钮
    public int tier;
    public SearchCity parentCity = new SearchCity();
    public SearchCity city = new SearchCity();
    /// <summary>
    /// 目前城市名
    /// </summary>
    public string cityName = string.Empty;
    public Stack<SearchInfo> searchs = new Stack<SearchInfo>();

    /// <summary>
    /// Row selection flow: picking a province at tier 0 sets parentCity to the empty city and city
    /// to the province. CenterCity then pushes province/empty code/tier 0 and requests "city" for
    /// that province's code.
    /// </summary>
    public void SetCity(SearchCity data)
    {
        // parentCity keeps the parent region, which is the code that CenterCity pushes for going
        // back.
        parentCity = city;
        city = data;
    }

    public override void NormalInit()
    {
        InitUI();
        TorroNia.EventMa.Register(SearchFrontierArgs.EventId, OnRefreshCity);
        isBackAutoRefresh = false;
    }

    public override void NormalRefresh()
    {
        // The stack is cleared before the back button's visibility is read, so a fresh open always
        // hides it.
        searchs.Clear();
        mBtnBackLevel.gameObject.SetActive(searchs.Count > 0);

        MapInteraction.I.Freeze(true);

        cityName = string.Empty;
        Singleton<MapMa>.I.searchCity = null;
        Singleton<MapMa>.I.centerData.centerCity = string.Empty;
        city = new SearchCity();
        tier = 0;
        SearchInfo info = new SearchInfo()
        {
            lastMethod = GetCityLevel(tier),
            lastCode = city.code,
            tier = tier
        };
        Singleton<MapMa>.I.PostSearch(info.lastMethod, info.lastCode);
    }

    public override void NormalClose()
    {
        MapInteraction.I.DelyReleaseFreeze();
    }

    public override void NormalUpdate()
    {
    }

    public void CenterCity()
    {
        string cityLevel = GetCityLevel(tier + 1);
        MapMa mapMa = Singleton<MapMa>.I;
        // An empty level means the county tier has already been listed. The chosen region is then
        // stored as the center, with the accumulated name, and its shops are requested by id.
        if (string.IsNullOrEmpty(cityLevel))
        {
            UIMa.ShowUI<UIWaitCircle>();
            mapMa.centerData.centerFront = city;
            mapMa.centerData.isCenterCity = true;
            Debug.Log("请求当前区域: " + city.id + "  " + city.code + " " + city.name);
            mapMa.centerData.centerCity = cityName;

            mapMa.PostShop(city.id.ToString(), WuConstant.NotLocation);
            return;
        }
        SearchInfo info = new SearchInfo()
        {
            lastMethod = GetCityLevel(tier),
            lastCode = parentCity.code,
            lastName = cityName,
            tier = tier
        };
        tier++;
        searchs.Push(info);
        Debug.Log("城市编码: " + cityLevel + "   " + city.code);
        // Names are concatenated level by level, for example "Province" then "ProvinceCity"; back
        // restores the name saved at push time.
        cityName += city.name;
        mapMa.PostSearch(cityLevel, city.code);
    }

    private void OnRefreshCity()
    {
        mBtnBackLevel.gameObject.SetActive(searchs.Count > 0);
        // Moves the list back to the top before the new rows are drawn.
        mContent.transform.localPosition = new Vector3(0, 0, 0);
        SearchCityPackJson list = Singleton<MapMa>.I.searchCity;
        if (list != null)
        {
            UGUITool.RefreshChild(list.result.Count, mContent.transform, OnRefreshCityColl, null);
        }
    }

    private void OnRefreshCityColl(GameObject go, int index)
    {
        SearchCityPackJson list = Singleton<MapMa>.I.searchCity;
        // The row is named before the range check, so hidden rows are renamed too.
        go.name = index.ToString();
        Text t_name = go.GetComponentInChildren<Text>();
        var uicRow = go.GetComponent<UICMapFrontierCityRow>();
        if (index >= list.result.Count)
        {
            go.SetActive(false);
            return;
        }
        go.SetActive(true);
        uicRow.city = list.result[index];
        t_name.text = list.result[index].name;
    }

    /// <summary>
    /// Maps tier 0, 1 and 2 to the province, city and county request names. Any other tier returns
    /// an empty string, which CenterCity treats as the bottom level.
    /// </summary>
    public string GetCityLevel(int tier)
    {
        string level = string.Empty;
        switch (tier)
        {
            case 0: //获取省
                level = "province";
                break;
            case 1:
                level = "city";
                break;
            case 2:
                level = "county";
                break;
        }
        return level;
    }
}
