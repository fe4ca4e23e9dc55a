/*
 * Each instance is a pooled map marker for one shop. Set stores the downloaded pack and Refresh
 * fills in the name and icon; a tap calls CenterIntoBuild to open the detail view. For a superman
 * user, LongKeySus runs on every frame a finger stays on the marker, and after the hold time
 * LongKey clones a red modify marker and records it with this logo in SupermanMapMa. PlaceMapLogo
 * then resets the hold state and moves the marker to the map centre.
 */
using DG.Tweening;
using TencentMap.CoordinateSystem;
using TorroNia;
using UnityEngine;
using Ma;
using Data;
using TencentMap.API;
using System;

public class MapLogo : MonoBehaviour, IPoolObjectBase
{

    public string PoolName
    {
        get;
        set;
    }

    public MapFileMa.ModelHTTPPack pack;

    /// <summary>
    /// Shared by all markers and looked up only on the first ModifyPos call.
    /// </summary>
    public static MapController mapController;
    public TextMesh textMesh;
    public SpriteRenderer spriteRender;
    public int usePointIndex;
    [HideInInspector]
    public float counter = 0f;   //记录时间间隔
    /// <summary>
    /// Holding for 1.5 seconds triggers LongKey once; isLongPress blocks repeats until PlaceMapLogo
    /// resets it.
    /// </summary>
    float longTime = 1.5f;  //长按的时间
    [Header("被长按")]
    public bool isLongPress = false;
    float enhanceSizeVal = 50f;


    public void CenterIntoBuild()
    {
        UIMa.ShowUI(EUI.UIMapDetail, this);
    }

    public void Set(MapFileMa.ModelHTTPPack pack)
    {
        this.pack = pack;
        Refresh();
    }

    public void Refresh()
    {
        //模型的名字
        if (MapInteraction.I != null && MapInteraction.I.zoomLevel <= 15)
        {
            if (textMesh != null)
            {
                textMesh.text = string.Empty;
            }
        }
        else
        {
            textMesh.text = pack.shopInfo.store_name;
        }
        spriteRender.sprite = GetShopIcon(pack.shopInfo.mapModelInfo.mo_type);
    }

    public static Sprite GetShopIcon(int moType)
    {
        // Icons are loaded from Resources by model type; an unknown type falls back to icon 1.
        UnityEngine.Object obj = Resources.Load(string.Format("Map/Icon/{0}", moType), typeof(Sprite));
        if (obj == null)
        {
            obj = Resources.Load(string.Format("Map/Icon/{0}", 1), typeof(Sprite));
        }
        return obj as Sprite;
    }

    /// <summary>
    /// Moves the marker to the current map centre and sends that position as "longitude,latitude".
    /// </summary>
    public void ModifyPos()
    {
        if (mapController == null)
        {
            mapController = FindObjectOfType<MapController>();
        }
        Coordinate coord = mapController.GetCoordinate();

        int id = pack.shopInfo.id;
        string lnglat = (coord.lontitude).ToString() + "," + coord.latitude.ToString();
        Singleton<MapMa>.I.PostModifyLocation(id, lnglat);
        Vector3 pos = mapController.ConvertCoordinateToWorld(coord);
        transform.position = pos;
        Debug.Log("修改坐标 " + lnglat + "  老坐标:" + pack.shopInfo.lnglat);
    }

    /// <summary>
    /// Resetting isMapShow lets the same shop be shown again after this pooled logo is reused.
    /// </summary>
    public void Clear()
    {
        if (pack != null)
        {
            pack.shopInfo.isMapShow = false;
        }
        pack = null;
        if (textMesh != null)
        {
            textMesh.text = null;
        }
		this.name = "Logo";
    }

    #region 缓存池相关
    public void PoolInitObject()
    {
        Refresh();
    }

    public void PoolUnInitObject()
    {

    }
    #endregion

    /*长按按钮*/
    public void LongKeySus()
    {
        // The counter keeps growing across frames and only PlaceMapLogo clears it, so held time
        // adds up until the marker is placed.
        counter += Time.deltaTime;  //在Update函数中叠加时间变量。
        if (counter >= longTime && isLongPress == false)
        {
            LongKey();

        }
    }

    public void LongKey()
    {
        Debug.Log("被长按");
        isLongPress = true;
        var uiMap = FindObjectOfType<UIMap>();
        if (uiMap != null)
        {
            uiMap.DisplayBtnMapIconSet(true);
        }
        // The pack, this logo and the red clone are stored together so a later placement step can
        // act on the chosen marker.
        Singleton<SupermanMapMa>.I.pack = pack;
        //克隆一个prefab
        GameObject go = GameObject.Instantiate(FindObjectOfType<MapInfo>().mapModifyLogo);
        go.gameObject.SetActive(true);
        go.transform.position = this.transform.position;
        Singleton<SupermanMapMa>.I.logo = this;
        Singleton<SupermanMapMa>.I.redLogo = go;
    }

    public void PlaceMapLogo()
    {
        //触摸结束 停止长按
        counter = 0;  //时间清空
        isLongPress = false;
        ModifyPos();
    }

    public class ShopIcon
    {
        public int id;
        public string name;
    }
}
