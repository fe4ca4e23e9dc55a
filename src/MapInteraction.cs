/*
 * Moves, centers and fills the map with shop logos, and the other interaction scripts call into
 * it. Awake finds the MapController and the camera, then starts DelayInit. DelayInit either
 * restores the zoom and coordinate saved by CenterBuildReleaseOp or posts a map-init request,
 * registers the event handlers, sets up gestures and shows the map UI. Update does nothing until
 * isUpdate is set, which happens through Freeze(false) and which OnInitMap calls. Drag handlers
 * add a target offset to cameraPositionTemp, and Update moves the map by the part of it not yet
 * applied, tracked in leijiPos. Downloaded shop models are queued through AverageInstance and
 * placed as scaled-in logos.
 */
using System;
using System.Collections;
using UnityEngine;
using TencentMap.API;
using TencentMap.CoordinateSystem;
using TorroNia;
using Data;
using Ma;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 主交互 交由其他物体来调用操作
/// </summary>
public class MapInteraction : SingletonMono<MapInteraction>
{
    [Header("键盘移动速度")]
    public float keyboardSpeed = 10;
    [Header("地图默认放大等级")]
    public int zoomLevel = 10;

    /// <summary>
    /// Replaced by the Inspector zoomLevel in DelayInit unless returning from a building view; it
    /// also scales keyboardSpeed by zoomDefaultLevel/10, so level 15 gives ×1.5.
    /// </summary>
    private int zoomDefaultLevel = 10; //地图默认缩放等级
    public int zoomMinLevel = 10;
    public int zoomMaxLevel = 17;
    [Header("旋转度数")]
    public int rotationY = 50;
    /// <summary>
    /// Each pinch update changes zoomValue by ScaleMultiplier×scaleSpeed (or its inverse when
    /// shrinking), and the camera moves the same distance along its forward axis.
    /// </summary>
    public float scaleSpeed = 0.01f;
    /// <summary>
    /// Crossing zoomMaxValue or zoomMinValue steps zoomLevel in the phone pinch handler;
    /// zoomMaxValue also divides zoomValue in GetZoomSpeedRatio.
    /// </summary>
    public float zoomMaxValue = 300;
    public float zoomMinValue = -100;
    public bool isRefreshTimeDir = true;
    [Header("移动速度")]
    public float moveCo = 10f;//鼠标移动摄像机的移动系数
    /// <summary>
    /// Value the lerp counter is reset to once the map has caught up; Vector3.Lerp clamps t to 1,
    /// so while the counter is at or above 1 the whole remaining offset is applied in a single
    /// frame.
    /// </summary>
    public float cameraMoveLerpTime = 8;

    /// <summary>
    /// While false, Update returns at once, skipping even the render counter.
    /// </summary>
    public bool isUpdate = false;
    public MapController map;
    public MapRectInteraction mapTreeInter;
    public MapInteractionPC pcOperation;
    public MapInteractionPhone phoneOperation;
    public MapInteractionSuperman supermanOperation;

    public Camera camera;
    [Header("摄像机当前放大值")]
    public float zoomValue;
    [Range(0, 10)]
    public int mapStyle;

    [Header("测试预制体")]
    public GameObject cubePre;
    [Header("测试相关")]
    public bool isTest = false;

    /// <summary>
    /// Bit mask for the "BuildLogo" layer, built in DelayInit and used by logo raycasts.
    /// </summary>
    [HideInInspector]
    public int buildLogoLayer;
    /// <summary>
    /// Built with 0.1 seconds and a DidRender callback; Update ticks it through IsReachSus even
    /// while input is frozen.
    /// </summary>
    FloatTimeCounter restrictRender;

    /// <summary>
    /// Set in Awake; the phone gesture handlers read isFreeze through it.
    /// </summary>
    public static MapInteraction I;

    /// <summary>
    /// Invoked by the phone SetLevel right after the map's zoom level changes.
    /// </summary>
    public Action onMapSetLevel;

    /// <summary>
    /// base.Awake runs first; isUpdate stays false until initialization finishes.
    /// </summary>
    protected void Awake()
    {
        base.Awake();
        I = this;
        map = FindObjectOfType<MapController>();
        camera = FindObjectOfType<IMapCamera>().GetComponent<Camera>();
        isUpdate = false;
        StartCoroutine(DelayInit());
    }

