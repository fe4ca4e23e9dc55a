/*
 * Wraps an IM SDK across platforms: each method checks Application.platform and calls either a
 * static method on the Android Java class timClass or a native iOS function. On any other platform
 * nothing happens. Login is a two-step chain: GetUserImSig records userID from PlayerMa and asks
 * the server for a signature. OnGetSig stores the reply in userSig and calls LoginIm with the
 * pair. CleanChatData clears messages on the server and deletes local conversations.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BestHTTP.JSON.LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary> 有关Im的单例 </summary>
public class TIMMa : TorroNia.Singleton<TIMMa> {

    /// <summary>
    /// Stays empty until GetUserImSig sends its request. userSig stays empty until the reply
    /// arrives.
    /// </summary>
    public string userID = string.Empty;
    /// <summary>
    /// Filled only by OnGetSig.
    /// </summary>
    public string userSig = string.Empty;


    /// <summary> android的方法类名 </summary>
    string timClass = "com.unity3d.player.tim.TIMTool";

    private TIMMa() {
    }
    /// <summary>
    /// "__Internal" binds these functions to native code linked into the iOS build; they are called
    /// only in IPhonePlayer branches.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void IMShowConversationUI(int isOpen, int top);
    [DllImport("__Internal")]
    private static extern void IMShowChatUI(string toID, string title);
    [DllImport("__Internal")]
    private static extern void IMOpenConversation();
    [DllImport("__Internal")]
    private static extern void IMSetChatUI(bool value);
    [DllImport("__Internal")]
    private static extern void IMSetIm(string userID, string userSig);
    [DllImport("__Internal")]
    private static extern void IMDeleteAllConversation();
    [DllImport("__Internal")]
    private static extern void IMDeleteConversation(string toID);
    [DllImport("__Internal")]
    private static extern void IMcleanDatabases();
    [DllImport("__Internal")]
    private static extern void IMGetID();
    public string GetName() {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Only Android returns a real name; iOS and every other platform log an error and get
            // an empty string.
            return TorroNia.AndroidSDKHelper.FuncStaticCall<string>(timClass, "GetName");
        }
        else
        {
            Debug.LogError("IM需要名字,");
        }
        return string.Empty;
    }
    
    /// <summary>
    /// top defaults to 0; both values are passed through unchanged to the native call.
    /// </summary>
    public void ShowConversationUI(int isOpen, int top = 0) {
        if (Application.platform == RuntimePlatform.Android)
        {
            TorroNia.AndroidSDKHelper.FuncStaticCall(timClass, "ShowConversationUI", isOpen, top);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IMShowConversationUI(isOpen, top);
        }
        else
        {
        }
    }
    public void ShowChatUI(string toID, string title) {
        if (Application.platform == RuntimePlatform.Android)
        {
            TorroNia.AndroidSDKHelper.FuncStaticCall(timClass, "ShowChatUI", toID, title);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IMShowChatUI(toID, title);
        }
        else
        {
        }
    }
    public void OpenConversation() {
        if (Application.platform == RuntimePlatform.Android)
        {
            TorroNia.AndroidSDKHelper.FuncStaticCall(timClass, "OpenConversation");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IMOpenConversation();
        }
        else
        {
        }
    }
    public void SetChatUI(bool value) {
        if (Application.platform == RuntimePlatform.Android)
        {
            TorroNia.AndroidSDKHelper.FuncStaticCall(timClass, "SetChatUI", value);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IMSetChatUI(value);
        }
        else
        {
        }
    }




    /// <summary>
    /// Private, so the IM login only happens after OnGetSig has received a signature for userID.
    /// </summary>
    private void LoginIm(string userID, string userSig) {
        if (Application.platform == RuntimePlatform.Android)
        {
            TorroNia.AndroidSDKHelper.FuncStaticCall(timClass, "SetIm", userID, userSig);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IMSetIm(userID, userSig);
        }
        else
        {

        }
    }

    /// <summary> 清空聊天记录,退出登录的时候需要 </summary>
    public void CleanChatData() {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
        // The server request is asynchronous, and its reply is only logged. Local conversations
        // are deleted straight away without waiting for it.
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/cleanImMessage", dic, (JsonData obj) => {

         Debug.Log(obj.ToJson());

        }, BestHTTP.HTTPMethods.Post);
           Debug.Log("删除聊天记录");


        if (Application.platform == RuntimePlatform.Android)
        {
            TorroNia.AndroidSDKHelper.FuncStaticCall(timClass, "DeleteAllConversation");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IMDeleteAllConversation();
        }
        else
        {

        }
    }
    public void DeleteConversation(string toID) {
        if (Application.platform == RuntimePlatform.Android)
        {
            TorroNia.AndroidSDKHelper.FuncStaticCall(timClass, "DeleteConversation", toID);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IMDeleteConversation(toID);
        }
        else
        {

        }
    }
    public void cleanDatabases() {
        if (Application.platform == RuntimePlatform.Android)
        {
            TorroNia.AndroidSDKHelper.FuncStaticCall(timClass, "cleanDatabases");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IMcleanDatabases();
        }
        else
        {
        }
    }

    /// <summary>
    /// ios,android会自动登录,可以通过此获得ID
    /// </summary>
    /// <returns></returns>
    public string GetID() {
        if (Application.platform == RuntimePlatform.Android)
        {
            return TorroNia.AndroidSDKHelper.FuncStaticCall<string>(timClass, "GetID");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // IMGetID returns nothing, so on iOS this method still returns an empty string; only
            // Android returns an id.
            IMGetID();

        }
        else
        {
        }
        return string.Empty;
    }
    /// <summary> 获得用户的sigID信息 </summary>
    public void GetUserImSig() {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The id is captured when the request is sent, so OnGetSig logs in with this value even if
        // PlayerMa.userId changes before the reply.
        userID = TorroNia.Singleton<PlayerMa>.I.userId;
        dic.Add("user_id", userID);
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/getTenImSing", dic, OnGetSig, BestHTTP.HTTPMethods.Post);
    }

    private void OnGetSig(JsonData json) {
        // Reads UserSig from the reply's result node and logs in straight away with the stored
        // userID.
        var obj = JsonUtility.FromJson<Data.ImJson>(json["result"].ToJson());
        userSig = obj.UserSig;
        LoginIm(userID, userSig);
    }
}
