using System;
using UObject = UnityEngine.Object;

namespace TorroNia
{
    public partial class ResourcesMa
    {
        /// <summary>
        /// Loads an asset from the bundles already opened with LoadAB (Unity lists their asset paths
        /// in lower case). A loaded asset is kept in allObjectDic and handed out again from there.
        /// Returns null when no loaded bundle holds the path; Load hands the result to loadComplete.
        /// </summary>
        private static T TestABLoad<T>(string path, Action<T> loadComplete) where T : UObject
        {
            UObject o;
            string abName;
            if (!allObjectDic.TryGetValue(path, out o)
                && (globalPathABDic.TryGetValue(path, out abName) || globalPathABDic.TryGetValue(path.ToLower(), out abName)))
            {
                o = abDic[abName].LoadAsset<T>(path);
                allObjectDic[path] = o;
            }
            return o as T;
        }
    }
}
