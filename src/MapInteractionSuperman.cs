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
        // A superman's finger held on a shop logo counts towards the logo's long press.
        RaycastHit hit;
        if (Input.touchCount == 1 && Singleton<PlayerMa>.I.IsSuperman()
            && Physics.Raycast(main.camera.ScreenPointToRay(Input.touches[0].position), out hit, 10000f, main.buildLogoLayer))
        {
            hit.collider.GetComponent<MapLogo>()?.LongKeySus();
        }
    }
}
