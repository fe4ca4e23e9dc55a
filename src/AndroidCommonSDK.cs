/*
 * Forwards device actions (gallery, camera, video picking, phone calls, map navigation, APK
 * install, startup) to static methods of Android Java classes through
 * AndroidSDKHelper.FuncStaticCall, with each Java class named by one of the string fields. Results
 * come back through the string-argument methods at the end of the class. OnGetVideo copies a
 * picked video into persistentDataPath, and LoadPhoto loads an image from there as a texture. Both
 * raise ChoosePictureArgs through EventMa. OnCanPermission receives the result of the
 * unknown-source install check and either starts the install through APKMa or shows a message box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TorroNia;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AndroidCommonSDK : TorroNia.SingletonMono<AndroidCommonSDK> {
    /// <summary> 系统类 </summary>
    string systemClass = "valtalix.social.com.systemTool.SystemTool";
    /// <summary>
    /// Java class used only by InstallAPK.
    /// </summary>
    string installClass = "valtalix.social.com.systemTool.InstallTool";
    /// <summary> 地图加载sdk </summary>
    string jumpClass = "com.unity3d.player.map.JumpMapTool";


    /// <summary> 默认的方法类名 </summary>
    string initClass = "com.unity3d.player.PL.MyUnityLife";


    public void Init() {
        // Calls the static Init method of initClass with no arguments.
        AndroidSDKHelper.FuncStaticCall(initClass, "Init");
    }


    /// <summary> 打开相册 </summary>
    public void OpenPhotoAlbum() {
        // The app's persistent data path is passed to the Java side as the only argument;
        // OnGetVideo and LoadPhoto also work with files under this path.
        AndroidSDKHelper.FuncStaticCall(systemClass, "OpenGallery", Application.persistentDataPath);
    }
    /// <summary> 调用摄像头拍照 </summary>
    public void TakePhoto() {
        AndroidSDKHelper.FuncStaticCall(systemClass, "TakePhotoCamera", Application.persistentDataPath);
    }

    public void ChooseVideo() {
        AndroidSDKHelper.FuncStaticCall(systemClass, "OpenVideo", Application.persistentDataPath);
    }
    public void CalPhone(string phoneNum) {
        AndroidSDKHelper.FuncStaticCall(systemClass, "callPhone", phoneNum);
    }
    //地图相关操作
    public void CalMap(double lat, double lon, string address) {
        // Arguments go to the Java method in the order latitude, longitude, address.
        AndroidSDKHelper.FuncStaticCall(jumpClass, "calMap", lat, lon, address);
    }

    //安装包
    public void InstallAPK(string path) {
        AndroidSDKHelper.FuncStaticCall(installClass, "InstallApk", path);
    }
    
    public void OnCameraPermission() {
    }
    public void OnImagePath() {
    }

    //获得照片
    private void OnGetPhoto2(string path) {
	    Singleton<Ma.PhonePlatformTool>.I.ReadPicture(path);
	    
    }
    //获得视频地址
    private void OnGetVideo(string path) {
        // The path from SubstringEnd gets "/sdcard" put in front, so the file is read from that
        // prefixed location.
        path = StringTool.SubstringEnd(path, "/external_files", 0);
        path = "/sdcard" + path;
        Debug.Log("获得视频路径 " + path);
        string name = Path.GetFileName(path);

        // The copy keeps only the file name and overwrites any earlier file of that name.
        // File.Copy throws if the source is missing, and nothing here catches that.
        File.Copy(path, Application.persistentDataPath + "/" + name, true);
        //视频名称
        string video = Application.persistentDataPath + "/" + name;
        // Only isVideo and video are set on this args object; texture2d stays at its default.
        Ma.ChoosePictureArgs args = new Ma.ChoosePictureArgs();
        args.isVideo = true;
        args.video = video;
        Debug.Log("设置路径: " + args.video);
        TorroNia.EventMa.Notify(Ma.ChoosePictureArgs.EventId, args);

    }
    /// <summary>
    /// Loads persistentDataPath/name twice and raises ChoosePictureArgs after each load, so
    /// listeners receive two events per call, the second carrying the re-read texture.
    /// </summary>
    private IEnumerator LoadPhoto(string name) {
        string path = Application.persistentDataPath + "/" + name;
        Debug.Log("加载路径: " + path);
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(path);
        yield return www.SendWebRequest();
        try {
            // Logs the request result and error at error level on every load, including successful
            // ones.
            Debug.LogError(www.result.ToString()+"  "+www.error);
            Texture2D texture = ((DownloadHandlerTexture)www.downloadHandler).texture;
            Ma.ChoosePictureArgs args = new Ma.ChoosePictureArgs();
            args.texture2d = texture;
            TorroNia.EventMa.Notify(Ma.ChoosePictureArgs.EventId, args);
        } catch (Exception e) {
            // An exception in the first load is only logged. The coroutine still goes on to the
            // second load, which has no try block.
            Debug.LogError("报错了: ");
            Debug.LogError(e.Message);
        }
        //部分拍照图片会裁剪,重新加载一次
        Debug.LogError("重新加载");
        // The second load builds a plain GET and attaches a DownloadHandlerTexture by hand instead
        // of using UnityWebRequestTexture.GetTexture.
        www = UnityWebRequest.Get(path);
        www.downloadHandler = new DownloadHandlerTexture();
        yield return www.SendWebRequest();
        Texture2D texture2 = ((DownloadHandlerTexture)www.downloadHandler).texture;
        Ma.ChoosePictureArgs args2 = new Ma.ChoosePictureArgs();
        args2.texture2d = texture2;
        TorroNia.EventMa.Notify(Ma.ChoosePictureArgs.EventId, args2);
    }

    /// <summary>
    /// 安卓判断未知源安装权限回调
    /// </summary>
    public void OnCanPermission(string canAPKStr) {
        Debug.Log("OnCanPermission");
        // Convert.ToBoolean accepts "true"/"false" in any letter case and returns false for null;
        // any other text throws FormatException.
        if (Convert.ToBoolean(canAPKStr)) {
            TorroNia.Singleton<APKMa>.I.InstallAPK();
        }
        else {
            UIMessage.UIMessageData data = new UIMessage.UIMessageData();
            data.title = "请打开未知源安装权限";
            // The OK button only writes a log line.
            data.onOK += () => {
                Debug.Log("前往未知源界面");
            };
            UIMa.ShowUI(EUI.UIMessage, data);
        }
    }
}
