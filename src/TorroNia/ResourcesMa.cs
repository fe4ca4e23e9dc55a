/*
 * Loads assets through a back end picked by the static loadType: the Resources folder, the editor
 * asset database, or TestABLoad in the AB and TestAB modes. Load first fits the path to the mode,
 * then loads and optionally copies the result. Except for asynchronous Resource loads, it then
 * hands the result to the callback. Bundle work shares four static dictionaries: abDic holds open
 * bundles by name, memoryABNameDic lists each bundle's asset paths, globalPathABDic maps each
 * asset path back to its bundle, and allObjectDic caches single assets by path. LoadAB and
 * AddObject fill these dictionaries, and DeleteMemoryAB empties them for one bundle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TorroNia.PD;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UObject = UnityEngine.Object;

namespace TorroNia
{
    /// <summary>
    /// Pairs a pending Resources.LoadAsync request with the callback meant for its result.
    /// ResourceLoadAsync sets request and onComplete, but not type, before passing the object to
    /// CoroutineTool.I.AddPLResourceRequest.
    /// </summary>
    public class PLResourceRequest
    {
        public EResourceType type;
        public Action<UObject> onComplete;
        public ResourceRequest request;
    }
    /// <summary>
    /// Holds one bundle's name and asset paths. LoadAB adds every asset name of the bundle and
    /// AddObject appends each singly loaded path, so a path can be listed twice.
    /// </summary>
    public class ABInfo
    {
        public string name;
        public List<string> pathList = new List<string>();
    }
    public partial class ResourcesMa
    {
        /// <summary>
        /// assetbundle中加载好的物体，实例化出来
        /// </summary>
        private static T InstanceObj<T>(T go) where T : UObject
        {
            T t = UObject.Instantiate<T>(go);
            // Only GameObjects are moved, to the world origin; other asset types come back as
            // plain copies.
            if (t is GameObject)
            {
                (t as GameObject).transform.position = Vector3.zero;
            }
            return t;
        }
        /// <summary>
        ///  Load Resource
        /// </summary>
        private static T ResourceLoad<T>(string path) where T : UObject
        {
            return Resources.Load<T>(path);
        }
        /// <summary>
        ///  Load Resource 异步; Load takes this path in Resource mode while isResourcesAsync is set.
        /// </summary>
        private static T ResourceLoadAsync<T>(string path, Action<T> loadComplete = null) where T : UObject
        {
            // LoadAsync is untyped here, so the callback casts with as T, and an asset of another
            // type reaches loadComplete as null.
            ResourceRequest request = Resources.LoadAsync(path);
            Action<UObject> onComplete = delegate (UObject obj)
            {
                if (loadComplete != null)
                {
                    loadComplete.Invoke(obj as T);
                }
            };
            PLResourceRequest pD = new PLResourceRequest();
            pD.request = request;
            pD.onComplete = onComplete;

            CoroutineTool.I.AddPLResourceRequest(pD);
            return null;
        }

        public static T Load<T>(string path, Action<T> loadComplete = null) where T : UObject
        {
            return Load(path, false, loadComplete);
        }

        public static void LoadSpriteAsync<T>(string path, string name, Action<T> loadComplete = null) where T : UObject
        {
            // The atlas is loaded first and the sprite is looked up by name inside the callback,
            // so the sprite only exists once Load delivers the atlas. Outside Resource mode no
            // extension is added for SpriteAtlas, so path must carry its own.
            Load<SpriteAtlas>(path, false, delegate (SpriteAtlas p)
            {
                if (null != loadComplete)
                {
                    // An atlas that is not found gives null, as Load does.
                    loadComplete(p == null ? null : p.GetSprite(name) as T);
                }
            });
        }
        public static T Load<T>(string path, bool isInstantiate, Action<T> loadComplete = null) where T : UObject
        {
            T t = null;
            // Outside Resource mode paths become project-relative with an extension: "UI/Panel"
            // loaded as a GameObject becomes "Assets/UI/Panel.prefab".
            if (loadType != ELoadType.Resource)
            {
                if (!path.StartsWith("Assets"))
                {
                    path = "Assets/" + path;
                }
                // A dot anywhere, even in a folder name, counts as an extension and stops the
                // mapping; other types get no extension.
                if (path.LastIndexOf(".", StringComparison.Ordinal) < 0)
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
            }
            switch (loadType)
            {
                case ELoadType.AB:
                    t = TestABLoad<T>(path, loadComplete);
                    break;
                case ELoadType.Resource:
                    // Resources paths carry no extension, so "UI/Panel.prefab" becomes "UI/Panel";
                    // a dot at index 0 is kept.
                    if (path.LastIndexOf(".") > 0)
                    {
                        path = path.Substring(0, path.LastIndexOf("."));
                    }
                    if (isResourcesAsync)
                    {
                        // loadComplete gets the asset once the request is done; nothing is returned.
                        return ResourceLoadAsync(path, loadComplete);
                    }
                    t = ResourceLoad<T>(path);
                    break;
                case ELoadType.TestAB:
                    t = TestABLoad<T>(path, loadComplete);
                    break;
                // Editor mode reads the asset straight from its project path.
                case ELoadType.Editor:
                    t = UnityEditor.AssetDatabase.LoadAssetAtPath<T>(path);
                    break;
                default:
                    Debug.LogError(loadType);
                    break;
            }
            // Only an asset that was found is copied, so isInstantiate never reaches InstanceObj
            // with null.
            if (t == null)
            {
                Debug.LogError("资源没有找到:" + path + " " + loadType.ToString());
            }
            else if (isInstantiate)
            {
                t = InstanceObj(t);
            }
            // The callback fires even when t is null, so callers must handle a null result.
            if (loadComplete != null)//假设加载失败也回调
            {
                loadComplete(t);
            }
            return t;
        }

        /// <summary>
        /// 保存物体
        /// </summary>
        public static void AddObject(string abName, string path, UObject o)
        {
            // A path already stored, or listed by LoadAB, is set again; the indexer throws if
            // abName was never loaded with LoadAB.
            allObjectDic[path] = o;
            memoryABNameDic[abName].pathList.Add(path);
            globalPathABDic[path] = abName;
        }

        /// <summary>
        /// 清理内存中AB包
        /// </summary>
        public static void DeleteMemoryAB(string abName)
        {
            // Unknown names return at once, so a second call for the same bundle does nothing.
            if (!memoryABNameDic.ContainsKey(abName))
            {
                return;
            }
            List<string> pathList = memoryABNameDic[abName].pathList;
            for (int i = 0; i < pathList.Count; i++)
            {
                // Paths listed by LoadAB that were never loaded have no object. Loaded assets are
                // unloaded, not destroyed (the engine refuses to destroy assets).
                UObject o;
                if (allObjectDic.TryGetValue(pathList[i], out o))
                {
                    Resources.UnloadAsset(o);
                    allObjectDic.Remove(pathList[i]);
                }
                globalPathABDic.Remove(pathList[i]);
            }
            // The bundle itself goes too, so it can be loaded again.
            AssetBundle ab;
            if (abDic.TryGetValue(abName, out ab))
            {
                // Unload(true) also frees every asset already loaded from the bundle, including
                // objects still referenced elsewhere.
                ab.Unload(true);
                abDic.Remove(abName);
            }
            // This entry is removed last because the loop above reads its path list.
            memoryABNameDic.Remove(abName);
        }

        /// <summary>
        /// 加载AB包，相对目录
        /// </summary>
        public static AssetBundle LoadAB(string abName)
        {
            // GetPath prefixes the folder for the current mode, e.g. TestAB mode turns "ui" into
            // TestABPath + "ui". It yields null only for a null name.
            string path = GetPath(abName);
            if (path == null)
            {
                return null;
            }
            Debug.Log("加载路径: " + path);
            AssetBundle ab = null;
            try
            {
                // LoadFromFile is tried first. If it throws or gives null, the finally block reads
                // the whole file and retries with LoadFromMemory, and a missing file makes
                // File.ReadAllBytes throw out of this method.
                ab = AssetBundle.LoadFromFile(path);
            }
            catch (Exception)
            {
                Debug.LogError("AssetBundle.LoadFromFile 方法加载AB包出错");
            }
            finally
            {
                if (ab == null)
                {
                    ab = AssetBundle.LoadFromMemory(File.ReadAllBytes(path));
                    if (ab == null)
                    {
                        Debug.LogError("AssetBundle.LoadFromMemory 方法加载AB包出错");
                    }
                }
            }
            // Every asset name is registered under abName. These Add calls throw on a name or path
            // already present, so a bundle must go through DeleteMemoryAB before LoadAB opens it
            // again.
            string[] allAssetNames = ab.GetAllAssetNames();
            ABInfo info = new ABInfo();
            info.name = abName;
            info.pathList.AddRange(allAssetNames);
            memoryABNameDic.Add(abName, info);
            for (int i = 0; i < allAssetNames.Length; i++)
            {
                globalPathABDic.Add(allAssetNames[i], abName);
            }
            abDic.Add(abName, ab);
            return ab;
        }

        /// <summary>
        ///  加载AB包中的单个资源，资源名是路径
        /// </summary>
        public static UObject LoadAB(string abName, string resName)
        {
            // A bundle already loaded is used again, not loaded a second time.
            AssetBundle ab;
            if (!abDic.TryGetValue(abName, out ab))
            {
                ab = LoadAB(abName);
            }
            // The asset is cached in allObjectDic under resName exactly as passed and is tied to
            // abName for DeleteMemoryAB.
            UObject o = ab.LoadAsset(resName);
            AddObject(abName, resName, o);
            return o;
        }

        /// <summary>
        ///  异步加载AB路径
        /// </summary>
        public static AssetBundleCreateRequest LoadABAsync(string abName)
        {
            string path = GetPath(abName);
            if (path == null)
            {
                return null;
            }
            // The bundle opens without blocking. When it completes, the handler below only records
            // an empty ABInfo under the bundle's own name, and leaves abDic and the path indexes
            // unfilled.
            AssetBundleCreateRequest abq = AssetBundle.LoadFromFileAsync(path);
            abq.completed += (AsyncOperation operation) =>
            {
                if (operation.isDone)
                {
                    //初始化AB包信息列表
                    ABInfo info = new ABInfo();
                    info.name = abq.assetBundle.name;
                    memoryABNameDic.Add(info.name, info);
                }
                else
                {
                    Debug.LogError("加载出错: " + path);
                }
            };
            return abq;
        }

        /// <summary>
        ///  异步加载AB包中的单个资源，资源名是路径
        /// </summary>
        public static void LoadABAsync<T>(string abName, string path, Action<T> loadComplete = null) where T : UObject
        {
            AssetBundleCreateRequest abq = LoadABAsync(abName);
            // This handler is added after the one inside LoadABAsync(abName), so it runs second.
            // loadComplete is invoked without a null check, so a callback must be given.
            abq.completed += delegate (AsyncOperation operation)
            {
                T obj = abq.assetBundle.LoadAsset<T>(path);
                loadComplete.Invoke(obj);
            };
        }
        public static string GetPath(string name)
        {
            Debug.Log("获得加载路径: " + loadType.ToString() + "  名字:" + name);
            // Editor and AB modes both point into the BawAsset folder under the project data path;
            // Resource mode and unknown modes return the name as given.
            switch (loadType)
            {
                case ELoadType.AB:
                    return ABIndirectPath + name;
                case ELoadType.Editor:
                    return EditorPath + name;
                case ELoadType.Resource:
                    return name;
                case ELoadType.TestAB:
                    return TestABPath + name;
                default:
                    return name;
            }
        }
        /// <summary>
        /// Holds open bundles by name; LoadAB(abName, resName) reuses an entry here, and
        /// DeleteMemoryAB unloads and removes it.
        /// </summary>
        public static Dictionary<string, AssetBundle> abDic = new Dictionary<string, AssetBundle>();
        //内存AB包信息列表，用于保存加载出来的AB包，通过包名查，包名全局唯一
        public static Dictionary<string, ABInfo> memoryABNameDic = new Dictionary<string, ABInfo>();
        //所有加载的对象
        public static Dictionary<string, UObject> allObjectDic = new Dictionary<string, UObject>();
        //全局的路径对应包名字典
        public static Dictionary<string, string> globalPathABDic = new Dictionary<string, string>();
        /// <summary>
        /// These paths are built from Application.dataPath when the class is first used; TestAB
        /// bundles live in AssetBundles/StandaloneWindows one level above that folder.
        /// </summary>
        public static string TestABPath = Application.dataPath + "/../AssetBundles/StandaloneWindows/";
        public static string EditorPath = Application.dataPath + "/BawAsset/";
        public static string ABIndirectPath = Application.dataPath + "/BawAsset/";
        /// <summary>
        /// Defaults to Editor mode. Load, GetPath and the path rules all branch on this value, so
        /// set it before the first load.
        /// </summary>
        public static ELoadType loadType = ELoadType.Editor;
        public static bool isResourcesAsync = false;
    }
}
