/*
 * Sends requests to a game server through BestHTTP and routes each response to the caller's
 * callback. Each send copies and clears the caller's field dictionary, stores an HTTPSendPack in a
 * 500-slot ring at addIndex and tags the request with a sendIndex form field. OnResponse reads
 * that field to find the pack, parses the body with LitJson and calls its mapper. SendHTTP and
 * SendTexture sign through AddSign with token and userId, which the login handlers set. Both also
 * offer each path to CheckRedirect, where a configured static method can take the pack in place of
 * the network. Textures are downloaded with UnityWebRequest and cached by URL.
 */
using BestHTTP;
using BestHTTP.Forms;
using BestHTTP.JSON.LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using TorroNia;
using UnityEngine;
using UnityEngine.Networking;

namespace Ma
{
    /// <summary>
    /// Pairs an outgoing request with its ring slot and callback, so OnResponse or a redirect hook
    /// can reach the callback again.
    /// </summary>
    public class HTTPSendPack
    {
        /// <summary>
        /// Slot in responseAry, 0 to 499, also sent to the server as the sendIndex field.
        /// </summary>
        public int index;
        public HTTPRequest request;
        /// <summary>
        /// 映射方法
        /// </summary>
        public Action<JsonData> mapper;
        public Dictionary<string, string> from;
        /// <summary>
        /// When true, OnResponse skips JSON parsing and calls mapper with null.
        /// </summary>
        public bool isNotJsonMap;
    }
    /// <summary>
    /// Optional settings for SendHTTP; its flag is copied onto the pack.
    /// </summary>
    public class SendOptional
    {
        public bool isNotJsonMap;
    }

    public class HTTPMa : MaMono<HTTPMa>
    {
        /// <summary>
        /// Base address; Init may replace it, and each send appends "/" if missing, so base "x" and
        /// path "api/a" give "x/api/a".
        /// </summary>
        [HideInInspector]
        public string url = "http://server.example/";
        /// <summary>
        /// Only its Length (500) is read here, as the point where addIndex wraps back to 0.
        /// </summary>
        [HideInInspector]
        public HTTPRequest[] requestAry = new HTTPRequest[500];
        /// <summary>
        /// Pending packs indexed by addIndex. A slot is nulled when its response arrives or a
        /// redirect hook takes it, and is overwritten when the counter comes round to it again.
        /// </summary>
        [HideInInspector]
        public HTTPSendPack[] responseAry = new HTTPSendPack[500];
        [HideInInspector]
        public int addIndex = 0;
        /// <summary>
        /// Set by the LoginMa handlers; AddSign sends both values and hashes userId into apiSign.
        /// </summary>
        public string token = "token";
        public string userId = "userId";
        /// <summary>
        /// When true, AddSign logs the user id, time stamp and signature.
        /// </summary>
        bool isDebug = false;
        List<Type> redirects = new List<Type>();
        /// <summary>
        /// Raw body text of the last response OnResponse handled; it is kept after the callback
        /// returns.
        /// </summary>
        [HideInInspector]
        public string returnJson;
        /// <summary>
        /// When true, SendHTTP logs the final URL, but only in the Windows editor.
        /// </summary>
        public bool isTest = false;
        /// <summary>
        /// 存储图片集
        /// </summary>
        public Dictionary<string, Texture> textureDic = new Dictionary<string, Texture>();
        /// <summary>
        /// Takes the base url from the framework singleton when it is a GameInit, then marks the
        /// manager initialised.
        /// </summary>
        public override void Init()
        {
            var m = SingletonMono<GameFrameWorkMa>.I as GameInit;
            if (m != null)
            {
                url = m.url;
            }
            isInit = true;
        }
        /// <summary>
        /// Always POST, with no AddSign fields and no redirect check. Fields are copied before the
        /// caller's dictionary is cleared, so a shared dictionary can be refilled at once.
        /// </summary>
        public void SendLogin(string path, Dictionary<string, string> sendDic, Action<JsonData> mapper)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (var pair in sendDic)
                d.Add(pair.Key, pair.Value);
            sendDic.Clear();
            // Wraps before use in case addIndex was left at the limit.
            if (addIndex >= responseAry.Length)
            {
                addIndex = 0;
            }
            if (!url.EndsWith("/"))
                url += "/";
            //进行请求
            HTTPSendPack pack = new HTTPSendPack();
            HTTPRequest request = new HTTPRequest(new Uri(url + path), HTTPMethods.Post, OnResponse);
            foreach (var pair in d)
            { 
                request.AddField(pair.Key, pair.Value);
            }
            // Lets OnResponse map the reply back to responseAry[addIndex].
            request.AddField("sendIndex", addIndex.ToString());
            pack.request = request;
            pack.index = addIndex;
            pack.mapper = mapper;
            responseAry[addIndex] = pack;
            // Sent before addIndex advances, so pack.index equals the sendIndex value.
            request.Send();
            addIndex++;
            if (addIndex >= requestAry.Length)
            {
                addIndex = 0;
            }
        }
        /// <summary>
        /// For GET the fields become an escaped query string and AddSign appends the signature to
        /// the URL. For POST they become form fields and AddSign adds the signature as fields.
        /// </summary>
        public void SendHTTP(string path, Dictionary<string, string> sendDic, Action<JsonData> mapper,
            HTTPMethods m = HTTPMethods.Post,
            bool isCompletePath = false,
            SendOptional so = null
            )
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (var pair in sendDic)
                d.Add(pair.Key, pair.Value);
            sendDic.Clear();
            if (addIndex >= responseAry.Length)
            {
                addIndex = 0;
            }
            if (!url.EndsWith("/"))
                url += "/";
            string fullPath = string.Empty;

