/*
 * Serializable shop and model records. MapShopJson.GetWorldPos parses the comma-separated lnglat
 * once and caches the pair. MapModelInfo.SetABFile chooses which platform's bundle name goes into
 * ab_file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所有模型数据
/// </summary>
[Serializable]
public class MapShops : Data.BaseResponse
{

    public List<MapShopJson> result = new List<MapShopJson>();
}

[Serializable]
public class MapShopJson
{
    public int id;
    public string county_id;
    public string store_name;
    public string shopowner;
    public string plate;
    public string mobile;
    public string address;
    public string lnglat;
    public int mch;


    public MapModelInfo mapModelInfo;

    public MapModel modelCacheInfo;

    public AreaCell cell;

    public bool isMapShow;

    /// <summary>
    /// Split result of lnglat. If a non-empty array is already here, it is used instead of
    /// splitting.
    /// </summary>
    public string[] lnglatAry;

    double tempX;
    double tempY;

    bool isConverPos;
    /// <summary>
    /// 经纬度转成世界坐标
    /// </summary>
    public void GetWorldPos(out double x, out double y)
    {
        // After the first successful parse, the cached pair is returned even if lnglat later
        // changes.
        if (isConverPos)
        {
            x = tempX;
            y = tempY;
            return;
        }

        x = 0;
        y = 0;

        // An empty lnglat returns 0,0 without caching, so a later value is still parsed.
        if (string.IsNullOrEmpty(lnglat))
        {
            return;
        }

        if (lnglatAry == null || lnglatAry.Length == 0)
        {
            lnglatAry = lnglat.Split(',');
        }


        if (lnglatAry.Length >= 2)
        {
            x = Convert.ToDouble(lnglatAry[1]);
        }
        if (lnglatAry.Length >= 1)
        {
            y = Convert.ToDouble(lnglatAry[0]);
        }

        tempX = x;
        tempY = y;
        isConverPos = true;
    }
}

/// <summary>
/// 地图模型数据
/// </summary>
[Serializable]
public class MapModelInfo
{
    public string obj_file;
    public int mo_type;
    public string ab_file;
    public string ios_ab_file;
    public string android_ab_file;

    public void SetABFile()
    {
        // Editor and Android builds use the Android bundle. Other platforms use the iOS one,
        // falling back to Android when it is empty.
        if (Application.isEditor)
        {
            ab_file = android_ab_file;
            return;
        }

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            ab_file = android_ab_file;
            return;
        }

        if (string.IsNullOrEmpty(ios_ab_file))
        {
            ab_file = android_ab_file;
            return;
        }

        ab_file = ios_ab_file;
    }
}
