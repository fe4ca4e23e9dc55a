/*
 * Loads a hot-update assembly into an ILRuntime AppDomain and starts it. CheckVersion either loads
 * the bundled copy directly or runs CheckDLL. CheckDLL compares the persistent, bundled and server
 * version numbers, downloads the files when the server number is higher, and then hands a folder
 * to LoadDLL. LoadDLL loads the dll and pdb, registers a delegate convertor, calls the hot code's
 * entry method and raises onComplete. The appdomain and serverVersion fields carry state between
 * these coroutines.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using ILRuntime.Mono.Cecil.Pdb;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Events;
using TorroNia;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace Ma{
    public class ILRuntimeMa : MaMono<ILRuntimeMa>
    {
        [System.Serializable]
        public class RuntimeVersion
        {
            /// <summary>
            /// Not read from the file: each reader sets it to the folder the version was found in,
            /// and LoadDLL later prefixes it to the file names.
            /// </summary>
            public string path;
            public int version;
            public string describe;
        }
 
        private static string versionTxT = "CodeVersion.txt";
        private static Encoding UTF8NoBom = new UTF8Encoding(false);
        /// <summary>
        /// Subfolder used under both storage roots. It starts and ends with a slash so file names
        /// can be appended directly.
        /// </summary>
        public static string indirect = "/Code/";
        [Header("只加载本地")]
        public bool isLoadStreamingAssets = true;
        public string dllName = "HotFix_Project.dll";
        public string dllPdbName = "HotFix_Project.pdb";
        public string downUrl = "https://hotfix-files.example/";
        public RuntimeVersion version;
        public AppDomain appdomain;
        private MemoryStream dllStream;
        private MemoryStream pdbStream;
        public event Action onComplete;

        public string GetPath(PathType type, string path)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                 if (type == PathType.Streaming)
                    return Application.streamingAssetsPath + "/" + path;
                else
                    return "file:///" + Application.persistentDataPath + "/" + path;
            }
            else
            {
                if (type == PathType.Streaming)
                    return Application.streamingAssetsPath + "/" + path;
                else
                    return Application.persistentDataPath + "/" + path;
            }
        }

        public void CheckVersion()
        {
            string _streamingPath = string.Empty;
            string _persistentPath = string.Empty;
            _streamingPath = GetPath(PathType.Streaming, versionTxT);
            _persistentPath = GetPath(PathType.Persistent, versionTxT);
            if (isLoadStreamingAssets)
            {
                Debug.Log("直接加载streaming路径DLL,不判断热更");
                version = ReadVersionTXT(_streamingPath);
                _streamingPath = GetPath(PathType.Streaming, "");
                StartCoroutine(LoadDLL(_streamingPath));
                return;
            }
            StartCoroutine(CheckDLL());
        }

        /// <summary>
        /// Order matters: both local version files are read first, then the server version, and
        /// only then is the choice made between downloading and loading locally.
        /// </summary>
        public IEnumerator CheckDLL()
        {
            yield return new WaitForEndOfFrame();
            byte[] readVersionByte = null;
            RuntimeVersion downLocal = null;
            RuntimeVersion streamingLocal = null;
            string s = string.Empty;

            string streamingPath = string.Empty;
            string downPath = string.Empty;

            streamingPath = GetPath(PathType.Streaming, indirect + versionTxT);
            downPath = GetPath(PathType.Persistent, indirect + versionTxT);

            //获取下载文件
            UnityWebRequest wq = UnityWebRequest.Get(downPath);
            yield return wq.SendWebRequest();

            // A failed request leaves downLocal null, which the comparison below treats as having
            // no downloaded copy.
            if (wq.result == UnityWebRequest.Result.Success)
            {
                readVersionByte = wq.downloadHandler.data;
                s = UTF8NoBom.GetString(readVersionByte);
                downLocal = JsonUtility.FromJson<RuntimeVersion>(s.Trim());
                downLocal.path = GetPath(PathType.Persistent, indirect);
                wq.Dispose();
            }
            wq = UnityWebRequest.Get(streamingPath);
            yield return wq.SendWebRequest();
            readVersionByte = wq.downloadHandler.data;
            if (readVersionByte != null && readVersionByte.Length != 0)
            {
                s = UTF8NoBom.GetString(readVersionByte);
                s = s.Trim();
                streamingLocal = JsonUtility.FromJson<RuntimeVersion>(s);
                streamingLocal.path = GetPath(PathType.Streaming, indirect);
            }
            wq.Dispose();


            //对比本地版本
            RuntimeVersion curLocal;
            if (downLocal == null)
                curLocal = streamingLocal;
            else if (streamingLocal == null)
                curLocal = downLocal;
            else
            {
                // Ties go to the downloaded copy. Downloaded 5 against bundled 5 picks the
                // download, while downloaded 4 against bundled 6 picks the bundle.
                if (downLocal.version >= streamingLocal.version)
                {
                    curLocal = downLocal;
                }
                else
                {
                    curLocal = streamingLocal;
                }
            }

            //下载远程版本
            yield return RemoteDownDLL();
            if (serverVersion == null)
                Debug.LogError("服务器不存在DLL资源");

            // With no local copy, version -100 lets any real server version compare higher and
            // forces a download; for example, server 1 > -100. The path points at the persistent
            // folder where downloads land.
            if (curLocal == null)
            {
                Debug.Log("本地没有DLL,创建Local类");
                curLocal = new RuntimeVersion();
                curLocal.version = -100;
                curLocal.path = GetPath(PathType.Persistent, ILRuntimeMa.indirect);
            }

            if (serverVersion != null && curLocal.version < serverVersion.version)
            {
                Debug.Log("下载远程服务器资源");
                Debug.Log("服务版本: " + serverVersion.version + " 本地版本: " + curLocal.version);
                Debug.Log("把服务器的DLL信息全部加载下来,然后加载");
                List<string> temps = new List<string>();
                // The version file is written along with the binaries, so the next CheckDLL reads
                // the new number from persistent storage and does not download again.
                temps.Add(versionTxT);
                temps.Add(dllPdbName);
                temps.Add(dllName);
                yield return RemoteDownALL(temps);
                yield return LoadDLL(GetPath(PathType.Persistent, indirect));
            }
            else
            {
                Debug.Log("对比之后,选择加载本地DLL: " + curLocal.version + "  " + curLocal.path);
                yield return LoadDLL(curLocal.path);
            }
        }

        /// <summary>
        /// Downloads each named file from downUrl into persistentDataPath plus /Code/, one at a
        /// time, writing straight to disk through DownloadHandlerFile.
        /// </summary>
        IEnumerator RemoteDownALL(List<string> downFile)
        {
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < downFile.Count; i++)
            {
                UnityWebRequest wq = new UnityWebRequest(downUrl + downFile[i]);
                wq.downloadHandler = new DownloadHandlerFile(Application.persistentDataPath + indirect + downFile[i]);
                yield return wq.SendWebRequest();
                if (wq.result == UnityWebRequest.Result.ConnectionError)
                {
                    Debug.Log("尝试重新下载 " + downFile[i]);
                    // A connection error steps i back so the next pass requests the same file
                    // again, as many times as it takes. Other failures, such as HTTP errors, are
                    // not retried and the loop moves on.
                    i--;
                    continue;
                }
                Debug.Log("DLL保存路径: " + Application.persistentDataPath + indirect + downFile[i]);
            }
            Debug.Log("DLL覆盖本地完毕");
        }

        /// <summary>
        /// Set only by RemoteDownDLL and read by CheckDLL right after that coroutine finishes. It
        /// is left untouched when the request fails or returns no bytes.
        /// </summary>
        RuntimeVersion serverVersion;
        IEnumerator RemoteDownDLL()
        {
            yield return new WaitForEndOfFrame();
            byte[] versionByte = null;
            string s = string.Empty;

            UnityWebRequest wq = UnityWebRequest.Get(downUrl + versionTxT);
            yield return wq.SendWebRequest();
            CheckError(wq);
            versionByte = wq.downloadHandler.data;
            if (wq.result == UnityWebRequest.Result.Success && versionByte.Length != 0)
            {
                //获取服务器版本
                s = Encoding.UTF8.GetString(versionByte);
                s = s.Trim();
                serverVersion = JsonUtility.FromJson<RuntimeVersion>(s);
                serverVersion.path = downUrl;
            }
            wq.Dispose();
        }

        /// <summary>
        /// Expects path to end with a separator, because dllName and dllPdbName are appended as
        /// they are. A new AppDomain is created on every call and replaces the previous one.
        /// </summary>
        IEnumerator LoadDLL(string path)
        {
            yield return new WaitForEndOfFrame();
            appdomain = new AppDomain();
            string dllPath = path + dllName;
            UnityWebRequest wq = new UnityWebRequest(dllPath);
            wq.downloadHandler = new DownloadHandlerBuffer();
            yield return wq.SendWebRequest();
            CheckError(wq);
            byte[] dll = wq.downloadHandler.data;
            wq.Dispose();

            string dllPdbPath = path + dllPdbName;
            wq = new UnityWebRequest(dllPdbPath);
            wq.downloadHandler = new DownloadHandlerBuffer();
            yield return wq.SendWebRequest();
            CheckError(wq);
            byte[] pdb = wq.downloadHandler.data;

            try
            {
                dllStream = new MemoryStream(dll);
                pdbStream = new MemoryStream(pdb);
                appdomain.LoadAssembly(dllStream, pdbStream, new PdbReaderProvider());
            }
            catch (Exception e)
            {
                // A load failure is only logged; InitializeILRuntime and onComplete still run
                // afterwards.
                Debug.LogError("加载热更DLL失败更DLL  " + e.Message);
            }
            //注册委托
            InitializeILRuntime();

            //加载委托
            if (onComplete != null) onComplete();
        }

        void InitializeILRuntime()
        {
            // Lets hot-update code pass its Action delegates where Unity expects a UnityAction, by
            // wrapping the call. It is registered before Init runs so that Init can already hook
            // Unity events.
            appdomain.DelegateManager.RegisterDelegateConvertor<UnityAction>((act) =>
            {
                return new UnityAction(() => {
                    ((Action)act)();
                });
            });

            CallStatic("ILInit", "Init", "");
        }

        public void CallStatic(string className, string method, object arg)
        {
            // Invokes a static method of the given class in the HotFix_Project namespace, with no
            // instance. Before any load, appdomain is null and the call is skipped. Example:
            // CallStatic("ILInit", "Init", "") runs HotFix_Project.ILInit.Init.
            if(appdomain!=null)
                appdomain.Invoke("HotFix_Project." + className, method, null, arg);

        }

        /// <summary>
        /// Uses File APIs rather than UnityWebRequest. It creates the parent folder if absent and
        /// returns null when the file does not exist.
        /// </summary>
        RuntimeVersion ReadVersionTXT(string path)
        {
            RuntimeVersion vp = null;

            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            if (File.Exists(path))
            {
                //读取文档里面的内容
                vp = JsonUtility.FromJson<RuntimeVersion>(File.ReadAllText(path));
            }
            return vp;
        }
        /// <summary>
        /// Logs the url and error for any non-success result but does not stop the caller.
        /// </summary>
        static void CheckError(UnityWebRequest request)
        {
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError(request.url);
                Debug.LogError(request.error);
            }
        }


    }
}
