/*
 * Keeps the map state for one county and fills it from HTTP requests whose callbacks deserialize
 * the replies into public fields and raise EventMa events for listeners. PostShop loads the
 * county's shop list, but skips the request when the same county is already loaded. OnCityAllShop
 * replaces mapCounty and defers IEDelayAnalysis, which registers one MapModel per shop with
 * MapFileMa before notifying CountyMapArgs. The search coroutines scan mapCounty.result in batches
 * across frames and hand the matches to a callback.
 */
using BestHTTP;
using BestHTTP.JSON.LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using TencentMap.CoordinateSystem;
using TorroNia;
using UnityEngine;
using _HTTP = Ma.HTTPMa;
using _Send = Ma.SendOptional;

/// <summary>
/// 地图相关
/// </summary>
public class MapMa : Ma.BaseLogicMa<MapMa>
{
    /// <summary>
    /// Holds the last county requested by PostShop and is compared on the next call to decide
    /// whether the loaded list can be reused.
    /// </summary>
    public string countyId;

    public string url = "http://shopmap.example/api/";

    /// <summary>
    /// 地图初始化相关信息
    /// </summary>
    public InitMapJson map = new InitMapJson();

    /// <summary>
    /// 获取当前城市所有门面
    /// </summary>
    public MapShops mapCounty = new MapShops();

    /// <summary>
    /// 搜索页面剩余文字集合
    /// </summary>
    public SearchCityPackJson searchCity = new SearchCityPackJson();

    /// <summary>
    /// 中心城市构建数据
    /// </summary>
    public CenterBuildData centerData = new CenterBuildData();

    /// <summary>
    /// 我的地图文件
    /// </summary>
    public MyStoreJson myStore = new MyStoreJson();

    private MapMa() { }

    public EMapState state = EMapState.Default;

    /// <summary>
    /// Returns an empty string rather than a zero count when no shop list has been loaded.
    /// </summary>
    public string GetShopCountStr() {
        if (mapCounty == null) return string.Empty;
        if (mapCounty.result == null) return string.Empty;
        return "(城市门牌" + mapCounty.result.Count + "个)";
    }

    /// <summary>
    /// 清理掉地图标志
    /// </summary>
    public void ClearMapShow() {
        // Clears the isMapShow flag on every loaded shop so the next display pass starts with no
        // shop marked as shown.
        if (mapCounty != null)
            for (int i = 0; i < mapCounty.result.Count; i++) {
                mapCounty.result[i].isMapShow = false;
            }
    }

    /// <summary>
    ///  测试地图所有门店
    /// </summary>
    public void TestCreateMapAllShop() {
        // Starts one MapFileMa model download per shop in the loaded list.
        for (int i = 0; i < mapCounty.result.Count; i++) {
            MapShopJson shop = mapCounty.result[i];
            Singleton<MapFileMa>.I.DownloadModel(shop);
        }
    }


    /// <summary>
    /// 根据搜索条件搜索出门面
    /// </summary>
    private IEnumerator SearchCondition(Func<MapShopJson, bool> onAdd, Action<List<MapShopJson>> onAction) {
        List<MapShopJson> shops = new List<MapShopJson>();
        // A missing list still invokes the callback, with an empty list, so callers always get an
        // answer.
        if (mapCounty == null || mapCounty.result == null) { onAction(shops); yield break; };
        // The counter is incremented before each shop and waits a frame when it reaches 100; for
        // 250 shops this waits twice, before the shops at indexes 99 and 199.
        int count = 100; int counter = 0;
        for (int i = 0; i < mapCounty.result.Count;) {
            if (++counter >= count) { counter = 0; yield return new WaitForEndOfFrame(); }
            // The bound is checked again because mapCounty can be replaced by a new response while
            // the coroutine waits.
            if (i < mapCounty.result.Count) {
                MapShopJson tmp = mapCounty.result[i];
                if (onAdd(tmp)) shops.Add(mapCounty.result[i]);
            }
            i++;
        }
        // Matches arrive in the same order as in mapCounty.result.
        onAction(shops);
        yield return new WaitForEndOfFrame();
    }

    public void TestD() {

    }