    /// <summary>
    /// Skips all input handling in Update and in the gesture handlers, but not the render counter.
    /// </summary>
    public bool isFreeze = false;

    Vector3 lastMoveDelta = Vector3.zero;
    float moveSlowMove = 0.0f;
    float moveSlowMoveTimer = 0.0f;
    bool isMoveSlow = false;
    bool isMouseExecuting = false;

    [HideInInspector]
    public Vector3 oldMousePos;
    [HideInInspector]
    public Vector3 cameraPositionTemp = Vector3.zero;
    [HideInInspector]
    public float cameraMoveLerpCounter = 0;
    [HideInInspector]
    public Vector3 leijiPos = Vector3.zero;
    [HideInInspector]
    public bool isFirstMousePos = false;
    [HideInInspector]
    public bool isStopMove = false;

    IEnumerator DelayInit()
    {
        MapRectInteraction.I.Init();
        // The rest of the setup runs after a 0.01-second wait.
        yield return new WaitForSeconds(0.01f);
        // When not returning from a building view, the Inspector zoomLevel becomes the default
        // level.
        if (Singleton<MapMa>.I.centerData.isBuildMapBack == false)
        {
            zoomDefaultLevel = zoomLevel;
        }
        buildLogoLayer = 1 << LayerMask.NameToLayer("BuildLogo");

        //表示一个时使用
        restrictRender = new FloatTimeCounter(0.1f, () =>
        {
            map.DidRender();
        }, false);

        restrictRender.Launch();
        //腾讯信誉
        EventMa.Register(InitMapArgs.EventId, OnInitMap);
        EventMa.Register(CountyMapArgs.EventId, OnCenterCity);
        //通知 绑定模型与店铺信息
        EventMa.Register<MapFileMa.ModelHTTPPack>(DownCompleteModelArgs.EventId, OnDownModel);
        cameraMoveLerpCounter = cameraMoveLerpTime;

        //初始化地图
        UserInfo user = Singleton<PlayerMa>.I.user;
        MapMa mapMa = Singleton<MapMa>.I;
        CenterBuildData centerData = Singleton<MapMa>.I.centerData;
        // Returning from a building view: the zoom and coordinate saved by CenterBuildReleaseOp
        // are restored. Shops are requested for the saved front building, which is then cleared so
        // it is used once, or else for the county.
        if (centerData.isBuildMapBack == true)
        {
            map.SetZoomLevel(centerData.backMapLevel);
            this.zoomLevel = (int)centerData.backMapLevel;
            SetCoordinate(centerData.buildMapCoord);
            if (centerData.centerFront != null)
            {
                mapMa.PostShop(centerData.centerFront.id.ToString(), WuConstant.NotLocation);
                centerData.centerFront = null;
            }
            else
            {
                mapMa.PostShop(mapMa.map.county_id.ToString(), WuConstant.NotLocation);
            }
        }
        else
        {
            // Fresh start: default zoom plus a map-init request; OnInitMap later places the map
            // and unfreezes input.
            map.SetZoomLevel(zoomDefaultLevel);


            // When the player id still equals the literal "userId", a PC login runs first and the
            // init request is sent from its callback.
            if (PlayerMa.I.userId == "userId")
            {
                Debug.Log("PlayerMa.I.userId == ");
                LoginMa.I.PCLogin("123", () =>
                {
                    Singleton<MapMa>.I.PostInitMap(user.id, "", user.nickname);
                });
            }
            else
            {
                Singleton<MapMa>.I.PostInitMap(user.id, "", user.nickname);
            }
        }
        map.OverlookDelta(rotationY);
        map.SetBuildingEnable(false);
        map.SetMapStyle(mapStyle);
        keyboardSpeed *= (zoomDefaultLevel / 10f);
        if (gestureGO != null)
        {
            gestureGO.gameObject.SetActive(true);
        }
        // Registers the pinch gesture; OnDisable removes it through ClearFingers.
        phoneOperation.InitFingers();

        RefreshMapRender();

        // gr is what RayUI raycasts with; it stays unset if ShowUI returns null.
        BaseUI uiMap = UIMa.ShowUI(EUI.UIMap);
        if (uiMap != null)
        {
            gr = uiMap.GetComponent<GraphicRaycaster>();
        }
    }

