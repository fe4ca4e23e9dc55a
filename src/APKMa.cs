/*
 * Checks the server for a newer app build, then downloads and installs it. PostCheckVersion fills
 * the inherited dic with the hot version and a platform code and posts it. OnCheckVersion stores
 * the reply in nextUpdate, opens UICheckVersion when is_update is set, and notifies
 * CheckAPKUpdateArgs either way. DownloadAPK streams nextUpdate.down_link into downPath on a
 * CoroutineTool coroutine, which installs the file after a successful request. StopAPK disposes
 * the request and stops that coroutine.
 */
using System;
using System.Collections;
using System.IO;
using BestHTTP.JSON.LitJson;
using Ma;
using TorroNia;
using UnityEngine;
using UnityEngine.Networking;

public class APKMa : BaseLogicMa<APKMa>
{
    public Data.NextUpdateJson nextUpdate;

    public string downPath = Application.persistentDataPath + "/install.apk";

    public UnityWebRequest request;

    private Coroutine ct;
    public class CheckAPKUpdateArgs:TorroNia.BaseEventArgs
    {
        public static readonly int EventId = typeof(CheckAPKUpdateArgs).GetHashCode();

    }

    private APKMa()
    {
    }

    public void PostCheckVersion()
    {
        dic.Clear();
        dic.Add("version", GameInit.Game.hotVersion);

        // iPhone builds send client_type 1; every other platform sends 2.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            dic.Add("client_type","1");
        }
        else
        {
            dic.Add("client_type","2");
        }

        
        
        Debug.Log("检查更新！！！！！！");
        Debug.Log("version" + GameInit.Game.hotVersion);
        Debug.Log("client_type" + dic["client_type"]);

        
        
        
        HTTPMa.I.SendHTTP("/index/checkversion", dic, OnCheckVersion);
    }

    void OnCheckVersion(JsonData data)
    {
        // Only the data member of the reply is parsed. DownloadAPK reads nextUpdate.down_link, so
        // it must follow a completed check.
        this.nextUpdate = JsonUtility.FromJson<Data.NextUpdateJson>(data["data"].ToJson());

        if (nextUpdate.is_update)
        {
            TorroNia.UIMa.ShowUI<UICheckVersion>(EUI.UICheckVersion);
        }

        TorroNia.EventMa.Notify(CheckAPKUpdateArgs.EventId);
    }

    public void DownloadAPK()
    {
        //删除
        try
        {
            // Removes a previous download first; any exception from the delete is caught and
            // ignored.
            File.Delete(downPath);
        }
        catch (Exception e)
        {

        }


        this.request = new UnityWebRequest(nextUpdate.down_link);

        Debug.Log("下载地址: " + nextUpdate.down_link);
        Debug.Log("存储地址: " + downPath);

        request.downloadHandler = new DownloadHandlerFile(downPath);

        ct = CoroutineTool.I.StartCoroutine(IEDownAPK(request));
    }

    IEnumerator IEDownAPK(UnityWebRequest request)
    {
        yield return request.SendWebRequest();

        // On failure only the error is logged; installation runs only after a successful request.
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debug.LogError("下载失败: " + request.error);
            yield break;
        }
        AndroidCommonSDK.I.InstallAPK(downPath);
    }


    public void InstallAPK()
    {
        AndroidCommonSDK.I.InstallAPK(downPath);
    }

    public void StopAPK()
    {
        if (request != null)
        {
            request.Dispose();
        }

        if (ct != null)
        {
            CoroutineTool.I.StopCoroutine(ct);
        }
    }
}
