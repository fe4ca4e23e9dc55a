/*
 * Handles login: it loads shared prefabs from an asset bundle and sends PC, Weixin and iOS login
 * requests through HTTPMa.SendLogin. Each login handler copies the returned token and user_id into
 * both PlayerMa and HTTPMa, because HTTPMa signs later requests with its own copies. The PC path
 * then runs the callbacks queued in onLoginComplete. The Weixin and iOS paths run LoginComplete,
 * which fetches user info and, once PlayerMa raises onInitUser, replaces the login UI with the
 * main screens.
 */
using BestHTTP.JSON.LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using TorroNia;
using UnityEngine;

namespace Ma
{
    public class LoginMa : BaseLogicMa<LoginMa>
    {
        public Action onLoginComplete;

        private LoginMa()
        {

        }

        public IEnumerator LoadALLCommonAssets()
        {

            string p = Application.streamingAssetsPath + "/Map/common.ab";
            // Loads the bundle synchronously; yielding the bundle object afterwards only waits one
            // frame.
            AssetBundle bundle = AssetBundle.LoadFromFile(p);
            yield return bundle;
            // The async load is awaited so every GameObject is loaded before the LoadAsset calls
            // below.
            var loadRequest = bundle.LoadAllAssetsAsync<GameObject>();
            yield return loadRequest;
            string[] names = bundle.GetAllAssetNames();
            List<string> prefabPathAry = new List<string>();
            foreach (var name in names)
            {
                if (name.EndsWith("prefab"))
                {
                    prefabPathAry.Add(name);
                }
            }
            foreach (var path in prefabPathAry)
            {
                var go = bundle.LoadAsset<GameObject>(path);
                // The key is the prefab name in lower case plus ".ab", so "Tree" becomes
                // "tree.ab"; an existing key keeps its first prefab.
                string name = go.name + ".ab";
                name = name.ToLower();
                if (!Singleton<MapFileMa>.I.commonPrefab.ContainsKey(name))
                {
                    Singleton<MapFileMa>.I.commonPrefab.Add(name, go);
                }
            }
            yield return new WaitForFixedUpdate();
        }

        /// <summary>
        /// peac登陆
        /// </summary>
        public void PCLogin(string openId, Action onComplete)
        {
            // Callbacks accumulate, so several PCLogin calls made before the reply are all run by
            // OnPCLogin, which then clears them.
            onLoginComplete += onComplete;
            Dictionary<string, string> pair = new Dictionary<string, string>();
            pair.Add("openid", openId);
            HTTPMa.I.SendLogin("index/Testlogin",
                pair, OnPCLogin);
        }

        /// <summary>
        /// 微信登陆
        /// </summary>
        /// <param name="openid"></param>
        public void WeixinLogin(string openid, string unionid, int sex, string headImg, string nickname)
        {
            dic.Clear();
            dic.Add("openid", openid);
            dic.Add("unionid", unionid);
            dic.Add("sex", sex.ToString());
            dic.Add("headImg", headImg);
            dic.Add("nickname", nickname);
            HTTPMa.I.SendLogin("/index/wxlogin", dic, OnWeixinLogin);
        }

        public void IOSLogin(string openid, int sex, string nickName)
        {
            dic.Clear();
            dic.Add("openid", openid);
            dic.Add("nickname", nickName);
            dic.Add("sex", sex.ToString());
            HTTPMa.I.SendLogin("/index/ioslogin", dic, OnIOSLogin);
        }

        void OnPCLogin(JsonData obj)
        {
            var status = obj["status"].ToString();
            var message = obj["message"].ToString();
            var result = obj["result"];
            var token = result["token"].ToString();
            var userId = result["user_id"].ToString();
            //玩家数据保存
            Singleton<PlayerMa>.I.token = token;
            Singleton<PlayerMa>.I.userId = userId;
            //请求数据保存
            HTTPMa.I.token = token;
            HTTPMa.I.userId = userId;
            if (onLoginComplete != null)
            {
                onLoginComplete.Invoke();
            }
            onLoginComplete = null;
        }

        void OnWeixinLogin(JsonData obj)
        {
            var result = obj["result"];
            Singleton<PlayerMa>.I.token = result["token"].ToString();
            Singleton<PlayerMa>.I.userId = result["user_id"].ToString();

            HTTPMa.I.token = result["token"].ToString();
            HTTPMa.I.userId = result["user_id"].ToString(); ;
            Debug.Log("WeiXin设置好UserID: " + Singleton<PlayerMa>.I.userId);
            LoginComplete();
        }

        void OnIOSLogin(JsonData obj)
        {
            var result = obj["result"];
            Singleton<PlayerMa>.I.token = result["token"].ToString();
            Singleton<PlayerMa>.I.userId = result["user_id"].ToString();

            HTTPMa.I.token = Singleton<PlayerMa>.I.token;
            HTTPMa.I.userId = Singleton<PlayerMa>.I.userId;
            Debug.Log("IOS设置好UserID: " + Singleton<PlayerMa>.I.userId);
            LoginComplete();

        }


        /// <summary>
        /// 登陆完成
        /// </summary>
        public void LoginComplete()
        {
            // The wait circle stays up until OnInitUser hides it.
            UIMa.DisplayUI(EUI.UIWaitCircle, true);
            // Subscribed before GetUserInfo starts, so the handler is in place when user data
            // arrives.
            Singleton<PlayerMa>.I.onInitUser += OnInitUser;
            Singleton<PlayerMa>.I.GetUserInfo(Singleton<PlayerMa>.I.userId, "");
            Singleton<APKMa>.I.PostCheckVersion();
        }

        void OnInitUser()
        {
            // Unsubscribes first so the handler runs once for each LoginComplete.
            Singleton<PlayerMa>.I.onInitUser -= OnInitUser;
            UIMa.DisplayUI(EUI.UIWaitCircle, false);
            UIMa.DisplayUI(EUI.UILogin, false);
            UIMa.ShowUI(EUI.UIMain);
            UIMa.ShowUI(EUI.UIMainBottom);
        }

    }
}
