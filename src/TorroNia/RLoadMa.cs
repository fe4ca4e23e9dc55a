/*
 * Static helpers that load Unity assets from the Resources folder by path, returning either the
 * loaded asset or a new copy of it. Load and LoadInstance only call Resources.Load while isAddress
 * is false; otherwise Load returns null. Suffix separately appends a file extension chosen by the
 * asset type.
 */
using UnityEngine;
using UObject = UnityEngine.Object;
namespace TorroNia
{
    public class RLoadMa
    {
        public static bool isAddress = false;
        public static string prefix;
        public static string Suffix<T>(string path) where T : UObject
        {
            // Only a path with no dot gets an extension, e.g. Suffix<Sprite>("ui/icon") gives
            // "ui/icon.png". A dot anywhere, even in a folder name, leaves the path unchanged, and
            // types other than these four get no extension.
            if (path.LastIndexOf(".") < 0)
            {
                if (typeof(T) == typeof(GameObject))
                {
                    path += ".prefab";
                }
                else if (typeof(T) == typeof(Sprite))
                {
                    path += ".png";
                }
                else if (typeof(T) == typeof(AudioClip))
                {
                    path += ".wav";
                }
                else if (typeof(T) == typeof(TextAsset))
                {
                    path += ".txt";
                }
            }
            return path;
        }
        public static T Load<T>(string path) where T : UObject
        {
            T t = null;
            if (!isAddress)
            {
                t = Resources.Load<T>(path);
                // A missing asset is only logged, and the caller still gets null.
                if (t == null)
                {
                    Debug.Log("不存在: " + path);
                }
            }
            return t;
        }
        public static T LoadInstance<T>(string path) where T : UObject
        {
            T t = null;
            if (!isAddress)
            {
                t = Resources.Load<T>(path);
                if (t == null)
                {
                    Debug.Log("不存在: " + path);
                    return null;
                }
            }
            return UObject.Instantiate<T>(t);
        }
    }
}
