/*
 * Marks static handlers with HTTPHookAtt, which carries a request path, and defines two such
 * handlers that take an HTTPSendPack.
 */
using System;
using BestHTTP.JSON;
using BestHTTP.JSON.LitJson;
using UnityEngine;

namespace HTTPRedirect
{
    // 数据模型 用于有参的重定向接口
    public class HTTPHookAtt : System.Attribute
    {
        // 所将适配的http地址
        public string url = string.Empty;

        public HTTPHookAtt(string url)
        {
            this.url = url;
        }
    }

    // 真正的重定向接口
    public class HTTPHook
    {
        public static  void DDD()
        {
           
        }   
        
        
        [HTTPHookAtt("api/getUserDynamic")]
        static public void Login(Ma.HTTPSendPack request)
        {
            Debug.Log("我被重定向了 api/getUserDynamic ");
        }

        [HTTPHookAtt("api/getUserAlbum")]
        static public void Login22(Ma.HTTPSendPack request)
        {
            // Builds a JSON object with the single key xxx set to nick and passes it to
            // request.mapper.
            var json = new JsonData();
            json["xxx"] = "nick";
            request.mapper(json);
        }
    }
}
