/*
 * Runs the map screen: it wires its buttons and zoom slider, shows the player's head image, name,
 * coin, level and the current address, and pools the UICAreaPoint markers drawn over the map.
 * NormalInit wires the controls once and publishes the instance through the static I.
 * NormalRefresh subscribes to the map events, which NormalClose removes. NormalRefresh also stores
 * MapInteraction.I in mapInter, so the search, border, location and zoom handlers depend on a
 * refresh having run first. Markers come from GetPoint and go back through RecyclePoint or
 * RecycleAllPoint, and Update moves every in-use marker each frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Data;
using TorroNia.AutoQuote;
using System.Collections.Generic;
using System;
using TorroNia;
using Ma;

[AAutoQuote]
public class UIMap : BaseILUI 
{
    [SerializeField] public GameObject mMapContent;
    [SerializeField] public RawImage mHead;
    [SerializeField] public Text mRoleName;
    [SerializeField] public Text mCoin;
    [SerializeField] public Text mLv;
    [SerializeField] public Text mAddress;
    [SerializeField] public Button mBtnBack;
    [SerializeField] public Button mBtnSearch;
    [SerializeField] public Button mBtnCrossBorder;
    [SerializeField] public Button mBtnLocation;
    [SerializeField] public Slider mZoomSlider;
    [SerializeField] public Button mBtnMapIconSet;
    [SerializeField] public Button mBtnMyStore;
    [SerializeField] public Button mBtnMap3D;
    /// <summary>
    /// Leaves the map. It releases the area and shop logos and replaces centerData with a fresh
    /// CenterBuildData, so the next map visit starts with no previous center. It then reopens the
    /// main screens, closes itself, loads the "Game" scene and forces a garbage collection.
    /// </summary>
    void OnClickBtnBack(Button go) //点击
    {
        //释放点击事件
        SingletonMono<MapRectInteraction>.I.ReleaseAllAreaLogo();
        SingletonMono<MapRectInteraction>.I.ReleaseAllShopLogo();
        Singleton<MapMa>.I.centerData = new CenterBuildData();
        UIMa.ShowUI(EUI.UIMain, null);
        UIMa.ShowUI(EUI.UIMainBottom, null);
        UIClose();
        Singleton<SceneMa>.I.LoadScene("Game");
        System.GC.Collect();
    }
    void OnClickBtnSearch(Button go) //点击
    {
        // Passes false to the map's RecoverMouseClick before the overlay opens; this reads
        // mapInter, which only NormalRefresh assigns.
        mapInter.RecoverMouseClick(false);
        UIMa.ShowUI(EUI.UIMapSearch); //使用ShowUI打开一个UI,提供UI类型,第二个参数为想要发送的消息.
    }

    void OnClickBtnCrossBorder(Button go) //点击
    {
        mapInter.RecoverMouseClick(false);
        UIMa.ShowUI(EUI.UIMapFrontier);
    }

    void OnClickBtnLocation(Button go) //点击
    {
        // Subscribes before requesting, so the reply cannot be missed. OnLocationJson unsubscribes
        // itself, which makes each tap a one-shot request, and NormalClose also removes the
        // handler if the screen closes before a reply.
        SingletonMono<LocationSDK>.I.onSingleLocation += OnLocationJson;
        SingletonMono<LocationSDK>.I.SingleLocation();
    }

    /// <summary>
    /// The float value is truncated, so a drag to 3.7 sets level 3.
    /// </summary>
    void OnClickZoomSlider(Slider go) 
    {
        //进行缩放
        SetLevel((int)go.value);
    }

    void OnClickBtnMapIconSet(Button go) //点击
    {
        UIMa.ShowUI<UIModifyBuildInfo>(EUI.UIModifyBuildInfo);
    }

    void OnClickBtnMyStore(Button go) //点击
    {
        UIMa.ShowUI(EUI.UIMapMyStore);
    }

    void OnClickBtnMap3D(Button go) //点击
    {
        // Passes null to CenterBuildReleaseOp and hides UIMapBuild, then shows the wait circle
        // while the "3DMapPerson" scene loads.
        MapInteraction.I.CenterBuildReleaseOp(null);
        UIMa.DisplayUI(EUI.UIMapBuild, false);
        UIMa.ShowUI(EUI.UIWaitCircle, null);
        TorroNia.Singleton<TorroNia.SceneMa>.I.LoadScene("3DMapPerson");
    }
    
    //以下注册关联按钮
    public void InitUI()
    {
        // Each listener is added only when its field is assigned in the Inspector. AddListener
        // stacks duplicates, so this belongs in the one-time NormalInit.
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(delegate { OnClickBtnBack(mBtnBack); });
        }

        if (mBtnSearch != null)
        {
            mBtnSearch.onClick.AddListener(delegate { OnClickBtnSearch(mBtnSearch); });
        }

        if (mBtnCrossBorder != null)
        {
            mBtnCrossBorder.onClick.AddListener(delegate { OnClickBtnCrossBorder(mBtnCrossBorder); });
        }

        if (mBtnLocation != null)
        {
            mBtnLocation.onClick.AddListener(delegate { OnClickBtnLocation(mBtnLocation); });
        }

        if (mZoomSlider != null)
        {
            // The slider's float argument is ignored and the handler reads the slider's value
            // again.
            mZoomSlider.onValueChanged.AddListener(delegate(float a) { OnClickZoomSlider(mZoomSlider); });
        }

        if (mBtnMapIconSet != null)
        {
            mBtnMapIconSet.onClick.AddListener(delegate { OnClickBtnMapIconSet(mBtnMapIconSet); });
        }

        if (mBtnMyStore != null)
        {
            mBtnMyStore.onClick.AddListener(delegate { OnClickBtnMyStore(mBtnMyStore); });
        }

        if (mBtnMap3D != null)
        {
            mBtnMap3D.onClick.AddListener(delegate { OnClickBtnMap3D(mBtnMap3D); });
        }

    }

    //以上注册UI关联按钮

    #region 地图对象池

    public static Queue<UICAreaPoint> recyclePoints = new Queue<UICAreaPoint>();
    /// <summary>
    /// Static pool shared across every UIMap: usePoints holds markers on screen and recyclePoints
    /// holds idle ones for reuse.
    /// </summary>
    public static List<UICAreaPoint> usePoints = new List<UICAreaPoint>();

    public Transform MapContext
    {
        get { return mMapContent.transform; }
    }

    public Transform recyclePoint;

    public override void NormalInit()
    {
        InitUI();
        isBackAutoRefresh = false;
        I = this;
    }

    /// <summary>
    /// Events registered here are unregistered in NormalClose, so they are active only while the
    /// screen is open.
    /// </summary>
    public override void NormalRefresh()
    {
        EventMa.Register(InitMapArgs.EventId, RefreshUI);
        EventMa.Register(CountyMapArgs.EventId, OnAllCityUI);
        EventMa.Register(ButtonTo3DWorldArgs.EventId, OnEnableBtn3D);
        mapInter = MapInteraction.I;
        // The minimum and maximum are set before the value, so the value is clamped to the map's
        // range and not the slider's previous one.
        mZoomSlider.minValue = mapInter.zoomMinLevel;
        mZoomSlider.maxValue = mapInter.zoomMaxLevel;
        mZoomSlider.value = mapInter.zoomLevel;
        // SetValueWithoutNotify keeps map-driven zoom changes from firing onValueChanged, which
        // would otherwise call SetLevel back into the map.
        mapInter.onMapSetLevel += () => mZoomSlider.SetValueWithoutNotify(mapInter.zoomLevel);

        var mapMa = Singleton<MapMa>.I;
        // The address is only written once MapMa and its map data exist; otherwise the previous
        // text stays.
        if (mapMa != null && mapMa.map != null)
        {
            mAddress.text = mapMa.map.address + mapMa.GetShopCountStr();
        }

        mBtnMapIconSet.gameObject.SetActive(false);
    }

    public override void NormalClose()
    {
        EventMa.Unregister(InitMapArgs.EventId, RefreshUI);
        EventMa.Unregister(CountyMapArgs.EventId, OnAllCityUI);
        EventMa.Unregister(ButtonTo3DWorldArgs.EventId, OnEnableBtn3D);
        if (SingletonMono<LocationSDK>.I != null)
            SingletonMono<LocationSDK>.I.onSingleLocation -= OnLocationJson;
    }

    public void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Parks each in-use marker at recyclePoint, clears it and queues it for reuse. The list is
    /// then replaced rather than cleared during the loop.
    /// </summary>
    public void RecycleAllPoint()
    {
        UICAreaPoint point;
        for (int i = 0; i < usePoints.Count; i++)
        {
            point = usePoints[i];
            point.tran.position = recyclePoint.transform.position;
            point.Clear();
            recyclePoints.Enqueue(point);
        }
        usePoints = new List<UICAreaPoint>();
    }

    /// <summary>
    /// Recycles a single marker. Unlike RecycleAllPoint, it parks the marker at MapContext's
    /// position.
    /// </summary>
    public void RecyclePoint(UICAreaPoint uicPoint)
    {
        uicPoint.Clear();
        uicPoint.tran.position = MapContext.transform.position;
        recyclePoints.Enqueue(uicPoint);
        usePoints.Remove(uicPoint);
    }

    /// <summary>
    /// Prefers an idle pooled marker. Only when the queue is empty does it instantiate a new prefab
    /// under MapContext and activate it. Either way the marker is added to usePoints, so Update
    /// starts moving it.
    /// </summary>
    public UICAreaPoint GetPoint()
    {
        if (recyclePoints.Count > 0)
        {
            UICAreaPoint uic = recyclePoints.Dequeue();
            usePoints.Add(uic);
            return uic;
        }
        else
        {
            GameObject go = Instantiate(PoolMa.GetPrefab(WuConstant.UICAreaPoint));
            go.transform.SetParent(MapContext);
            UICAreaPoint uic = new UICAreaPoint();
            uic.Load(go);
            if (!go.activeInHierarchy) go.SetActive(true);
            go.name = WuConstant.UICAreaPoint;
            usePoints.Add(uic);
            return uic;
        }
    }

    #endregion

    /// <summary>
    /// Repositions every in-use marker each frame; markers outside usePoints stay where they were
    /// parked.
    /// </summary>
    public void Update()
    {
        for (int i = 0; i < usePoints.Count; i++)
        {
            usePoints[i].UpdatePos();
        }

    }

    void OnLocationJson(LocationSDK.LocationJson json)
    {
        SingletonMono<LocationSDK>.I.onSingleLocation -= OnLocationJson;
        mapInter.SingleLocation(json);
    }

    MapInteraction mapInter;
    /// <summary>
    /// Shows the chosen center city if there is one, otherwise the map address. Either way the
    /// shop-count text is appended.
    /// </summary>
    void OnAllCityUI()
    {
        var mapMa = Singleton<MapMa>.I;
        if (!string.IsNullOrEmpty(mapMa.centerData.centerCity))
        {
            mAddress.text = mapMa.centerData.centerCity + mapMa.GetShopCountStr();
        }
        else
        {
            mAddress.text = mapMa.map.address + mapMa.GetShopCountStr();
        }
    }

    void RefreshUI()
    {
        var mapMa = Singleton<MapMa>.I;
        // The head texture arrives asynchronously, so mHead is checked again when the download
        // finishes, in case the UI is gone by then.
        SingletonMono<HTTPMa>.I.DownloadTexture(mapMa.map.headImg, (x =>
        {
            if (mHead != null)
                mHead.texture = x;
        }));
        mRoleName.text = mapMa.map.nickname;
        mCoin.text = Singleton<PlayerMa>.I.user.gold;
        mLv.text = Singleton<PlayerMa>.I.user.levels;
    }

    /// <summary>
    /// The level is stored on mapInter first because phoneOperation.SetLevel takes no argument and
    /// applies whatever zoomLevel holds.
    /// </summary>
    public void SetLevel(int level)
    {
        mapInter.zoomLevel = level;
        mapInter.phoneOperation.SetLevel();
    }

    public void DisplayBtnMapIconSet(bool to)
    {
        mBtnMapIconSet.gameObject.SetActive(to);
    }

    /// <summary>
    /// Re-enables the 3D button when the ButtonTo3DWorldArgs event fires.
    /// </summary>
    void OnEnableBtn3D()
    {
        mBtnMap3D.enabled = true;
    }

    public static UIMap I;

}
