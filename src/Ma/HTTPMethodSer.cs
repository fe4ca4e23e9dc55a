/*
 * Holds the redirect table that HTTPMa.CheckRedirect consults, stored as a ScriptableObject asset
 * named HTTPConfig in Resources. Each entry links a request path to a static method that handles
 * the request instead of the network.
 */
using BestHTTP;
using BestHTTP.JSON.LitJson;
using System;
using System.Collections.Generic;
using System.Reflection;
using TorroNia;
using UnityEngine;

namespace Ma
{
    [CreateAssetMenu(fileName = "HTTPConfig", menuName = "TorroNia/HTTPConfig", order = 1)]
    public class HTTPMethodSer : ScriptableObject
    {
        public bool isOpen;
        static HTTPMethodSer i;
        public static  HTTPMethodSer I
        {
            get
            {
                // Reloaded on every access; when the asset is missing, an empty in-memory instance
                // is returned, so no redirect applies.
                i = Resources.Load<HTTPMethodSer>("HTTPConfig");
                if (i == null)
                {
                    i = ScriptableObject.CreateInstance<HTTPMethodSer>();
                }
                return i;
            }
        }
        public List<HTTPUrlRedirect> hps = new List<HTTPUrlRedirect>();
    }


    /// <summary>
    /// url must equal the relative path passed to SendHTTP exactly. method is split at its last dot
    /// into a type name and a method name. methodInfo is not serialised and is filled on first use.
    /// </summary>
    [Serializable]
    public class HTTPUrlRedirect
    {
        /// <summary>
        /// 访问地址
        /// </summary>
        public string url;
        /// <summary>
        /// 执行方法 需要包含类名
        /// </summary>
        public string method;
        /// <summary>
        /// 是否激活
        /// </summary>
        public bool isActive;
        /// <summary>
        /// 方法内部映射
        /// </summary>
        [NonSerialized]
        public MethodInfo methodInfo;
    }
}