    public void RefreshMapRender()
    {
        //更新场景之后的显示效果
        map.DidRender();
    }

    /// <summary>
    /// Unregisters the three handlers registered in DelayInit and clears the shown map data.
    /// </summary>
    public void OnDestroy()
    {
        base.OnDestroy();
        //腾讯信誉 县城回调定位
        EventMa.Unregister(InitMapArgs.EventId, OnInitMap);
        EventMa.Unregister(CountyMapArgs.EventId, OnCenterCity);

        //通知 绑定模型与店铺信息
        EventMa.Unregister<MapFileMa.ModelHTTPPack>(DownCompleteModelArgs.EventId, OnDownModel);

        Singleton<MapMa>.I.ClearMapShow();
    }

    public void OnEnable()
    {
        UIMa.DisplayUI(EUI.UIMainBottom, false);
        UIMa.DisplayUI(EUI.UIMain, false);
    }

    public void OnDisable()
    {
        phoneOperation.ClearFingers();
    }

    public GraphicRaycaster gr;
    public GameObject rayUIGO;
    public GameObject gestureGO;

    /// <summary>
    /// Stores in rayUIGO the UI object under the pointer, found through gr.
    /// </summary>
    void RayUI()
    {
        rayUIGO = UGUIOverGUI.GetOverUI(gr);

        if (rayUIGO != null)
        {
            return;
        }
    }

    /// <summary>
    /// Order per frame: render counter, freeze check, UI raycast, logo click, superman long press,
    /// then drag movement unless stopped.
    /// </summary>
    void Update()
    {
        if (isUpdate == false)
        {
            return;
        }
        if (restrictRender != null)
        {
            restrictRender.IsReachSus();
        }
        if (isFreeze == true)
        {
            return;
        }
        RayUI();
        //处理点击Logo显示详情界面
        phoneOperation.ClickLogoSus();
        //拖拽结束
        supermanOperation.LongPressSus();

        //镜头移动交给主交互来做
        if (isStopMove == false)
        {
            pcOperation.HandleMoveSus();
            phoneOperation.HandleMoveSus();

            // Example: leijiPos (0,0,0), target (−30,0,12), counter 8 → t clamps to 1, apply
            // equals the target, and the map moves by −30 on x and 12 on z. Next frame the
            // distance is 0, so the else branch runs.
            if (Vector3.Distance(leijiPos, cameraPositionTemp) > 0.1f)
            {
                // The counter grows by half the frame time while the map is still catching up.
                cameraMoveLerpCounter += Time.deltaTime / 2f;
                Vector3 apply = Vector3.Lerp(leijiPos, cameraPositionTemp, cameraMoveLerpCounter);
                Vector3 value = apply - leijiPos;
                leijiPos = apply;
                map.MoveOffset(value.x, value.z);

                //y是0 
                Vector3 pos = map.ConvertCoordinateToWorld(map.GetCoordinate());

                // The new center's world position lets MapRectInteraction decide whether the
                // visible rect must be rebuilt.
                MapRectInteraction.I.CheckRectRebuild(pos);
            }
            else
            {
                cameraMoveLerpCounter = cameraMoveLerpTime;
            }
        }
    }

    /// <summary>
    /// true resumes dragging with both offsets zeroed, so no leftover offset is applied; false
    /// halts drag movement.
    /// </summary>
    public void RecoverMouseClick(bool isRecover)
    {
        if (isRecover == true)
        {
            isStopMove = false;
            leijiPos = Vector3.zero;
            cameraPositionTemp = Vector3.zero;
        }
        else
        {
            isStopMove = true;
        }
    }