            // With isCompletePath the path is the whole URL, but CheckRedirect still compares the
            // raw path argument.
            if (!isCompletePath)
                fullPath = url + path;
            else
                fullPath = path;
            // Example: path "api/a", fields {k:"a b", user_id:"7"} gives "base/api/a?k=a%20b",
            // then AddSign appends "&user_id=...&timeStamp=...&token=...&apiSign=...".
            if (m == HTTPMethods.Get)
            {
                if (d.Count > 0)
                    fullPath += "?";
                foreach (var pair in d)
                {
                    // Skipped because AddSign appends user_id from the userId field itself.
                    if (pair.Key == "user_id")
                        continue;
                    fullPath += pair.Key + "=" + Uri.EscapeDataString(pair.Value) + "&";
                }
                // Removes the '&' left after the last pair.
                fullPath = fullPath.TrimEnd(new char[] { '&' });
                //加密key
                fullPath = AddSign(null, fullPath);
            }
            if (isTest)
            {
                if( Application.platform == RuntimePlatform.WindowsEditor){
                     Debug.Log(fullPath);
                }

            }

            //进行请求
            HTTPSendPack pack = new HTTPSendPack();
            HTTPRequest request = new HTTPRequest(new Uri(fullPath), m, OnResponse);
            request.SetHeader("Content-Type", "text/html; charset=UTF-8");
            if (m == HTTPMethods.Post)
            {
                foreach (var pair in d)
                {
                    request.AddField(pair.Key, pair.Value);
                }
                //加密key
                AddSign(request, "");
            }


