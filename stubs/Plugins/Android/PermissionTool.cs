// Stand-in for the phone's permission plug-in: the person grants what the setting PLAYER_PERMISSIONS names
// ("location", "storage", comma-separated; default both, "none" for neither); the answer goes to PermissionSDK.
using System;
using com.unity3d.player;

namespace valtalix.social.com.systemTool
{
    public static class PermissionTool
    {
        public static void checkPermissionLocal() => Ask("location", "android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION");

        public static void checkStorage() => Ask("storage", "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE");

        static void Ask(string group, params string[] permissions)
        {
            var granted = Array.IndexOf((Environment.GetEnvironmentVariable("PLAYER_PERMISSIONS") ?? "location,storage").Split(','), group) >= 0;
            if (granted) foreach (var p in permissions) UnityPlayer.UnitySendMessage("PermissionSDK", "OnPermission", p);
            UnityPlayer.UnitySendMessage("PermissionSDK", "OnPermissionComplete", granted ? "true" : "false");
        }
    }
}
