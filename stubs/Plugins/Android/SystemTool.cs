// Stand-in for the phone's system plug-in: a phone call is not placed here; the dialler's screen is shown as a
// line of text with the number it was given. The gallery, the camera and the video picker open as a line of text
// too; the person names the picked photo or video (a file on this machine) with the console command `pick <file>`,
// and the plug-in answers as the phone does: a photo is copied into the folder the app gave and its path goes to
// AndroidCommonSDK.OnGetPhoto2; a video's place goes to OnGetVideo as the file provider's path under the phone's
// shared storage (/sdcard, here this machine's file system).
using System;
using System.IO;
using com.unity3d.player;

namespace valtalix.social.com.systemTool
{
    public static class SystemTool
    {
        /// <summary>The callback that waits for the person's pick, and the app's folder for the copy.</summary>
        static string callback, folder;

        public static void callPhone(string num) => Console.WriteLine("[phone] calling " + num);

        public static void OpenGallery(string persistentPath) => Open("OnGetPhoto2", persistentPath, "gallery: pick a photo");

        public static void TakePhotoCamera(string persistentPath) => Open("OnGetPhoto2", persistentPath, "camera: pick the photo it takes");

        public static void OpenVideo(string persistentPath) => Open("OnGetVideo", persistentPath, "videos: pick a video");

        static void Open(string method, string persistentPath, string what)
        {
            callback = method;
            folder = persistentPath;
            Console.WriteLine("[phone] " + what + " (pick <file>)");
        }

        /// <summary>The person's pick for the picker that is open; none (null) backs out of it.</summary>
        public static void Pick(string file)
        {
            if (callback == null) throw new InvalidOperationException("no gallery, camera or video picker is open");
            if (!string.IsNullOrEmpty(file))
            {
                file = Path.GetFullPath(file);
                if (!File.Exists(file)) throw new FileNotFoundException("no file " + file);
            }
            var method = callback;
            callback = null;
            if (string.IsNullOrEmpty(file)) return;
            if (method == "OnGetVideo")
            {
                UnityPlayer.UnitySendMessage("AndroidCommonSDK", method, "content://valtalix.social.com.fileprovider/external_files/" + Path.GetRelativePath("/sdcard", file));
                return;
            }
            var copy = Path.Combine(folder, Path.GetFileName(file));
            if (copy != file) File.Copy(file, copy, true);
            UnityPlayer.UnitySendMessage("AndroidCommonSDK", method, copy);
        }
    }
}
