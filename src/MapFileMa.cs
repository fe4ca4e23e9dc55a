/*
 * Tracks map models by ab_file, fetches their asset bundles, and announces each ready model
 * through EventMa under DownCompleteModelArgs.EventId. DownloadModel reuses a finished model from
 * modelsDic. Otherwise DownloadModelHTTP builds a ModelHTTPPack, fills what it can from GetCache,
 * and queues the rest on MapDelayMa under the pack's guid. OnPack matches each response to its
 * pack by that guid and loads the bundle from memory. It then finishes that pack and every pack
 * that was waiting on the same URL in packCache. Completion always runs through IECompleteModel,
 * which sets downComplete before notifying.
 */
using BestHTTP;
using BestHTTP.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TorroNia;
using UnityEngine.Networking;

public class MapFileMa : Singleton<MapFileMa> {
    /// <summary>
    /// Keyed by MapModel.ToString(); models lists the same entries in insertion order.
    /// </summary>
    private Dictionary<string,MapModel> modelsDic = new Dictionary<string, MapModel>();
    public List<MapModel> models = new List<MapModel>();
    /// <summary>
    /// Packs are found by shop id or guid with linear scans.
    /// </summary>
    public List<ModelHTTPPack> packHTTPs = new List<ModelHTTPPack>();

    public string url = "https://models.example";

    /// <summary>
    /// Loaded objects keyed by full URL, filled by AddCache and GetCache.
    /// </summary>
    public Dictionary<string, object> urlObjDic = new Dictionary<string, object>();
    /// <summary>
    /// URLs that already have a request queued or in flight; further packs for such a URL wait in
    /// packCache instead.
    /// </summary>
    public Dictionary<string, string> urlCache = new Dictionary<string, string>();
    public Dictionary<string, List<ModelHTTPPack>> packCache = new Dictionary<string, List<ModelHTTPPack>>();

    /// <summary>
    /// Bundles built from response bytes, keyed by URL, so each URL's bytes are turned into a
    /// bundle at most once.
    /// </summary>
    private Dictionary<string, UnityEngine.AssetBundle> abDic = new Dictionary<string, UnityEngine.AssetBundle>();

    private MapFileMa() {
    }

    /// <summary>
    /// Throws KeyNotFoundException when no model was stored under ab.
    /// </summary>
    public MapModel GetModel(string ab) {
        return modelsDic[ab];
    }

    /// <summary>
    /// Ignores models with an empty key and keeps the first model stored for any key.
    /// </summary>
    public void SetModel(MapModel model) {
        if (string.IsNullOrEmpty(model.ToString())) {
            return;
        }

        if (modelsDic.ContainsKey(model.ToString())) {
            return;
        }

        models.Add(model);
        modelsDic.Add(model.ToString(), model);

    }

    public void DownloadModel(MapShopJson modelInfo) {
        MapModelInfo map = modelInfo.mapModelInfo;

        // Fills ab_file first, because the lookup key below is built from it.
        map.SetABFile();

        MapModel model = new MapModel();
        model.ab_file = map.ab_file;

        bool isContains = false;

        MapModel temp = null;

        // A stored model is reused even when unfinished, so the download below works on the same
        // instance. Only a finished one is announced directly.
        if (modelsDic.ContainsKey(model.ToString())) {
            MapModel mod = modelsDic[model.ToString()];

            if (mod.downComplete) {
                temp = mod;
               isContains = true;
            }
            model = mod; 
        }
        
        if (isContains) {
            //已存在 通知加载地图


            ModelHTTPPack p = new ModelHTTPPack();
            // This pack is not added to packHTTPs; it only carries the stored model to listeners.
            p.shopInfo = modelInfo;
            p.objModel = temp;
            EventMa.Notify<ModelHTTPPack>(DownCompleteModelArgs.EventId,p);
        }
        else {
            //下载模型
            DownloadModelHTTP(model, modelInfo);
        }
    }

