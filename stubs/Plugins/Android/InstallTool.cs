// Stand-in for the phone's package installer plug-in: no package is installed here; the installer's screen is shown
// as a line of text with the file it was given. Installing apps from unknown sources is allowed when the setting
// PLAYER_PERMISSIONS is unset or names "install"; otherwise the phone tells AndroidCommonSDK (OnCanPermission).
using System;
using System.IO;
using com.unity3d.player;

namespace valtalix.social.com.systemTool
{
    public static class InstallTool
    {
        public static void InstallApk(string path)
        {
            var setting = Environment.GetEnvironmentVariable("PLAYER_PERMISSIONS");
            if (setting != null && Array.IndexOf(setting.Split(','), "install") < 0)
            {
                UnityPlayer.UnitySendMessage("AndroidCommonSDK", "OnCanPermission", "false");
                return;
            }
            Console.WriteLine(File.Exists(path)
                ? "[phone] installing " + path + " (" + new FileInfo(path).Length + " bytes)"
                : "[phone] there was a problem parsing the package " + path);
        }
    }
}
