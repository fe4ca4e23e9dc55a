using System.Collections.Generic;
using UnityEngine;
using TorroNia;
using System;
/// <summary>
/// Asks a static Java class, through AndroidSDKHelper, to check location or storage permissions,
/// and records in PlayerPrefs that each kind of request was made. Replies arrive as OnPermission
/// for each reported permission, which collects them in permissions, and OnPermissionComplete,
/// which raises onPermission.
/// </summary>
public class PermissionSDK : SingletonMono<PermissionSDK>
{
    private string permissionClass = "valtalix.social.com.systemTool.PermissionTool";

    public List<string> permissions = new List<string>();
    public static string permissionLocation = "permissionLocation";
    public static string permissionStorage = "permissionStorage";
    public event Action onPermission;

    public void PermissionLocal()
    {
        // The request is marked as made before the native call, so IsRequestLocation returns false
        // from then on, whatever the reply.
        Set(permissionLocation);
        AndroidSDKHelper.FuncStaticCall(permissionClass, "checkPermissionLocal");
    }
    public void PermissionStorage()
    {
        Set(permissionStorage);
        AndroidSDKHelper.FuncStaticCall(permissionClass, "checkStorage");
    }

    /// <summary>
    /// True until PermissionLocal has stored its marker.
    /// </summary>
    public bool IsRequestLocation()
    {
        return IsRequestPer(permissionLocation);
    }
    public bool IsRequestStorage()
    {
        return IsRequestPer(permissionStorage);
    }

    public bool IsLocationPermission()
    {
        string COARSE= "android.permission.ACCESS_COARSE_LOCATION";
        string FINE = "android.permission.ACCESS_FINE_LOCATION";
        // Both coarse and fine location must have been reported; either one alone returns false.
        bool granted = permissions.Contains(COARSE) && permissions.Contains(FINE);
        for (int i = 0; i < permissions.Count; i++)
        {
            Debug.Log(" IsLocationPermission " + permissions[i]+ "   "+ permissions.Count);
        }
        return granted; 
    }

    private bool IsRequestPer(string str)
    {
        // A missing key reads as an empty string, so any value other than "1" counts as not yet
        // requested.
        return !(PlayerPrefs.GetString(str) == "1");
    }

    private void Set(string str)
    {
        PlayerPrefs.SetString(str, "1");
    }

        

    /// <summary>
    /// The argument is not used; listeners are only told that the reply arrived.
    /// </summary>
    public void OnPermissionComplete(string str)
    {
        Debug.Log("进入回调OnPermissionComplete " + (onPermission != null));
        if (onPermission != null)
        {
            onPermission();
        }
    }

    public void OnPermission(string str)
    {
        // Repeated reports are ignored, so each permission name appears once.
        if (permissions.Contains(str))
        {
            return;
        }
        permissions.Add(str);
    }

}