    /// <summary>
    /// For an existing pack with the same shop id: if it is finished and has no buildLogo, it is
    /// announced again; if it is unfinished, it is rebuilt in place; in every other case nothing
    /// happens.
    /// </summary>
    public void DownloadModelHTTP(MapModel model,MapShopJson modelInfo) {

        bool isPack = false;
        int idx = 0;

        for (int i = 0; i < packHTTPs.Count; i++) {
            ModelHTTPPack httpPack = packHTTPs[i];
            if(httpPack.id == modelInfo.id) {
                if(httpPack.objModel.downComplete && httpPack.objModel.buildLogo == null) {
                    EventMa.Notify<ModelHTTPPack>(DownCompleteModelArgs.EventId, packHTTPs[i]);
                    return;
                }
                else if(!httpPack.objModel.downComplete) {
                    isPack = true;
                    idx = i;
                    break;
                } 

                return;
            }
        }

        // The guid is sent as a form field and used to match the response to this pack; a pack that
        // replaces an unfinished one keeps its guid, so the request already sent still finds it.
        string guid = isPack ? packHTTPs[idx].guid : System.Guid.NewGuid().ToString();

        ModelHTTPPack pack = new ModelHTTPPack();
        pack.guid = guid;

        List<string> urlArr = new List<string>();
        // The download URL is url with ab_file appended directly; no separator is inserted.
        urlArr.Add(url + model.ab_file);
        pack.count = 1;
        pack.objModel = model;
        // MapBuild loads the asset by this name, which is the file name without its extension.
        pack.objModel.abName = Path.GetFileNameWithoutExtension(model.ab_file) ;
        pack.shopInfo = modelInfo;
        pack.id = modelInfo.id;

        StringComparison cm = StringComparison.CurrentCultureIgnoreCase;
        for (int i = 0; i < urlArr.Count; i++) {
            string u = urlArr[i];
            string suff = TorroNia.StringTool.SubstringEnd(u, ".");
            string fn = Path.GetFileName(u);
            object o = GetCache(u, fn);

            // Only a cached object whose suffix matches "ab", ignoring case, counts. If it is not
            // an AssetBundle, it is used as the build prefab. Its slot is nulled so the request
            // loop skips it, while count still includes it.
            if (o != null && "ab".Equals(suff, cm)) {
                model.assetBundle = o as UnityEngine.AssetBundle;
                if(model.assetBundle == null) {
                    model.buildPrefab = o as UnityEngine.GameObject;
                }
                pack.counter++;
                urlArr[i] = null;
            }

        }

        pack.count = urlArr.Count;
        pack.objModel = model;
        pack.shopInfo = modelInfo;
        pack.id = modelInfo.id;

        // An unfinished pack found earlier is overwritten only when its index idx is above 0;
        // otherwise the new pack is appended.
        if (idx > 0 & isPack) {
            packHTTPs[idx] = pack;
        }
        else {
            packHTTPs.Add(pack);
        }

        //存在全部  void 直接加载一次
        if(pack.count == pack.counter) {
            // Every URL was answered from cache, so completion starts without any request.
            pack.isDown = true;
            CoroutineTool.I.StartCoroutine(IECompleteModel(pack));
            return;
        }

        /// 不存在就进行请求
        for (int i = 0; i < urlArr.Count; i++) {
            if (urlArr[i] != null) {
                string _url = urlArr[i];
                // The URL is already requested, so this pack waits in packCache and OnPack
                // finishes it with the same bundle.
                if (urlCache.ContainsKey(_url)) {
                    if (packCache.ContainsKey(_url)) {
                        packCache[_url].Add(pack);
                    }
                    else {
                        List<ModelHTTPPack> packs = new List<ModelHTTPPack>();
                        packs.Add(pack);
                        packCache.Add(_url, packs);
                    }
                    continue;
                }

                if (!urlCache.ContainsKey(_url)) {
                    urlCache.Add(_url, _url);
                }
                // The guid goes with the request as a form field, and OnPack uses it to find this
                // pack.
                MapDelayMa.I.Add(new Uri(_url), guid, OnPack);
            }
        }
    }

