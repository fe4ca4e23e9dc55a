/*
 * Starts the app: picks the server address, configures the framework's UI, audio, download and
 * script loading, shows the launch screen, loads the Game scene and schedules a location fix. Init
 * sets url to releaseUrl for the Release type and to testUrl otherwise. OnTorroNiaInit resolves
 * the platform name before turning downCodeUrl and downABUrl into full versioned paths, because
 * those properties read platform.
 */
using UnityEngine;
using TorroNia;
using TorroNia.PD;
using System.Collections;
using BestHTTP;
using UnityEngine.UI;
using Data;
using Ma;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections.Generic;


public class GameInit: GameFrameWorkMa
{

    /// <summary>
    /// 访问服务器
    /// </summary>
    public string url = "https://api.social.example";


    /// <summary>
    ///  发布服务器
    /// </summary>
    public string releaseUrl = "https://api.social.example";

    /// <summary>
    ///  测试服务器
    /// </summary>
    public string testUrl = "";

    /// <summary>
    /// Whatever value is set here, OnTorroNiaInit replaces it with AB.
    /// </summary>
    [Header("PC测试加载类型")]
    public ELoadType loadType = ELoadType.Editor;

    /// <summary>
    /// 代码下载服务器
    /// </summary>
    [Header("远程下载地址,最后/结尾")]
    public string downCodeUrl = @"https://assets.social.example/";

    /// <summary>
    /// AB包下载服务器
    /// </summary>
    public string downABUrl = @"https://assets.social.example/";

    [Header("客户端热更新版本")]
    public string hotVersion = "1.0.0";


    [Header("客户端名字")]
    public string productName = "物格社交";

    private string platform = "Android";

    public GameObject uiCanvas;

    public ESocialType type;

    [Header("检测代码更新")]
    public bool isDownloadDLL;

    [Header("检测资源更新")]
    public bool isDownloadABB;


    public string GetAppInfo()
    {
        return $"platform:    {platform}\n" +
                   $"Url: {url}\n" +
                   $"hotVersion:   {hotVersion}\n" +
                   $"loadType:    {loadType}\n" +
                   $"type:   {type}\n" +
                   $"isDownloadDLL:  {isDownloadDLL}\n" +
                   $"isDownloadABBL:    {isDownloadABB}";
    }

    /// <summary>
    /// The as-cast yields null when GameFrameWorkMa.I is not a GameInit.
    /// </summary>
    public static GameInit Game
    {
        get { return GameFrameWorkMa.I as GameInit; }
    }

    public string DownCodeUrl
    {
        // Example with platform Android and hotVersion 1.0.0: the result is downCodeUrl +
        // Android/1.0.0/Code/. DownABUrl uses AB/ in place of Code/.
        get { return downCodeUrl + $"{platform}/" + hotVersion + "/" + "Code" + "/"; }
    }

    public string DownABUrl
    {
        get
        {
            return downABUrl + $"{platform}/" + hotVersion + "/" + "AB" + "/";
        }
    }


    public override void Init()
    {
        if (type == ESocialType.Release)
        {
            url = releaseUrl;
        }
        else
        {
            url = testUrl;
        }
    }

    protected override void OnTorroNiaInit()
    {
        if (loadType != ELoadType.AB)
        {
            loadType = ELoadType.AB;
            Debug.Log("发布版本只能是AB,或者Resources");
        }

        DontDestroyOnLoad(uiCanvas);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platform = "IOS";
        }
        else
        {
            platform = "Android";
        }

        Debug.Log("访问服务器: " + url);

        // The fields are overwritten with their own derived paths, so a second run would append
        // the platform and version again.
        downCodeUrl = DownCodeUrl;
        downABUrl = DownABUrl;

        PlayerData.I.Load();

        ResourcesMa.loadType = loadType;

        UIMa.Init(uiCanvas);
        UIMa.AddUIExtend(new UIHierarchyCycle());
        UIRegisterCode.InitUIInfo();

        UIDefineData uiData = UIMa.GetUIDefineData(EUI.UILaunch);
        // UILaunch is read from Resources at this path, not from AB bundles like the forced load
        // type.
        uiData.isResources = true;
        uiData.resourcesPath = "Game/UI/UILaunch";

        AudioMa.Init(null);
        AudioMa.AddAudioConfig(AudioSerObj.I);

        DownloadMa.serverUnityUrl = downABUrl;

        ILRuntimeMa.I.downUrl = downCodeUrl;
        // Code is read from StreamingAssets whenever isDownloadDLL is off.
        ILRuntimeMa.I.isLoadStreamingAssets = (!isDownloadDLL);

        UIMa.ShowUI(EUI.UILaunch);


        //基础SDK类初始化
        GameObject.FindObjectOfType<WeiXinSDK>().Init();


        

        SceneMa.I.LoadScene("Game");

        if (LocationSDK.I == null)
        {
            Debug.LogError("定位类没有");
        }

        StartCoroutine(IELocation());

    }

    IEnumerator IELocation()
    {
        // Waits 5 seconds, then waits until PlayerMa has a user id, so SingleLocation runs only
        // after that id exists.
        yield return new WaitForSeconds(5);
        yield return new WaitUntil(() => PlayerMa.I.user.id != null);
        LocationSDK.I.SingleLocation();
    }
}
