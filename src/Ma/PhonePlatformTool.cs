/*
 * Routes device features by platform: on Android to AndroidCommonSDK, on iOS to IOSSDK or to
 * native functions linked into the app, and elsewhere it only logs. ReadPicture turns an image
 * file into a texture and announces it through EventMa as a ChoosePictureArgs event.
 */
using System.IO; 
using UnityEngine;
using TorroNia;
namespace Ma
{
    public class PhonePlatformTool : Singleton<PhonePlatformTool>
    {
        /// <summary>
        /// "__Internal" binds to native code statically linked into the iOS build; these functions
        /// are called only on iPhone.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal")] extern static void IOSCallPhone(string phone);

        [System.Runtime.InteropServices.DllImport("__Internal")] extern static void IOSJumpMap(string address);
 
        /// <summary>
        /// Private constructor, so the instance comes through the Singleton base.
        /// </summary>
        private PhonePlatformTool() { }
        public void ReadPicture(string path)
        {
            Debug.Log("开始读取图片 " + path);
            // Reads the whole file into memory at once; a missing file throws here and no event is
            // sent.
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            fs.Seek(0, SeekOrigin.Begin);
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);
            fs.Close();
            // The 400 by 400 size is only a starting point; LoadImage replaces it with the image's
            // own dimensions.
            Texture2D texture2D = new Texture2D(400, 400);
            texture2D.LoadImage(bytes);
            ChoosePictureArgs args = new ChoosePictureArgs();
            args.texture2d = texture2D;
            // Listeners registered for ChoosePictureArgs.EventId receive the texture, while video
            // and isVideo stay at their defaults.
            EventMa.Notify(ChoosePictureArgs.EventId, args); 
            Debug.Log("读取图片完毕");
        }
        public void OpenPhotoAlbum()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidCommonSDK.I.OpenPhotoAlbum();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IOSSDK.I.OpenPhotoAlbum();
            }
            else
            {
                Debug.Log("什么都不调用" + Application.platform);
            }

        }
        public void TakePhoto()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidCommonSDK.I.TakePhoto();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IOSSDK.I.TakePhoto();
            }
            else
            {
                Debug.Log("什么都不调用  " + Application.platform);
            }
        }
        public void ChooseVideo()
        {
        }

        public void CalPhone(string phoneNum)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidCommonSDK.I.CalPhone(phoneNum);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IOSCallPhone(phoneNum);
            }
            else
            {
                Debug.Log("CalPhone 什么都不调用  " + Application.platform);
            }
        }
        public void CalMap(double lat, double lon, string address )
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidCommonSDK.I.CalMap(lat,lon, address);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // The iOS entry takes one string, so the coordinates and address are packed into
                // JSON, with the coordinates turned into text by double.ToString.
                IOSMapJson json = new IOSMapJson();
                json.lat = lat.ToString();
                json.lon = lon.ToString();
                json.address = address;
                IOSJumpMap( JsonUtility.ToJson(json));
            }
            else
            {
                Debug.Log("CalMap 什么都不调用  " + Application.platform);
            }
        }
    }
    public class ChoosePictureArgs : BaseEventArgs
    {
        /// <summary>
        /// Same per-run type-hash id scheme as the other event args.
        /// </summary>
        public static readonly int EventId = typeof(ChoosePictureArgs).GetHashCode();
        public Texture2D texture2d;
        public string video;
        public bool isVideo;
    }
    public class IOSMapJson
    {
        public string lat;
        public string lon;
        public string address;
    }
}
