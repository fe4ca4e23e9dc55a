using UnityEngine;
using TorroNia;
using Ma;
using TencentMap.API;
using TencentMap.CoordinateSystem;
using Data;

/// <summary>
/// 处理pc 手机都有的功能
/// </summary>
public class MapInteractionSuperman : MonoBehaviour
{
    public MapInteraction main;
    /// <summary>
    /// 拖拽结束
    /// </summary>
    public void LongPressSus()
    {
    }
}