    private void OnPack(HTTPRequest originalRequest, HTTPResponse response) {
        // On failure the pooled request goes back to the pool and its URL leaves urlCache, so the
        // next pack for it requests it again; the pack's counter is not advanced.
        if(response == null) {
            if (originalRequest == null) {
                return;
            }
            UnityEngine.Debug.LogError("没有 " + originalRequest.Uri + "  " + originalRequest.State.ToString() + "  " + originalRequest.Exception + "   ");
            urlCache.Remove(originalRequest.Uri + "");
            if (MapDelayMa.I != null) {
                MapDelayMa.I.circleRequest.Enqueue(originalRequest);
            }
            return;
        }
        // Reads back the guid form field that MapDelayMa.Update added to the request.
        var formFields = originalRequest.GetFormFields();
        string guid = string.Empty;
        foreach (var item in formFields) {
            if(item.Name == "guid") {
                guid = item.Text;
                break;
            }
        }

        ModelHTTPPack pack = null;

        // The first pack with this guid takes the response, and its counter advances.
        for (int i = 0; i < packHTTPs.Count; i++) {
            if(packHTTPs[i].guid == guid) {
                pack = packHTTPs[i];
                pack.counter++;
                break;
            }
        }

        if(pack == null) {
            return;
        }

        string _url = originalRequest.Uri + "";
        string suff = TorroNia.StringTool.SubstringEnd(_url, ".");
        string fn = Path.GetFileName(_url);

        StringComparison cm = StringComparison.CurrentCultureIgnoreCase;
        byte[] datas = response.Data;

        // A cached bundle is reused. Otherwise the bytes are loaded once per URL through abDic and
        // also recorded in urlObjDic.
        if ("ab".Equals(suff, cm)) {
            UnityEngine.AssetBundle ab = GetCache(_url, fn) as UnityEngine.AssetBundle;
            if(ab != null) {
                pack.objModel.assetBundle = ab;
            }
            else {
                if (datas.Length == 0) {
                    UnityEngine.Debug.LogError("AB包不存在 " + _url);
                    return;
                }
                //加载ab
                if (abDic.ContainsKey(_url)) {
                    ab = abDic[_url];
                }
                else {
                    ab = UnityEngine.AssetBundle.LoadFromMemory(datas);
                    abDic.Add(_url, ab);
                    AddCache(_url, ab);
                }
            }
            pack.objModel.assetBundle = ab;
            // Example: with count 1, a matched bundle response leaves counter at 2, one step at
            // the guid match and one here, so the test below passes.
            pack.counter++;

        }
        // isDown ensures each pack starts completion once; a repeat only logs.
        if (pack.counter >= pack.count) {
            if (pack.isDown) {
                UnityEngine.Debug.LogError("又调用我一次: " + pack.shopInfo.store_name);
                return;
            }

            pack.isDown = true;

            CoroutineTool.I.StartCoroutine(IECompleteModel(pack));
        }

        // Returns the pooled request so MapDelayMa can send the next entry.
        if (MapDelayMa.I != null) {
            MapDelayMa.I.circleRequest.Enqueue(originalRequest);
        }

        // Packs that waited on this URL get the same bundle, are marked complete outright, and are
        // announced. The entry is removed first, so each waiting pack is handled once.
        if (packCache.ContainsKey(_url)) {
            List<ModelHTTPPack> cachePack = packCache[_url];
            packCache.Remove(_url);
            for (int i = 0; i < cachePack.Count; i++) {
                ModelHTTPPack _pack = cachePack[i];
                MapModel _model = _pack.objModel;
                _pack.isDown = true;
                _pack.counter = _pack.count;
                _model.assetBundle = pack.objModel.assetBundle;

                CoroutineTool.I.StartCoroutine(IECompleteModel(_pack));
            }
        }
    }


    private void Analysis() {
    }

    /// <summary>
    /// Null objects are rejected, and the first object stored for a URL is kept.
    /// </summary>
    public void AddCache(string url,object o) {
        if (o == null) {
            UnityEngine.Debug.LogError("url 地址为空 ");
            return;
        }
        if (!urlObjDic.ContainsKey(url)) {
            urlObjDic.Add(url, o);
        }
    }

    /// <summary>
    /// Objects registered ahead of time, keyed by lower-case file name; GetCache checks these
    /// before anything else.
    /// </summary>
    public Dictionary<string, object> commonPrefab = new Dictionary<string, object>();

