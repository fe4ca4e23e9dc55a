// Stand-in for the phone's permission plug-in: the person grants what is asked; the answer goes to PermissionSDK.
using com.unity3d.player;

namespace valtalix.social.com.systemTool
{
    public static class PermissionTool
    {
        public static void checkPermissionLocal() => Grant("android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION");

        public static void checkStorage() => Grant("android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE");

        static void Grant(params string[] permissions)
        {
            foreach (var p in permissions) UnityPlayer.UnitySendMessage("PermissionSDK", "OnPermission", p);
            UnityPlayer.UnitySendMessage("PermissionSDK", "OnPermissionComplete", "true");
        }
    }
}
