/*
 * Registers the UI table, initialises the UI manager on this object and opens the demo panel.
 */
using UnityEngine;


/// <summary>
/// 测试环境启动器
/// </summary>
public class TestInit : MonoBehaviour
{
   

    void Start()
    {
      
        // UI info is registered before Init and before ShowUI, so the demo panel's definition
        // exists when it is opened.
        TorroNia.UIRegisterCode.InitUIInfo();
        TorroNia.UIMa.Init(this.gameObject);
        TorroNia.UIMa.ShowUI<UITestDemo1>();



    }



}