    /// <summary>
    /// Looks in commonPrefab, then urlObjDic, then a file under persistentDataPath/Map, then
    /// StreamingAssets/Map. Every step runs synchronously on the calling thread, and every found
    /// bundle is stored in urlObjDic by url.
    /// </summary>
    public object GetCache(string url,string fileName) {
        // Lower-casing makes the commonPrefab lookup ignore the case of the file name.
        string key = fileName.ToLower();
        if (commonPrefab.ContainsKey(key)) {
            return commonPrefab[key];
        }

        UnityEngine.Debug.LogError("缓存中没有找到该模型: " + key  + "  完整地址: " + url);

        if (urlObjDic.ContainsKey(url)) {
            return urlObjDic[url];
        }

        //读取缓存
        string path = UnityEngine.Application.persistentDataPath + "/Map/" + fileName;
        if (File.Exists(path)) {
            UnityEngine.AssetBundle assetBundle = UnityEngine.AssetBundle.LoadFromFile(path);
            urlObjDic[url] = assetBundle;
            return assetBundle;
        }

        //读取StreamingAsset
        string uri = UnityEngine.Application.streamingAssetsPath + "/Map/" + fileName;
        // Loads the bundle from StreamingAssets through UnityWebRequest; the loop below polls it
        // until it is done.
        UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(uri);
        var temp = request.SendWebRequest();
        float t = UnityEngine.Time.realtimeSinceStartup;
        // Busy-waits on the main thread for at most 20 seconds of real time.
        while (!temp.isDone) {
            // A timeout returns null without storing anything, so a later call tries again.
            if(UnityEngine.Time.realtimeSinceStartup - t >= 20) {
                return null;
            }

        }

        DownloadHandlerAssetBundle handler = request.downloadHandler as DownloadHandlerAssetBundle;

        UnityEngine.Debug.Log("读取Streaming目录的缓存AB " + fileName +  " 包: " + handler.assetBundle);

        // The result is stored even when it is null.
        urlObjDic[url] = handler.assetBundle;

        if (handler.assetBundle == null) {

            // On Android only, a failed web load is retried with AssetBundle.LoadFromFile on the
            // same path. An exception is logged and the null result is returned.
            if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
                try {
                    //尝试加载老版本的AB包
                    UnityEngine.AssetBundle assetBundle = UnityEngine.AssetBundle.LoadFromFile(uri);
                    urlObjDic[url] = assetBundle;
                    UnityEngine.Debug.Log("尝试File API 读取 " + assetBundle);
                    return assetBundle;
                } catch (Exception e) {
                    UnityEngine.Debug.LogError("GetCache函数报错:" + e.Message);
                }
            }
        }

        return handler.assetBundle;
    }

    /// <summary>
    /// Each step is separated by a fixed update. downComplete is set before the event, so listeners
    /// and later DownloadModel calls see the model as finished.
    /// </summary>
    private IEnumerator IECompleteModel(ModelHTTPPack pack) {
        yield return new UnityEngine.WaitForFixedUpdate();
        pack.objModel.downComplete = true;
        yield return new UnityEngine.WaitForFixedUpdate();
        EventMa.Notify<ModelHTTPPack>(DownCompleteModelArgs.EventId, pack);
        yield return new UnityEngine.WaitForFixedUpdate();
    }

    /// <summary>
    /// count is the number of URLs the model needs, counter is the number received or found in
    /// cache, and isDown marks that completion has started.
    /// </summary>
    public class ModelHTTPPack {//模型HTTP包
        public int id;
        public string guid;
        public int count;
        public int counter;
        public bool isDown;
        public MapModel objModel;
        public MapShopJson shopInfo;
    }
}

public class DownCompleteModelArgs : BaseEventArgs {
    public DownCompleteModelArgs() {
    }
    /// <summary>
    /// The type's hash code serves as the event key for every Notify call in this class; it stays
    /// the same for the life of the process.
    /// </summary>
    public static readonly int EventId = typeof(DownCompleteModelArgs).GetHashCode();
}
