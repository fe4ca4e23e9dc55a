/*
 * Holds the current player's profile state and sends profile requests through HTTPMa. Each request
 * method clears and refills the shared dic dictionary and passes a handler. The handlers copy
 * reply data into user, userLevelJson, userAlbum or superman and raise events through EventMa.
 * Setter requests first store the new value in a field, and the handler copies it into user once
 * the reply arrives. Obs only groups string constants.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BestHTTP.JSON.LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TorroNia;
using Data;
/// <summary>
/// String constants; nothing in this class reads them.
/// </summary>
public class Obs{
	public const string headImgUpd="headImgUpd";
	public const string nameUpd="nameUpd";
	public const string ageUpd="ageUpd";
}


public class PlayerMa : Ma.BaseLogicMa<PlayerMa> {

    public string token = "token";
    /// <summary>
    /// Sent as user_id by GetUserAlbum, GetUserInfoUpd and GetBlockUserFriendList. OnGetUserInfo
    /// compares reply ids against it to decide whether the reply is the player's own profile.
    /// </summary>
    public string userId = "userId";
    /// <summary>
    /// Written by OnPostSuperman; IsSuperman is true only when it equals 2.
    /// </summary>
    public int superman = 0;
    #region 用户数据

    public UserInfo user = new UserInfo();
    [HideInInspector]
    public WeiXinLoginJson weixin;
    [HideInInspector]
    public WeiXinUserInfo userInfo; //微信的信息
    public Data.UserAlbumJson userAlbum;
    #endregion
    /// <summary>
    /// Copy of the last SetPlayerCache input, applied to user by reflection once the server
    /// confirms.
    /// </summary>
    public Dictionary<string, string> setProperty = new Dictionary<string, string>();

    private string social_value, signature;
    public class SocialValueArgs : BaseEventArgs {
        /// <summary>
        /// Event ids come from the type's hash code, so each args class gets its own id for the
        /// current run.
        /// </summary>
        public static readonly int EventId = typeof(SocialValueArgs).GetHashCode();
    }
    public class AlbumArgs : BaseEventArgs {
        public static readonly int EventId = typeof(AlbumArgs).GetHashCode();
    }
    public class GetUserInfoArgs : BaseEventArgs {
        public static readonly int EventId = typeof(GetUserInfoArgs).GetHashCode();
    }
    public class GetUserLevelArgs : BaseEventArgs {
        public static readonly int EventId = typeof(GetUserLevelArgs).GetHashCode();
    }
    private PlayerMa() {
    }

    // 获取用户头像昵称等信息(完成)
    public void GetUserInfo(string userId,string toId="") {
        dic.Clear();
        dic.Add("user_id", userId);
        if(string.IsNullOrEmpty(toId))
        {
            // An empty toId means the player's own profile; for example, GetUserInfo("42") sends
            // user_id=42 and to_id=42.
            toId=userId;
        }
        dic.Add("to_id", toId);
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/getUserDynamic", dic, OnGetUserInfo,BestHTTP.HTTPMethods.Get);
    }


    /// <summary> 获取用户相册 </summary>
    public void GetUserAlbum()
    {
        dic.Clear();
        dic.Add("user_id", userId);
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/getUserAlbum", dic, OnGetUserAlbum, BestHTTP.HTTPMethods.Get);
    }
    //完善个人资料(完成)
    public void GetUserInfoUpd(string headImg, string nickname, string sex, string birthday, string signature, string social_value, string wall_image, string nearby_status) {
        // Sends all eight profile values together with userId. The handler is empty, so user is
        // not updated from this reply.
        dic.Clear();
        dic.Add("user_id", userId);
        dic.Add("headImg", headImg);
        dic.Add("nickname", nickname);
        dic.Add("sex", sex);
        dic.Add("birthday", birthday);
        dic.Add("signature", signature);
        dic.Add("social_value", social_value);
        dic.Add("wall_image", wall_image);
        dic.Add("nearby_status", nearby_status);
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/userInfoUpd", dic, OnGetUserInfoUpd, BestHTTP.HTTPMethods.Post);
    }
    public event System.Action onInitUser;
    //获得与我相关的用户(完成测试)
    public void GetBlockUserFriendList() {
        dic.Clear();
        dic.Add("user_id", userId);
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/getBlockUserFriendList", dic, OnBlockUserFriendList, BestHTTP.HTTPMethods.Post);
    }
    //修改社交偏向值
    public void SetSocialValue(string social_value) {
        // Only social_value is sent, with no user_id. The value is kept in a field so
        // OnSetSocialValue can apply it.
        dic.Clear();
        dic.Add("social_value", social_value);
        this.social_value = social_value;
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/userInfoUpd", dic, OnSetSocialValue, BestHTTP.HTTPMethods.Post);
    }
    //修改个性签名
    public void SetSignature(string signature) {
        dic.Clear();
        dic.Add("signature", signature);
        this.signature = signature;
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/userInfoUpd", dic, OnSignature, BestHTTP.HTTPMethods.Post);

    }
    //获取道具背包
    public void GetKnapsack() {

    }

    //修改地理位置
    public void PostUserLocation(double longitude, double latitude, string address) {
        dic.Clear();
        // double.ToString() follows the current culture, so some locales write a comma as the
        // decimal separator.
        dic.Add("longitude", longitude.ToString());
        dic.Add("latitude", latitude.ToString());
        dic.Add("address", address);
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/userLocation", dic, OnUserLocation, BestHTTP.HTTPMethods.Post);
    }
    public void SetPlayerCache(Dictionary<string,string> dic)
    {
        // Clearing first means setProperty holds exactly the latest call's keys. The caller's
        // dictionary itself, not the shared dic, is sent as the request body.
        setProperty.Clear();
        foreach(KeyValuePair<string,string> row in dic)
        {
            setProperty.Add(row.Key, row.Value);
        }
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/userInfoUpd", dic, OnSetPlayerAllProperty, BestHTTP.HTTPMethods.Post);
    }

    #region 等级
    public UserLevelJson userLevelJson;

    public void PostMyLevel()
    {
        dic.Clear();
        // Uses user.id from the loaded profile rather than the userId field, so the profile must
        // already be loaded.
        dic.Add("user_id", user.id);
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/getUserLevel", dic, OnPostMyLevel, BestHTTP.HTTPMethods.Post);
    }
    #endregion

    /// <summary>
    /// 请求用户是否是超级管理员
    /// </summary>
    public void PostSuperman()
    {
        dic.Clear();
        dic.Add("user_id", user.id);
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/superman", dic, OnPostSuperman, BestHTTP.HTTPMethods.Get);
    }

    /// <summary>
    /// 获得用户是否是超级管理员
    /// </summary>
    public bool IsSuperman()
    {
        return superman == 2;
    }


    /// <summary>
    /// 获得家园活动地址
    /// </summary>
    public string GetManorUrl()
    {
        string url = "http://manor.example/?userid={0}&cityname={1}&headImg={2}&nickname={3}";
        if (string.IsNullOrEmpty(user.address))
        {
            // An empty address is replaced with a fixed default and written back into user, so
            // later reads see the default too.
            user.address = "四川省成都市高新区";
        }
        // Placeholders are filled in order with user.game, user.address, user.headImg and
        // user.nickname.
        string urlStr = string.Format(url,user.game, user.address,user.headImg,user.nickname);
        Debug.Log("游戏传入地址: " + urlStr);
        return urlStr;
    }
    #region http回应

    private void OnPostSuperman(JsonData obj)
    {
        var json = JsonUtility.FromJson<SupermanJson>(obj.ToJson());
        superman = json.result.super_man;
    }
    private void OnPostMyLevel(JsonData obj)
    {
        Debug.Log(obj.ToJson());
        userLevelJson = JsonUtility.FromJson<UserLevelPack>(obj.ToJson()).result;
        EventMa.Notify(GetUserLevelArgs.EventId);
    }
    private void OnSetPlayerAllProperty(JsonData obj)
    {
        Debug.Log(obj.ToJson());
        // Fields change only when status parses to 1; a status that is not numeric throws from
        // Convert.ToInt32.
        if (Convert.ToInt32(obj["status"].ToString()) == 1)
        {
            // Only public instance fields whose names match a key are set. For example,
            // {"nickname":"A","foo":"b"} sets user.nickname and ignores foo.
            FieldInfo[] fieldInfos = user.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < fieldInfos.Length; i++)
            {
                if (setProperty.ContainsKey(fieldInfos[i].Name))
                {
                    RefTools.SetFieldValue(fieldInfos[i], user, setProperty[fieldInfos[i].Name]);
                    Debug.Log("设置成功 " + setProperty[fieldInfos[i].Name]);
                }
            }
        }
    }
    private void OnSignature(JsonData obj)
    {
        JsonData row = obj["result"]["data"];
        user.signature = signature;
        // Reuses the SocialValueArgs event id, passing the signature as its argument, so listeners
        // of that event hear both kinds of change.
        EventMa.Notify(SocialValueArgs.EventId, signature);
    }
    private void OnSetSocialValue(JsonData obj)
    {
        JsonData row = obj["result"]["data"];

        Singleton<PlayerMa>.I.user.social_value = social_value;
        EventMa.Notify(SocialValueArgs.EventId, social_value);
    }
    private void OnGetUserInfo(JsonData obj)
    {

        var json = obj["result"];
        Debug.Log("获得用户信息: " + json.ToJson());

        // Only the player's own profile replaces user; another user's (to_id) leaves it as it is.
        UserInfo userInfo = JsonUtility.FromJson<UserInfo>(json.ToJson());
        if (userInfo != null && userInfo.id == userId)
        {
            // OnInitUser and GetUserInfoArgs below fire in both cases, including for another
            // user's profile.
            user = userInfo;
        }
        if (onInitUser != null)
        {
            onInitUser();
        }
        EventMa.Notify(GetUserInfoArgs.EventId);

    }
    private void OnGetUserAlbum(JsonData obj)
    {
        Debug.Log("OnGetUserAlbum: " + obj.ToJson());
        // Parses the whole reply rather than its result node, and raises no event.
        userAlbum = JsonUtility.FromJson<UserAlbumJson>(obj.ToJson());
    }
    private void OnGetUserInfoUpd(JsonData obj)
    {
    }

    private void OnBlockUserFriendList(JsonData obj)
    {
    }


    private void OnUserLocation(JsonData obj)
    {
    }
    #endregion
}