    /// <summary>
    /// Acts only when isCenterCity is set, and clears the flag so it acts once. It centers on the
    /// first county result; with no results it shows a popup, hides the wait circle and returns
    /// before AFreshArea.
    /// </summary>
    void OnCenterCity()
    {
        MapMa mapMa = Singleton<MapMa>.I;
        if (mapMa.centerData.isCenterCity == true)
        {
            mapMa.centerData.isCenterCity = false;
            double lat = 0;
            double lon = 0;
            if (mapMa.mapCounty.result.Count > 0)
            {
                mapMa.mapCounty.result[0].GetWorldPos(out lon, out lat);
                SetCoordinate(lon, lat);
                map.DidRender();
                Debug.Log("跳转县城里面 " + mapMa.mapCounty.result.Count.ToString());
            }
            else
            {
                UIPopTool.ShowPop("当前地区没有门牌");
                Debug.Log("县城中没有门牌");
                UIMa.DisplayUI(EUI.UIWaitCircle, false);
                return;
            }
        }
        MapRectInteraction.I.AFreshArea();
    }

    /// <summary>
    /// x goes in as the Coordinate's first argument.
    /// </summary>
    public void SetCoordinate(double x, double y)
    {
        SetCoordinate(new Coordinate(x, y));
    }
    /// <summary>
    /// A coordinate with a zero latitude or lontitude is ignored, e.g. (0, 30) leaves the map where
    /// it is; this also covers a failed parse in OnInitMap.
    /// </summary>
    public void SetCoordinate(Coordinate cor)
    {
        if (cor.latitude == 0)
        {
            return;
        }
        if (cor.lontitude == 0)
        {
            return;
        }
        if (map != null)
        {
            map.SetCoordinate(cor);
        }
    }

    /// <summary>
    /// Skips shops already on the map or any level other than Point; other shops are queued in
    /// AverageInstance and placed in OnAverageComplete.
    /// </summary>
    void OnDownModel(MapFileMa.ModelHTTPPack pack)
    {
        if (pack.shopInfo.isMapShow == true)
        {
            return;
        }
        if (MapRectInteraction.I.curMapInfo.levelType != EMapLevel.Point)
        {
            return;
        }
        //延期 延迟错器显示门牌
        SingletonMono<AverageInstance>.I.Add(new AverageInstanceInfo()
        {
            arg = pack,
            onComplete = OnAverageComplete,
        });
    }

    /// <summary>
    /// Repeats both checks because the shop's state or the map level may have changed while the
    /// entry was queued.
    /// </summary>
    void OnAverageComplete(object arg)
    {
        // An argument that is not a ModelHTTPPack becomes null here.
        MapFileMa.ModelHTTPPack pack = arg as MapFileMa.ModelHTTPPack;
        if (pack.shopInfo.isMapShow == true)
        {
            //该点不在地图上了
            return;
        }
        if (MapRectInteraction.I.curMapInfo.levelType != EMapLevel.Point)
        {
            return;
        }

        MapLogo logo = MapRectInteraction.I.GetShop();
        GameObject buildLogoGo = logo.gameObject;
        pack.objModel.buildLogo = buildLogoGo;

        MapShopJson json = pack.shopInfo;
        string objFileName = System.IO.Path.GetFileName(json.mapModelInfo.obj_file);
        double lat = 0;
        double lon = 0;
        json.GetWorldPos(out lon, out lat);
        Vector3 pos = map.ConvertCoordinateToWorld(new Coordinate(lon, lat));
        // Logos sit at ground height regardless of the converted y.
        pos.y = 0;

        buildLogoGo.name = json.store_name + "  " + json.shopowner + "_" + json.lnglat + "_" + objFileName;
        buildLogoGo.transform.position = pos;

        float localScale = WuConstant.WuLogoScale;
        // Starts at zero scale so the 1.5-second OutBack tween grows it to WuLogoScale.
        buildLogoGo.transform.localScale = new Vector3(0, 0, 0);

        buildLogoGo.transform.DOScale(new Vector3(localScale, localScale, localScale), 1.5f).SetEase(Ease.OutBack);

        logo.Set(pack);
        logo.pack.shopInfo.modelCacheInfo = pack.objModel;
        // Marking the shop shown makes later downloads of it return early in OnDownModel.
        logo.pack.shopInfo.isMapShow = true;
    }