    public void PostShop(string county_id, string type) {
        Debug.Log("请求城市ID: " + county_id + "  定位类型: " + type);
        // For the same county with a non-empty list, the old logos are released and CountyMapArgs
        // is raised again without a new request.
        if (countyId == county_id) {
            if (mapCounty != null && mapCounty.result.Count > 0) {
                if (MapRectInteraction.I != null)MapRectInteraction.I.ReleaseAllShopLogo(); 
                EventMa.Notify(CountyMapArgs.EventId);
                return;
            }
        }
        // The new county is recorded before the request is sent, so a repeat call for it can reuse
        // the list once it has loaded.
        countyId = county_id;
        dic.Clear();
        dic.Add("county_id", county_id);
        dic.Add("type", type);
        _HTTP.I.SendHTTP(url + "shop", dic, OnCityAllShop, HTTPMethods.Get, true, new _Send() { isNotJsonMap = true });
    }

    public IEnumerator ShopSearch(string name, Action<List<MapShopJson>> onAction) {
        // String.Contains is an ordinal, case-sensitive substring match; the two methods below
        // differ only in the field they test.
        yield return SearchCondition(x => x.store_name.Contains(name), onAction);
    }

    public IEnumerator ShopStreet(string name, Action<List<MapShopJson>> onAction) {
        yield return SearchCondition(x => x.address.Contains(name), onAction);
    }

    public IEnumerator ShopShopowner(string name, Action<List<MapShopJson>> onAction) {
        yield return SearchCondition(x => x.shopowner.Contains(name), onAction);
    }

    /// <summary>
    /// 获取初始化地图
    /// </summary>
    public void PostInitMap(string username, string password, string name) {
        dic.Clear();
        // Sends no query parameters; the reply is handled by OnInitMap.
        _HTTP.I.SendHTTP(url + "initmap", dic, OnInitMap, HTTPMethods.Get, true, new _Send() { isNotJsonMap = true });
    }

    public void PostSearch(string method_name, string code) {
        dic.Clear();
        dic.Add("method_name", method_name);
        dic.Add("code", code);
        // The reply replaces searchCity in OnSearch.
        _HTTP.I.SendHTTP(url + "search", dic, OnSearch, HTTPMethods.Get, true, null);
    }

    public void PostGetSearch(string content, string county_id, string type) {
        dic.Clear();
        dic.Add("content", content);
        dic.Add("county_id", county_id);
        dic.Add("type", type);
        _HTTP.I.SendHTTP(url + "getsearch", dic, OnGetSearch, HTTPMethods.Get, true, null);
    }

    public void PostGetmch(string mch_id) {
        dic.Clear();
        dic.Add("mch_id", mch_id);
        // The reply goes to the same handler as getsearch.
        _HTTP.I.SendHTTP(url + "getmch", dic, OnGetSearch, HTTPMethods.Get, true, null);
    }

    public void PostUserLocation(string longitude, string latitude, string address) {
        dic.Clear();
        dic.Add("longitude", longitude);
        dic.Add("latitude", latitude);
        dic.Add("address", address);
        // Unlike the other requests, this path has no url prefix and is sent as POST.
        _HTTP.I.SendHTTP("api/userLocation", dic, OnGetSearch, HTTPMethods.Post, false, null);

    }

    /// <summary>
    /// This overload uses OnShopLocationModify, which forwards the reply through the
    /// ModifyLogoPosArgs event.
    /// </summary>
    public void PostModifyLocation(int id, string lnglat) => PostModifyLocation(id, lnglat, OnShopLocationModify);

    public void PostModifyLocation(int id, string lnglat, Action<JsonData> onComplete) {
        dic.Clear();
        // The id is converted to text because every dic value here is a string.
        dic.Add("id", id.ToString());
        dic.Add("lnglat", lnglat);
        _HTTP.I.SendHTTP(url + "gps", dic, onComplete, HTTPMethods.Get, true, null);
    }

    public void PostUserMapList(string phone) {
        dic.Clear();
        dic.Add("shop_phone", phone);
        _HTTP.I.SendHTTP(url + "userMapList", dic, OnUserMapList, HTTPMethods.Get, true, null);
    }

    private void OnShopLocationModify(JsonData obj) {
        EventMa.Notify(ModifyLogoPosArgs.EventId, obj);
    }

