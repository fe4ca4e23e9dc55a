/*
 * Keeps a flag saying whether the device runs iOS 13, set by OnIOSSystem13 from a text reply; the
 * other public methods have empty bodies.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using TorroNia;

public class IOSSDK : SingletonMono<IOSSDK>
{

    public bool is13Version = false;

    /// <summary>
    /// 获取版本信息
    /// </summary>
    [DllImport("__Internal")]
    private static extern void IOSGetSystemVersion();

    /// <summary>
    /// 打开相册
    /// </summary>
    public void OpenPhotoAlbum()
    {
    }

    /// <summary>
    /// 打开照相机
    /// </summary>
    public void TakePhoto()
    {
    }

    public void GetIOSGetSystemVersion()
    {
    }

    public void OnIOSSystem13(string version)
    {
        Debug.Log("是否是IOS13版本: " + version);
        // Only the exact text "true" sets the flag; any other value clears it.
        if (version == "true")
        {
            is13Version = true;
        }
        else
        {
            is13Version = false;

        }
    }



}
