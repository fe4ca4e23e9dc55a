/*
 * Starts the 3D map test scene. It instantiates the UI canvas, loads the saved player data and
 * sets the resource load mode. It then initialises the UI manager and layering, registers UIs,
 * points the launch UI at a Resources path, sets up audio, sets the asset server address and opens
 * the 3D map UI.
 */
using UnityEngine;

/// <summary>
/// The attribute's arguments are a scene name and a flag.
/// </summary>
[TorroNia.DesignateSceneInit("3DMapPerson",false)]
public class TestMap3DInit : TorroNia.MaMono<TestMap3DInit> 
{
    /// <summary>
    /// Shortcut that returns the scene's singleton instance.
    /// </summary>
    public static TestMap3DInit Game
    {
        get
        {
            return TorroNia.SingletonMono<TestMap3DInit>.I;
        }
    }
    public string url = "http://game-server.example";
    public string releaseUrl = "";
    public string testUrl = "";

    public GameObject uiCanvas;

    [Header("PC测试加载类型")]
    public TorroNia.PD.ELoadType loadType = TorroNia.PD.ELoadType.AB;
    /// <summary>
    /// Both addresses must end with "/" so paths can be appended to them.
    /// </summary>
    [Header("远程下载地址,最后/结尾")]
    public string downCodeUrl = "https://asset-bucket.example/";
    public string downABUrl = "https://asset-bucket.example/";
    
    public ESocialType type;


    /// <summary>
    /// 安卓设备
    /// </summary>
    string platform = "Android";

    [Header("检测代码更新")]
    public bool isDownloadDLL;
    [Header("检测资源更新")]
    public bool isDownloadABB;

    // 再有框体在运行之前会执行start函数,系统start执行更加靠前
    public void Start()
    {
        GameObject cav =   Instantiate(uiCanvas);
        // Player data is loaded before the UI starts, so any screen reading PlayerData sees the
        // stored values.
        PlayerData.I.Load();

        // 加载设置，网络路径资源模式，ab包模式，资源模式
        TorroNia.ResourcesMa.loadType = loadType;
        // 2.2 ui管理器初始化资源    
        TorroNia.UIMa.Init(cav);
        // 2.3 扩展UI管理
        TorroNia.UIMa.AddUIExtend(new TorroNia.UIHierarchyCycle()); // UI层级管理                       
        // 2.3 UI启动
        TorroNia.UIRegisterCode.InitUIInfo();
        // 2.3 启动界面UI资源加载
        TorroNia.UIDefineData uida = TorroNia.UIMa.GetUIDefineData(EUI.UILaunch);
        // The launch UI loads from Resources at this path rather than from a bundle, whatever
        // loadType is set.
        uida.isResources = true;
        uida.resourcesPath = "Game/UI/UILaunch";
       
        // 音频初始化
        TorroNia.AudioMa.Init();
        TorroNia.AudioMa.AddAudioConfig(TorroNia.AudioSerObj.I);

        // Only the bundle address is passed on; downCodeUrl, the update flags and type are not
        // read in this method.
        DownloadMa.serverUnityUrl = downABUrl;


        // Opened last, after the UI, audio and download settings are in place.
        TorroNia.UIMa.ShowUI(EUI.UIMap3D, null);



    }

    
}