            // Added for GET as well as POST, because OnResponse looks the index up among the form
            // fields.
            request.AddField("sendIndex", addIndex.ToString());
            pack.request = request;
            pack.index = addIndex;
            pack.mapper = mapper;
            responseAry[addIndex] = pack;
            // With no SendOptional, isNotJsonMap stays false and the body is parsed as JSON.
            if (so != null)
            {
                pack.isNotJsonMap = so.isNotJsonMap;
            }
            // When a redirect entry matches, its hook already holds the pack and the request is
            // never sent, so OnResponse does not run for it.
            if (!CheckRedirect(request, addIndex, path))
            {
                request.Send();
               
            }
            // The counter advances for redirected requests too, so each call uses a fresh slot.
            addIndex++;
            if (addIndex >= requestAry.Length)
            {
                addIndex = 0;
            }
        }

        /// <summary>
        /// 所有请求不做编译
        /// 返回请求 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="sendDic"></param>
        /// <param name="mapper"></param>
        /// <param name="m"></param>
        /// <param name="isCompletePath"></param>
        public HTTPRequest SendTexture(string path, Dictionary<string, string> sendDic, Action<JsonData> mapper,
            HTTPMethods m = HTTPMethods.Post,
            bool isCompletePath = false
            )
        {
            // Builds the URL, fields and signature like SendHTTP, but without the Content-Type
            // header or the isTest check, and it always logs GET URLs.
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (var pair in sendDic)
                d.Add(pair.Key, pair.Value);
            sendDic.Clear();
            if (addIndex >= responseAry.Length)
            {
                addIndex = 0;
            }
            if (!url.EndsWith("/"))
                url += "/";
            string fullPath = string.Empty;

            if (!isCompletePath)
                fullPath = url + path;
            else
                fullPath = path;
           
            if (m == HTTPMethods.Get)
            {
                if (d.Count > 0)
                    fullPath += "?";
                foreach (var pair in d)
                {
                    if (pair.Key == "user_id")
                        continue;
                    fullPath += pair.Key + "=" + Uri.EscapeDataString(pair.Value) + "&";
                }
                fullPath = fullPath.TrimEnd(new char[] { '&' });
                //加密key
                fullPath = AddSign(null, fullPath);
                Debug.Log("请求地址Get:  " + fullPath);
            }
            //进行请求
            HTTPSendPack pack = new HTTPSendPack();
            HTTPRequest request = new HTTPRequest(new Uri(fullPath), m, OnResponse);
            if (m == HTTPMethods.Post)
            {
                foreach (var pair in d)
                {
                    request.AddField(pair.Key, pair.Value);
                }
                //加密key
                AddSign(request, "");
            }
            request.AddField("sendIndex", addIndex.ToString());
            pack.request = request;
            pack.index = addIndex;
            pack.mapper = mapper;
            responseAry[addIndex] = pack;
            // The result is ignored and Send is not called here, so the request is returned
            // unsent, while a matching redirect hook still receives the pack.
            CheckRedirect(request, addIndex, path);
            addIndex++;
            if (addIndex >= requestAry.Length)
            {
                addIndex = 0;
            }
            return request;

        }

        /// <summary>
        /// apiSign is the SHA1 hex of appId + timeStamp + userId. With a request, the four values
        /// are added as form fields and the url argument is returned unchanged. With a null
        /// request, they are appended to url as query parameters.
        /// </summary>
        string AddSign(HTTPRequest request, string url)
        {
            string appId = "YOUR_APP_SECRET";
            string timeStamp = GetTimeStamp();

            string _append = "";
            _append += appId;
            _append += timeStamp;
            _append += userId;
            var shaStr = SHA1(_append);
            if (request != null)
            {
                request.AddField("user_id", userId);
                request.AddField("timeStamp", timeStamp);
                request.AddField("token", token);
                request.AddField("apiSign", shaStr);
            }
            else
            {
                // Starts with "?" only when the URL has no query yet, so "a/b?x=1" becomes
                // "a/b?x=1&user_id=...".
                url += (url.Contains("?") ? "&" : "?") + "user_id=" + userId;
                url += "&timeStamp=" + timeStamp;
                url += "&token=" + token;
                url += "&apiSign=" + shaStr;
            }
            if (isDebug)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("user_id: " + userId);
                sb.AppendLine("timeStamp: " + timeStamp);
                sb.AppendLine("加密后============================");
                sb.AppendLine("user_id: " + userId);
                sb.AppendLine("timeStamp: " + timeStamp);
                sb.AppendLine("apiSign: " + shaStr);
                Debug.Log(sb.ToString());
            }
            return url;
        }

        /// <summary>
        /// Runs on BestHTTP's callback for every sent request; the order below matters because the
        /// pack is only looked up after the response passes CheckError.
        /// </summary>
        private void OnResponse(HTTPRequest originalRequest, HTTPResponse response)
        {
            // No response object exists, so there is no status or body to check; only the URL is
            // logged and the callback is not called.
            if(response == null)
            {
                Debug.LogError("请求地址: " + originalRequest.Uri);
                return;
            }
            if (!CheckError(originalRequest, response))
                return;
            // Recovers the ring slot from the sendIndex field added at send time.
            var fields = originalRequest.GetFormFields();
            int index = -1;
            foreach (var f in fields)
            {
                if (f.Name == "sendIndex")
                {
                    index = Convert.ToInt32(f.Text);
                    break;
                }
            }
            if (index == -1)
            {
                Debug.LogError("sendIndex error");
            }
            // The slot is cleared so that it holds no finished pack when the counter reaches it
            // again.
            var pack = responseAry[index];
            responseAry[index] = null;
            returnJson = response.DataAsText;
            JsonData jsonData = null;
            if (!pack.isNotJsonMap)
                jsonData = JsonMapper.ToObject(returnJson);
            //状态异常
            if (jsonData != null)
            {
                // Status is compared as text; any value other than "1" with a message other than
                // empty or "OK" is logged, and the mapper still runs below.
                if (jsonData.ContainsKey("status") && Convert.ToString(jsonData["status"]) != "1")
                {
                    if (jsonData.ContainsKey("message"))
                    {
                        var message = Convert.ToString(jsonData["message"]);
                        if (!string.IsNullOrEmpty(message) && message != "OK")
                        {
                            Debug.LogError("HTTP 消息反馈: " + message + "   \n" + originalRequest.Uri);
                        }
                    }
                }
            }

            // The mapper gets null when isNotJsonMap was set.
            if (pack.mapper != null)
            {
                pack.mapper(jsonData);
            }
        }

        /// <summary>
        /// 404 is checked first for its own log text; any other non-success status logs the
        /// response message. False makes OnResponse stop before the callback.
        /// </summary>
        bool CheckError(HTTPRequest originalRequest, HTTPResponse response)
        {
            if (response.StatusCode == 404)
            {
                Debug.LogError("超时404：" + originalRequest.Uri.ToString());
                return false;
            }
            if (!response.IsSuccess)
            {
                Debug.LogError("HTTP：" + response.Message + " " + originalRequest.Uri.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hashes the bytes from Encoding.Default into 20 bytes, written as 40 lowercase hex
        /// characters by the x2 format.
        /// </summary>
        string SHA1(string enstr)
        {
            byte[] s1 = System.Text.Encoding.Default.GetBytes(enstr);
            SHA1 sha = new SHA1CryptoServiceProvider();
            s1 = sha.ComputeHash(s1);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (byte b in s1)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 时间戳
        /// </summary>
        /// <returns></returns>
        public string GetTimeStamp()
        {

            // Seconds from 1970-01-01 to local DateTime.Now, rounded to the nearest whole second
            // by Convert.ToInt64; 1.5 days gives "129600".
            return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }

        /// <summary>
        /// 重定向判定
        /// </summary>
        /// <param name="request"></param>
        /// <param name="index"></param>
        /// <param name="url"></param>
        public bool CheckRedirect(HTTPRequest request, int index, string url)
        {
            // The first active entry whose url equals the path argument wins; later matches are
            // ignored.
            bool isApply = false;
            //访问地址匹配
            var redirect = HTTPMethodSer.I.hps;
            HTTPUrlRedirect hur = null;
            for (int i = 0; i < redirect.Count; i++)
            {
                if (redirect[i].url == url && redirect[i].isActive) //匹配方法
                {
                    isApply = true;
                    hur = redirect[i];
                    break;
                }
            }
            if (isApply)
            {
                // The pack leaves the ring here, so the hook becomes the only holder of its
                // mapper.
                var pack = responseAry[index];
                responseAry[index] = null;
                // method names the class with its namespace, then the method: HTTPRedirect.HTTPHook.Login22
                hur.methodInfo ??= Type.GetType(hur.method.Substring(0, hur.method.LastIndexOf('.'))).GetMethod(hur.method.Substring(hur.method.LastIndexOf('.') + 1));
                // Invoked with a null target, so the hook must be static and take the pack as its
                // single argument; methodInfo is resolved once per entry and then reused.
                hur.methodInfo.Invoke(null, new object[] { pack });
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null URL returns silently and an empty one logs an error. A cached URL calls onAction
        /// at once. A URL not starting with "http" (any case) gets no callback. Otherwise the
        /// download runs as a coroutine on CoroutineTool.I.
        /// </summary>
        public void DownloadTexture(string url, Action<Texture> onAction)
        {
            if (url == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(url))
            {
                Debug.LogError("头像地址不合法");
                return;
            }
            if (textureDic.ContainsKey(url))
            {
                onAction(textureDic[url]);
                return;
            }
            if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            CoroutineTool.I.StartCoroutine(StartDownload(url, onAction));
        }


        /// <summary>
        /// On failure only the error is logged and onAction is not called.
        /// </summary>
        IEnumerator StartDownload(string url, Action<Texture> onAction)
        {
            var request = UnityWebRequestTexture.GetTexture(url);
            yield return request.SendWebRequest();
            if (request.result == UnityWebRequest.Result.Success)
            {
                DownloadHandlerTexture handler = request.downloadHandler as DownloadHandlerTexture;
                try
                {
                    // Checked again because two downloads of the same URL can be in flight; the
                    // first to finish is stored and later ones receive that cached texture.
                    if (textureDic.ContainsKey(url))
                    {
                        onAction(textureDic[url]);
                    }
                    else
                    {
                        textureDic.Add(url, handler.texture);
                        onAction(handler.texture);
                    }
                }
                catch (System.Exception e)
                {
                    // Catches exceptions from the dictionary or from onAction, so a failing
                    // callback only logs its message.
                    Debug.LogError(e.Message);
                }
            }
            else
            {
                Debug.LogError(request.error + "   " + url);
            }
            yield return new WaitForFixedUpdate();
        }
    }
}
