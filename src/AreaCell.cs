using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 区域数据
/// </summary>
public class AreaCell
{
    /// <summary>
    /// 一个区域只能显示一个LOGO 
    /// </summary>
    private MapAreaLogo areaLogo;

    /// <summary>
    /// 店铺数量
    /// </summary>
    public int count;


    /// <summary>
    /// 位置
    /// </summary>
    public Vector3 position;


    public int x;

    public int y;

    public List<MapShopJson> shops = new List<MapShopJson>();

    public MapAreaLogo AreaLogo
    {
        get { return areaLogo; }
    }


    /// <summary>
    /// 区域LOGO赋值
    /// </summary>
    /// <param name="logo"></param>
    public void Set(MapAreaLogo logo)
    {
        areaLogo = logo;
        // The logo is stored first, then Create points the logo back at this cell and refreshes
        // its map point, so both sides stay linked.
        logo.Create(this);
    }

    /// <summary>
    /// 清除地图点处理
    /// </summary>
    public void Clear()
    {
        if (areaLogo != null)
        {
            areaLogo.Clear();
        }


        count = 0;
        areaLogo = null;
        x = 0;
        y = 0;

        shops.Clear();
    }


    /// <summary>
    /// 隐藏cell
    /// </summary>
    public void HideCell()
    {
        // Only the logo is released here; count, x, y and shops stay for reuse.
        if (areaLogo != null)
        {
            areaLogo.Clear();
        }

        areaLogo = null;
    }

    /// <summary>
    /// 清除区域LOGO的Cell索引 不清除LOgo的UI
    /// </summary>
    public void AreaLogoToCellClear()
    {
        // Drops only this cell's data and logo reference; nothing here clears the logo's UI point.
        areaLogo = null;

        count = 0;
        x = 0;
        y = 0;

        shops.Clear();
    }
}