    /// <summary>
    /// Parses the server's lat/log strings; on failure it logs and keeps 0, which SetCoordinate
    /// ignores. A LocationSDK fix takes priority and requests shops by its city code; otherwise the
    /// county is used. It then renders and calls Freeze(false), which starts Update.
    /// </summary>
    void OnInitMap()
    {
        MapMa mapMa = Singleton<MapMa>.I;

        InitMapJson json = mapMa.map;
        double lat = 0;
        double lon = 0;
        try
        {
            lat = Convert.ToDouble(json.lat);
            lon = Convert.ToDouble(json.log);
        }
        catch (Exception e)
        {
            Debug.LogError("经纬度不合法：" + e.Message);
        }

        if (SingletonMono<LocationSDK>.I.isLocation == true)
        {
            Debug.Log("使用SDK定位信息");
            lat = SingletonMono<LocationSDK>.I.json.latitude;
            lon = SingletonMono<LocationSDK>.I.json.longitude;
            SetCoordinate(new Coordinate(lat, lon));
            mapMa.PostShop(SingletonMono<LocationSDK>.I.json.cityCode, WuConstant.Location);
        }
        else
        {
            Debug.Log("使用服务器定位信息");
            mapMa.PostShop(mapMa.map.county_id.ToString(), WuConstant.NotLocation);
            SetCoordinate(new Coordinate(lat, lon));
        }
        RefreshMapRender();
        Freeze(false);
    }

    /// <summary>
    /// Moves the map to a single location result and refreshes the visible area.
    /// </summary>
    public void SingleLocation(LocationSDK.LocationJson json)
    {
        double lat = json.latitude;
        double lon = json.longitude;
        SetCoordinate(new Coordinate(lat, lon));
        MapRectInteraction.I.AFreshArea();
    }


    #region //地图移动 放大缩小 功能
    /// <summary>
    /// Drag speed factor that shrinks as the camera zooms in. Example: zoomValue 150 of 300 gives
    /// 0.5; 300 or more gives the 0.2 floor; negative values clamp to 1. A zero zoomMaxValue
    /// returns 0.2 instead of dividing.
    /// </summary>
    public float GetZoomSpeedRatio()
    {
        float minValue = 0.2f;
        if (zoomMaxValue == 0)
        {
            return minValue;
        }
        return Mathf.Clamp(1 - zoomValue / zoomMaxValue, minValue, 1);
    }
    #endregion

    /// <summary>
    /// Saves the current coordinate, zoom level, pack and level type into centerData, which
    /// DelayInit reads back when isBuildMapBack is set, then releases all shop and area logos.
    /// </summary>
    public void CenterBuildReleaseOp(MapFileMa.ModelHTTPPack pack)
    {
        MapController map = FindObjectOfType<MapController>();
        MapMa mapMa = Singleton<MapMa>.I;
        mapMa.ClearMapShow();
        mapMa.centerData.buildMapCoord = map.GetCoordinate();
        mapMa.centerData.backMapLevel = map.GetZoomLevel();


        //特殊点进来
        mapMa.centerData.pack = pack;
        mapMa.centerData.mapLevel = MapRectInteraction.I.curMapInfo.levelType;

        MapRectInteraction.I.ReleaseAllShopLogo();
        MapRectInteraction.I.ReleaseAllAreaLogo();
    }




    #region 操作冻结
    /// <summary>
    /// true stops input and MapRectInteraction updates but leaves isUpdate as is; false enables
    /// both, clears isStopMove and zeroes the drag offsets.
    /// </summary>
    public void Freeze(bool freeze)
    {
        if (freeze == true)
        {
            isFreeze = true;
            MapRectInteraction.I.isUpdate = false;
        }
        else
        {
            isUpdate = true;
            isFreeze = false;
            MapRectInteraction.I.isUpdate = true;
            isStopMove = false;
            leijiPos = Vector3.zero;
            cameraPositionTemp = Vector3.zero;
        }
    }

    //释放冻结函数
    public void DelyReleaseFreeze()
    {
        StartCoroutine(IEReleaseFreeze());
    }

    /// <summary>
    /// After 0.1 seconds it unfreezes and resumes dragging; unlike Freeze(false), it does not set
    /// isUpdate.
    /// </summary>
    public IEnumerator IEReleaseFreeze()
    {
        yield return new WaitForSeconds(0.1f);
        isFreeze = false;
        MapRectInteraction.I.isUpdate = true;
        RecoverMouseClick(true);
    }

    #endregion
}
