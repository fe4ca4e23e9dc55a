/*
 * Links one AreaCell to one map point view. Create, called by AreaCell.Set, stores the cell and
 * refreshes the UICAreaPoint; it fetches that point from UIMap.I.GetPoint only on first use and
 * reuses it afterwards. Clear hides the point and drops the cell. AreaLogoToCellClear also resets
 * the cell's data.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 区域对象
/// </summary>
public class MapAreaLogo
{
    private AreaCell cell;

    /// <summary>
    /// 地图UI 显示LOGO
    /// </summary>
    private UICAreaPoint uicAreaPoint;

    public int usePointIndex;

    /// <summary>
    /// 区域 范围
    /// </summary>
    public AreaCell Cell
    {
        get { return cell; }
    }

    /// <summary>
    /// 控制显示LOGO
    /// </summary>
    /// <param name="cellData"></param>
    public void Create(AreaCell cellData)
    {
        cell = cellData;
        if (uicAreaPoint != null)
        {
            uicAreaPoint.Refresh(this);
        }
        else
        {
            uicAreaPoint = UIMap.I.GetPoint();
            uicAreaPoint.Refresh(this);
        }
    }

    /// <summary>
    /// 清除地图点处理
    /// </summary>
    public void Clear()
    {
        if (uicAreaPoint != null)
        {
            uicAreaPoint.Clear();
        }

        cell = null;
    }

    /// <summary>
    /// 清除区域LOGO的Cell索引 不清除LOgo的UI
    /// </summary>
    public void AreaLogoToCellClear()
    {
        if (uicAreaPoint != null)
        {
            uicAreaPoint.Clear();
        }

        // Besides clearing the point UI above, this wipes the cell's count, coordinates and shops
        // and unlinks the cell.
        if (cell != null)
        {
            cell.AreaLogoToCellClear();
            cell = null;
        }
    }

    public void RunAnimation()
    {
        if (uicAreaPoint != null)
        {
            uicAreaPoint.UIAnimation();
        }
    }
}
