/*
 * Holds the PC-side map operations; MapInteraction.Update calls HandleMoveSus each frame while
 * movement isn't stopped.
 */
using UnityEngine;
using TorroNia;
using Ma;
using TencentMap.API;
using TencentMap.CoordinateSystem;
using Data;

/// <summary>
/// 地图PC操作
/// </summary>
public class MapInteractionPC : MonoBehaviour
{
    public MapInteraction main;
    public MapController map;

    public void Awake()
    {
        map = FindObjectOfType<MapController>();
    }

    public void MapOperationSus()
    {
    }

    public void HandleMoveSus()
    {
    }
}
