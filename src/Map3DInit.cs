/*
 * Brings up the 3D map scene in timed steps from a coroutine started in Start. It first activates
 * the character, camera and touch controls. It then swaps the 2D map UI for the 3D one and hides
 * the wait indicator, and only then enables the map node. Each stage is separated by a 0.1 second
 * wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 3D地图初始化工具
/// </summary>
public class Map3DInit : TorroNia.SingletonMono<Map3DInit> 
{
    public Camera personCamera;
    public GameObject easyTouch;        // 操作UI
    public GameObject thirdPersonController; // 人物身体
    public GameObject mapCon;             // 地图节点
    void Start()
    {
        StartCoroutine(IEInit());
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns></returns>
    IEnumerator IEInit()
    {
        // Waits before enabling anything, so the character is activated one short delay after
        // Start.
        yield return new WaitForSeconds(0.1f);
        thirdPersonController.gameObject.SetActive(true);
        personCamera.gameObject.SetActive(true);
        easyTouch.gameObject.SetActive(true);

        // 等待人物动起起来
        yield return new WaitForSeconds(0.1f);
        Debug.Log("开始关闭");
        // The 2D map UI is hidden before the 3D map UI is shown, so both are never displayed at
        // the same time.
        TorroNia.UIMa.DisplayUI(EUI.UIMap, false);
        Debug.Log("开始关闭结束");
        TorroNia.UIMa.ShowUI(EUI.UIMap3D, null);
        TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);
        yield return new WaitForSeconds(0.1f);
        Debug.Log("打开地图");
        // The map node is enabled last, after the UI switch and a further delay.
        mapCon.gameObject.SetActive(true);
    }
}
