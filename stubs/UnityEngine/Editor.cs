// Stand-in for the Unity editor's asset database: an asset is read straight from its project path.
using System.IO;
using UnityEngine;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        public static T LoadAssetAtPath<T>(string assetPath) where T : Object
        {
            var file = Views.AssetFile(assetPath);
            return File.Exists(file) ? AssetLoader.LoadFile(file, typeof(T)) as T : null;
        }
    }
}
