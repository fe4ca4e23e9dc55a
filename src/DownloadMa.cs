/*
 * Keeps the asset bundles in the persistent folder current with a server by comparing version
 * records and per-file md5 values. InitPath must run first to fill the path fields. Launch then
 * runs CheckVersion, which picks the newer local record from the persistent or streaming folder
 * and loads its file map. Next, Download fetches the server's version, map and name list, and
 * saves every changed or missing bundle along with an updated map. Finally, DownloadABName
 * rebuilds the bundle name list. The steps share state only through static fields, and listeners
 * are told of progress through OnCheckLocalVersion, OnFileComplete and OnComplete.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using TorroNia;

/// <summary>
/// AB包下载更新管理处理
/// </summary>
public class DownloadMa : MaMono<DownloadMa>
{
    /// <summary>
    /// 默认路径
    /// </summary>
    public static string serverUnityUrl = "http://203.0.113.10:80/unity/";

    /// <summary>
    /// Server.txt holds a version record parsed as key=value lines into ServerVersion; Version.txt
    /// holds one name:md5:size line per bundle; Name.txt holds comma-separated bundle names.
    /// </summary>
    public static string serverFile = "Server.txt";
    public static string versionFile = "Version.txt";
    public static string abNameFile = "Name.txt";

    /// <summary>
    /// 本地文件映射
    /// </summary>
    public static Dictionary<string, ABFileInfo> localAssetMap = new Dictionary<string, ABFileInfo>();

    /// <summary>
    /// 服务器文件映射
    /// </summary>
    public static Dictionary<string, ABFileInfo> serverAssetMap = new Dictionary<string, ABFileInfo>();

    /// <summary>
    /// 下载文件列表
    /// </summary>
    public static Dictionary<string, ABFileInfo> downFileList = new Dictionary<string, ABFileInfo>();

    /// <summary>
    /// 包含的AB文件
    /// </summary>
    public static List<string> abNames = new List<string>();

    /// <summary>
    /// Writing without a byte-order mark keeps the first bundle name or map entry free of a leading
    /// BOM character when the files are read back.
    /// </summary>
    private static Encoding UTF8NoBom = new UTF8Encoding(false);
    /// <summary>
    /// 持久保存路径
    /// </summary>
    public static string perABNameFile = string.Empty;
    /// <summary>
    /// 默认保存路径
    /// </summary>
    public static string streamingABNameFile = string.Empty;
    /// <summary>
    /// These pairs point to the same file name under the persistent and the streaming AB folder,
    /// and CheckVersion reads both copies to decide which is newer.
    /// </summary>
    public static string perServerFile = string.Empty;
    public static string streamingServerFile = string.Empty;
    public static string perVersionFile = string.Empty;
    public static string streamingVersionFile = string.Empty;

    /// <summary>
    /// Folder roots that CheckVersion copies into ServerVersion.abDir and then into selectPath.
    /// </summary>
    public static string streamingDir = string.Empty;
    public static string perDir = string.Empty;

    /// <summary>
    /// One parsed Server.txt record, plus the location it came from, filled in by CheckVersion.
    /// </summary>
    public class ServerVersion
    {
        /// <summary>
        /// Compared as a number to decide whether to update, and also printed into the server
        /// folder name in Download.
        /// </summary>
        public float Version;
        /// <summary>
        /// ab包路径
        /// </summary>
        public string AssetPath;
        /// <summary>
        /// Path of the Version.txt map that belongs to this copy; CheckVersion reads it into
        /// localAssetMap.
        /// </summary>
        public string path;
        /// <summary>
        /// Folder holding this copy's bundles; becomes selectPath when this copy is chosen.
        /// </summary>
        public string abDir;
        /// <summary>
        /// Records which folder this copy came from; it is copied to downSelect when this copy is
        /// chosen.
        /// </summary>
        public DownPathSelect selectPath;

        /// <summary>
        /// Only the version number is shown, followed by two spaces.
        /// </summary>
        public override string ToString()
        {
            return Version.ToString() + "  ";
        }
    }

    /// <summary>
    /// Sub-folder name joined to every local root, so all bundle files sit under an AB directory.
    /// </summary>
    public static string indirect = "/AB/";

    /// <summary>
    /// One line of a Version.txt map; the md5 value alone decides whether a bundle is downloaded
    /// again.
    /// </summary>
    public class ABFileInfo
    {
        /// <summary>
        /// Same text as the dictionary key it is stored under.
        /// </summary>
        public string name;

        public string md5;

        /// <summary>
        /// 大小为KB
        /// </summary>
        public string size;
    }

    /// <summary>
    /// Builds all persistent and streaming paths from Unity's folder roots; call it before any
    /// coroutine here, because those coroutines read the paths and the fields start empty.
    /// </summary>
    public static void InitPath()
    {
        perABNameFile = Application.persistentDataPath + indirect + abNameFile;
        streamingABNameFile = Application.streamingAssetsPath + indirect + abNameFile;

        perServerFile = Application.persistentDataPath + indirect + serverFile;
        streamingServerFile = Application.streamingAssetsPath + indirect + serverFile;

        perVersionFile = Application.persistentDataPath + indirect + versionFile;
        streamingVersionFile = Application.streamingAssetsPath + indirect + versionFile;

        perDir = Application.persistentDataPath + indirect;
        streamingDir= Application.streamingAssetsPath + indirect;

        StringBuilder sb = new StringBuilder();
        sb.AppendLine("perABNameFile: " + perABNameFile);
        sb.AppendLine("streamingABNameFile: " + streamingABNameFile);

        sb.AppendLine("perServerFile: " + perServerFile);
        sb.AppendLine("streamingServerFile: " + streamingServerFile);

        sb.AppendLine("perVersionFile: " + perVersionFile);
        sb.AppendLine("streamingVersionFile: " + streamingVersionFile);
        sb.AppendLine("perDir: " + perDir);
        sb.AppendLine("streamingDir: " + streamingDir);
        sb.AppendLine("初始化路径完毕" );
    }

    /// <summary>
    /// Defers to the base class Awake.
    /// </summary>
    protected void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Raised at the end of CheckVersion, after localVersion, selectPath and localAssetMap are set.
    /// </summary>
    public static event System.Action OnCheckLocalVersion;

    /// <summary>
    /// Raised once per bundle saved in Download, with the bundle name and a bundle loaded from the
    /// downloaded bytes.
    /// </summary>
    public static event System.Action<string, AssetBundle> OnFileComplete;

    /// <summary>
    /// Raised by Launch after the download and the name reload finish, whether or not any file
    /// changed.
    /// </summary>
    public static event System.Action OnComplete;

    /// <summary>
    /// 读取配置文件,编辑模式下不需要启动
    /// </summary>
    /// <returns></returns>
    public static IEnumerator LoadConfig()
    {
        // Waits one fixed step before reading the name list.
        yield return new WaitForFixedUpdate();
        yield return DownloadABName();
        if (abNames.Count == 0 && TorroNia.ResourcesMa.loadType == TorroNia.PD.ELoadType.AB)
        {
           // Falls back to the Name.txt location that ResourcesMa.GetPath gives, splitting it on
           // commas the same way.
           string asstPath= TorroNia.ResourcesMa.GetPath( abNameFile );
            UnityWebRequest request = UnityWebRequest.Get(asstPath);
            yield return request.SendWebRequest();
            string txt = request.downloadHandler.text;
            abNames.AddRange(txt.Split(','));
        }
     }

    /// <summary>
    /// 启动检测版本更新
    /// </summary>
    /// <returns></returns>
    public static IEnumerator Launch()
    {
        // CheckVersion must run first: Download compares against the localVersion and
        // localAssetMap that it sets.
        yield return CheckVersion();
        yield return Download();
        // Runs after Download so that a Name.txt just saved in the persistent folder replaces the
        // old list.
        yield return DownloadABName();

        if (OnComplete != null)
        {
            OnComplete();
        }
    }

    private static IEnumerator DownloadABName()
    {
        // The list is rebuilt from scratch on every call.
        abNames.Clear();
        string txt = string.Empty;
        // A persistent Name.txt written by an earlier download takes priority over the one shipped
        // in streaming assets.
        if (File.Exists(perABNameFile))
        {
            txt = File.ReadAllText(perABNameFile, UTF8NoBom);
        }
        else
        {
            // On iPhone and macOS the streaming folder is a plain directory readable with the File
            // API; other platforms read it through UnityWebRequest, which Android needs because
            // streaming assets there sit inside the package.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                txt = File.ReadAllText(streamingABNameFile , UTF8NoBom);
                
            }
            else
            {
                UnityWebRequest request = UnityWebRequest.Get(streamingABNameFile);
                yield return request.SendWebRequest();
                txt = request.downloadHandler.text;
            }
        }
        // Split always returns at least one element, so empty text adds a single empty name, and a
        // trailing comma adds an empty last entry.
        abNames.AddRange(txt.Split(','));
    }

    /// <summary>
    /// 下载Ab资源
    /// </summary>
    /// <returns></returns>
    public static IEnumerator Download()
    {
        ServerVersion server = null;
        // The root Server.txt on the server names the newest version.
        UnityWebRequest request = UnityWebRequest.Get(serverUnityUrl + serverFile);
        yield return request.SendWebRequest();
        CheckError(request);
        if (request.result == UnityWebRequest.Result.Success)
        {
            //分析Server版本号
            server = RefLineToObjectTool.AnalyzeTxt<ServerVersion>(request.downloadHandler.text, '=');
        }
        // Stops when the server has no record, or when the local version is the same or newer. For
        // example, local 2 against server 2 downloads nothing. A null localVersion means an empty
        // client, so any server version goes ahead.
        if (server == null || (localVersion != null && localVersion.Version >= server.Version))
        {
            if (server == null)
            {
                UnityEngine.Debug.LogError("服务器不存在Server.txt " + serverUnityUrl + serverFile);
            }
            UnityEngine.Debug.Log(" 客户端Server版本大于服务器,不做任何处理 ");
            yield break;
        }

        // Each version has its own folder named by the version number; for example, version 3
        // gives serverUnityUrl + "3" + "/Version.txt".
        string serverAssetPath = serverUnityUrl + server.Version;
        string versionFilePath = serverAssetPath + "/" + versionFile;
        if (localVersion != null)
        {
            UnityEngine.Debug.Log("客户端版本: " + localVersion.Version);
        }
        if (server != null)
        {
            UnityEngine.Debug.Log("服务器版本: " + server.Version);
        }
        UnityEngine.Debug.Log("下载MAP文件: " + versionFilePath);
        request = UnityWebRequest.Get(versionFilePath);
        yield return request.SendWebRequest();
        CheckError(request);
        if (request.result != UnityWebRequest.Result.Success)
            yield break;
        // Fills serverAssetMap with the md5 and size of every bundle in the new version.
        AnalyzeMapTxt(request.downloadHandler.text, serverAssetMap);

        string abName = serverAssetPath + "/" + abNameFile;
        request = UnityWebRequest.Get(abName);
        yield return request.SendWebRequest();
        CheckError(request);
        if (request.result != UnityWebRequest.Result.Success)
            yield break;
        //保存Name
        SaveFile(request.downloadHandler.data, abNameFile);
        // Fills downFileList with every server bundle that is missing locally or whose md5
        // differs.
        CheckAssetVersion();
        StringBuilder sb = new StringBuilder();
        bool isDownError = false;
        // Files are fetched one at a time. After each success, the bundle, its entry in
        // localAssetMap and the whole map file are written, so the map on disk matches what has
        // been saved so far.
        foreach (var item in downFileList)
        {
            string filePath = serverAssetPath + "/" + item.Key;
            request = UnityWebRequest.Get(new System.Uri(filePath));
            yield return request.SendWebRequest();
            CheckError(request);
            // Any error string counts as a failure. The loop carries on with the remaining files
            // and only flags the run.
            if (request.isNetworkError || request.error != null)
            {
                UnityEngine.Debug.LogError("文件下载出错:" + filePath + request.error);//获取失败的话报错
                isDownError = true;
            }
            else
            {
                sb.AppendLine("下载成功: " + item.Key);
                SaveFile(request.downloadHandler.data, item.Key);
                localAssetMap[item.Key] = item.Value;
                SaveMapFile(localAssetMap);
                if (OnFileComplete != null)
                {
                    // The bundle is only loaded from memory when a listener is attached.
                    OnFileComplete(item.Key, AssetBundle.LoadFromMemory(request.downloadHandler.data));
                }
            }
            // Waits a frame between files.
            yield return new WaitForEndOfFrame();
        }
        //有文件下载失败,不保存Server版本,下次启动重新下载
        if (isDownError)
        {
            // Even after a failure, bundles are loaded from the persistent folder, where the
            // successful files were just saved.
            selectPath = perDir;
            yield break;
        }

        // Server.txt is fetched again and written last, so the persistent copy shows the new
        // version only when every bundle arrived.
        string perServer = Application.persistentDataPath + "/AB/" + serverFile;
        request = new UnityWebRequest(serverUnityUrl + serverFile);
        // DownloadHandlerFile streams the response directly to perServer.
        request.downloadHandler = new DownloadHandlerFile(perServer);
        yield return request.SendWebRequest();
        CheckError(request);
        // Errors while checking or writing the file are logged and do not stop the coroutine.
        try
        {
            if (!File.Exists(perServer))
            {
                UnityEngine.Debug.Log("Server.txt文件不存在");
                FileStream fs = File.Create(perServer);
                fs.Write(request.downloadHandler.data, 0, request.downloadHandler.data.Length);
                fs.Close();
                fs.Dispose();
            }
            else
            {
                UnityEngine.Debug.Log("保存成功" + perServer);
            }
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError("保存Server版本文件错误 " + e.Message);
        }
        // The downloaded version is now the local one: the bundles load from the persistent folder.
        selectPath = perDir;
    }
    /// <summary>
    ///首包服务器版本 Server.txt 和 长连接 Version.txt 版本最新
    ///读取 Version.txt persistent优先读取 读取 Server.txt 读取 StreamingAsset中的 Server.txt 
    ///两个Server比较获取谁的版本号较大
    /// </summary>
    /// <returns></returns>
    public static IEnumerator CheckVersion()
    {
        // Cleared first so the map loaded below replaces, rather than adds to, entries from an
        // earlier check.
        localAssetMap.Clear();
        ServerVersion perVersionO = null;
        ServerVersion streamVersionO = null;
        localVersion = null;
        UnityWebRequest request;
        {
            // Tries the persistent Server.txt through UnityWebRequest first, then falls back to
            // File.ReadAllText; if both fail, the error is logged and perVersionO stays null.
            request = UnityWebRequest.Get(perServerFile);
            yield return request.SendWebRequest();
            if (request.result == UnityWebRequest.Result.Success)
            {
                perVersionO = RefLineToObjectTool.AnalyzeTxt<ServerVersion>(request.downloadHandler.text, '=');
                perVersionO.path = perVersionFile;
                perVersionO.abDir= perDir;
                perVersionO.selectPath = DownPathSelect.Persistent;
            }
            else
            {
                CheckError(request);
                try
                {
                    string txt = File.ReadAllText(perServerFile);
                    perVersionO = RefLineToObjectTool.AnalyzeTxt<ServerVersion>(txt, '=');
                    perVersionO.path = perVersionFile;
                    perVersionO.abDir = perDir;
                    perVersionO.selectPath = DownPathSelect.Persistent;
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError("  " + e.Message);
                }
            }
            // GetContent leaves its result in tempContent, which is read right after the yield.
            yield return GetContent(streamingServerFile);
            string txt2 = tempContent;
            if (!string.IsNullOrEmpty(txt2))
            {
                streamVersionO = RefLineToObjectTool.AnalyzeTxt<ServerVersion>(txt2, '=');
                streamVersionO.path = streamingVersionFile;
                streamVersionO.abDir = streamingDir;
                streamVersionO.selectPath = DownPathSelect.Streaming;
            }
            else
            {
                CheckError(request);
            }
        }
        // Picks whichever copy exists; if both exist, the higher version wins and a tie goes to
        // streaming. For example, persistent 3 against streaming 2 picks persistent, while 2
        // against 2 picks streaming.
        if (perVersionO == null)
        {
            localVersion = streamVersionO;
        }
        else if (streamVersionO == null)
        {
            localVersion = perVersionO;
        }
        else
        {
            localVersion = perVersionO.Version > streamVersionO.Version ? perVersionO : streamVersionO;
        }
        // With no record anywhere the client counts as empty: bundles will live in the persistent
        // folder, and everything must come from the server.
        if (localVersion == null)
        {
            UnityEngine.Debug.Log("客户端是空包");
            selectPath = perDir;
            downSelect = DownPathSelect.Server;
        }
        else
        {
            selectPath = localVersion.abDir;
            downSelect = localVersion.selectPath;
            // Loads the chosen copy's Version.txt so that Download compares the server md5 values
            // against the files this copy actually holds.
            yield return GetContent(localVersion.path);
            AnalyzeMapTxt(tempContent, localAssetMap);
        }
        // Waits one frame before notifying listeners.
        yield return 0;
        if (OnCheckLocalVersion != null)
        {
            OnCheckLocalVersion();
        }
    }


    /// <summary>
    /// 保存文件
    /// </summary>
    /// <param name="data">二进制流</param>
    /// <param name="fileName">文件名</param>
    public static void SaveFile(byte[] data, string fileName)
    {
        // Creates the AB folder on first save.
        if (!Directory.Exists(Application.persistentDataPath + indirect))
        {
            Directory.CreateDirectory(Application.persistentDataPath + indirect);
        }
        // Both paths are made absolute before comparing, so a name such as "../x" that resolves
        // outside the AB folder is refused with a log and nothing is written.
        string baseDir = Path.GetFullPath(Application.persistentDataPath + indirect);
        string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
        if (!fullPath.StartsWith(baseDir, System.StringComparison.Ordinal))
        {
            UnityEngine.Debug.LogError("文件路径不在AB目录内: " + fileName);
            return;
        }
        // File.Create overwrites any existing file of that name.
        FileStream fs = File.Create(fullPath);
        fs.Write(data, 0, data.Length);
        fs.Close();
    }

    /// <summary>
    /// 保存Map文件
    /// </summary>
    /// <param name="map"></param>
    public static void SaveMapFile(Dictionary<string, ABFileInfo> map)
    {
        // Writes one name:md5:size line per entry, the same format AnalyzeMapTxt parses, and
        // replaces the persistent Version.txt completely.
        StringBuilder sb = new StringBuilder();
        foreach (var item in map)
        {
            sb.AppendLine(string.Format("{0}:{1}:{2}", item.Key, item.Value.md5, item.Value.size));
        }
        string content = sb.ToString();
        using (FileStream file = File.Create(perVersionFile))
        {
            using (StreamWriter sw = new StreamWriter(file, UTF8NoBom))
            {
                try
                {
                    sw.Write(content);
                    sw.Close();
                    file.Close();
                    file.Dispose();
                }
                catch (IOException e)
                {
                    UnityEngine.Debug.LogError(e.Message);
                }
            }
        }
    }

    /// <summary>
    /// 解析Version.txt
    /// </summary>
    /// <param name="text"></param>
    /// <param name="map"></param>
    private static void AnalyzeMapTxt(string text, Dictionary<string, ABFileInfo> map)
    {
        // Null or empty text leaves the map unchanged.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        // Splitting on both CRLF and LF accepts maps written on either platform; blank lines, such
        // as the one after a final newline, are skipped by the name check below.
        foreach (var item in text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None))
        {
            // For example, "a.ab:12ff:40" gives name "a.ab", md5 "12ff" and size "40".
            string[] arr = item.Split(':');
            if (!string.IsNullOrEmpty(arr[0]))
            {
                ABFileInfo fileInfo = new ABFileInfo();
                fileInfo.name = arr[0];
                fileInfo.md5 = arr[1];
                fileInfo.size = arr[2];
                // Add throws if the name repeats in the text or is already in the map.
                map.Add(arr[0], fileInfo);
            }
        }
    }

    /// <summary>
    /// 检查资源版本
    /// </summary>
    private static void CheckAssetVersion()
    {
        // For each server entry, scans the local map for the same name. A different md5 queues the
        // file, an equal md5 marks it present, and no match queues it as new. For example, server
        // {a:1, b:2} against local {a:1, b:3} queues only b.
        bool exists = false;
        foreach (var item in serverAssetMap)
        {
            exists = false;
            foreach (var item1 in localAssetMap)
            {
                if (item1.Key == item.Key && item1.Value.md5 != item.Value.md5) //文件名相同但是md5不同
                {
                    exists = true;
                    downFileList.Add(item.Key, item.Value);
                    break;
                }
                else if (item1.Key == item.Key && item1.Value.md5 == item.Value.md5)    //已经存在
                {
                    exists = true;
                }
            }
            if (!exists)
            {
                downFileList.Add(item.Key, item.Value);
            }
        }
    }
    /// <summary>
    /// Only logs the URL and error; callers still check the result themselves.
    /// </summary>
    private static void CheckError(UnityWebRequest request)
    {
        if (request.result != UnityWebRequest.Result.Success)
        {
            UnityEngine.Debug.LogError(request.url);
            UnityEngine.Debug.LogError(request.error);
        }
    }

    /// <summary>
    /// 获取文本内容
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private static IEnumerator GetContent(string path)
    {
        // Waits a frame, reads with UnityWebRequest, and falls back to the File API when that
        // returns no text. The result goes into the shared tempContent field rather than being
        // returned.
        yield return null;
        UnityWebRequest request = UnityWebRequest.Get(path);
        yield return request.SendWebRequest();
        tempContent = request.downloadHandler.text;
        if (string.IsNullOrEmpty(tempContent))
        {
            try
            {
                tempContent = File.ReadAllText(path, UTF8NoBom);
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.LogError("使用File API 读取报错: " + path + "   " + tempContent);
                UnityEngine.Debug.LogError("streamingAssetsPath路径: " + Application.streamingAssetsPath);
                UnityEngine.Debug.LogError("persistentDataPath路径: " + Application.persistentDataPath);
            }
        }
    }

    /// <summary>
    /// Set by CheckVersion; null means no local record, which Download treats as always needing the
    /// server version.
    /// </summary>
    public static ServerVersion localVersion;
    //选中的路径
    public static string selectPath = string.Empty;

    /// <summary>
    /// Where bundles come from: persistent folder, streaming folder, or the server for an empty
    /// client.
    /// </summary>
    public enum DownPathSelect
    {
        Persistent,
        Streaming,
        /// <summary>
        /// 选择服务器
        /// </summary>
        Server
    }

    /// <summary>
    /// Set by CheckVersion from the chosen copy, or to Server when there is none.
    /// </summary>
    public static DownPathSelect downSelect = DownPathSelect.Streaming;

    /// <summary>
    /// Holds GetContent's output until the caller reads it, so overlapping GetContent calls would
    /// overwrite each other's result.
    /// </summary>
    private static string tempContent = string.Empty;
}