    private void OnCityAllShop(JsonData obj) {
        // Parses the raw reply text held by _HTTP rather than the JsonData argument.
        mapCounty = JsonUtility.FromJson<MapShops>(_HTTP.I.returnJson);
        if (MapRectInteraction.I != null)MapRectInteraction.I.ReleaseAllShopLogo();        
        // The new list is analysed later through CoroutineTool, after the old logos have been
        // released.
        CoroutineTool.I.AddWait(IEDelayAnalysis, 1);
    }

    private IEnumerator IEDelayAnalysis() {
        Debug.Log("收到 请求建筑物个数: " + mapCounty.result.Count);
        // Yields a frame once every 300 shops to spread the model setup over several frames.
        int count = 300; int counter = 0;
        for (int i = 0; i < mapCounty.result.Count; i++) {
            if (++counter >= count) {
                counter = 0;
                yield return new WaitForEndOfFrame();
            }
            MapModelInfo obj = mapCounty.result[i].mapModelInfo;
            MapModel model = new MapModel();
            // SetABFile runs before ab_file is copied, and only ab_file is set on the new
            // MapModel.
            obj.SetABFile();
            model.ab_file = obj.ab_file;

            Singleton<MapFileMa>.I.SetModel(model);
        }

        // Waits a tenth of a second after the last model before telling listeners that the county
        // map is ready.
        yield return new WaitForSeconds(.1f);

        EventMa.Notify(CountyMapArgs.EventId);
    }

    void OnInitMap(JsonData obj) {
        map = JsonUtility.FromJson<InitMapPackJson>(_HTTP.I.returnJson).result;
        // If any of the four fields is empty, all of them are replaced with the device location
        // and a placeholder nickname.
        if (string.IsNullOrEmpty(map.lat) || string.IsNullOrEmpty(map.log) || string.IsNullOrEmpty(map.nickname) || string.IsNullOrEmpty(map.address)) {
            LocationSDK.LocationJson json = LocationSDK.I.json;
            map.address = json.address;
            map.lat = json.latitude.ToString() ?? "";
            map.log = json.longitude.ToString() ?? "";
            // county_id is changed only when cityCode is present; Convert.ToInt32 throws a
            // FormatException if it is not numeric.
            if (!string.IsNullOrEmpty(json.cityCode)) {
                map.county_id = Convert.ToInt32(json.cityCode);
            }
            map.nickname = "随机系统名字!";
        }

        // InitMapArgs is raised through a delayed CoroutineTool wait rather than immediately.
        CoroutineTool.I.AddWait(() => { //等待服务器完成数据交换
            EventMa.Notify(InitMapArgs.EventId);
        }, 1);
    }

    void OnSearch(JsonData obj) {
        // Deserializes from the JsonData argument, not from returnJson.
        searchCity = JsonUtility.FromJson<SearchCityPackJson>(obj.ToJson());
        EventMa.Notify(SearchFrontierArgs.EventId);
    }

    void OnGetSearch(JsonData obj) {
        DiscountRollJson pack = JsonUtility.FromJson<DiscountRollJson>(obj["result"].ToJson());
    }

    void OnUserMapList(JsonData obj) {
        myStore = JsonUtility.FromJson<MyStoreJson>(obj.ToJson());
        EventMa.Notify(UserMapListArgs.EventId);
    }

    /// <summary>
    /// 获取当前城市门面个数
    /// </summary>
    public int ShopCount() {
        // Returns 0 when no shop list has been loaded.
        if (mapCounty == null) return 0;
        if (mapCounty.result == null) return 0;
        return mapCounty.result.Count;
    }
}

/// <summary>
/// 中心城市构建数据
/// </summary>
public class CenterBuildData
{
    /// <summary>
    /// 是否为中心城市
    /// </summary>
    public bool isCenterCity;

    /// <summary>
    /// 是否已经构建完成了
    /// </summary>
    public bool isBuildMapBack;

    /// <summary>
    /// 构建完成的地图等级
    /// </summary>
    public double backMapLevel;

    /// <summary>
    /// 构建完成的中心城市
    /// </summary>
    public string centerCity = string.Empty;

    /// <summary>
    /// 构建地图的坐标
    /// </summary>
    public Coordinate buildMapCoord;

    /// <summary>
    /// 中心点城市坐标
    /// </summary>
    public MapFileMa.ModelHTTPPack pack;

    /// <summary>
    /// 发送信息的中心点字符
    /// </summary>
    public SearchCity centerFront;

    /// <summary>
    /// 地图级别
    /// </summary>
    public EMapLevel mapLevel;
}
