using System;
using UnityEngine;

/// <summary>
/// 地图级别
/// </summary>

[Serializable]
public class MapLevelInfo
{
    /// <summary>
    /// Size, level bounds and scale come from serialized data; scale starts at 60 if the data
    /// leaves it unset.
    /// </summary>
    public float size;
    public int minLevel;
    public int maxLevel;
    public bool isRandomPos;
    public EMapLevel levelType;
    /// <summary>
    /// 缩小系数
    /// </summary>
    public float scale = 60;
}
