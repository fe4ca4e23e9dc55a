/*
 * Opens another user's person card when a request arrives from the messaging side. OnShowDetials
 * records the target id and a name, then sends an HTTP request for that user's data. OnGetUserInfo
 * is that request's callback and shows the card. toID has to be set before the request is sent,
 * because the callback reads it back when it builds the card arguments.
 */
using System.Collections.Generic;
using Ma;
using UnityEngine;
using TorroNia;
using BestHTTP.JSON.LitJson;
using Data;
public class ImSDK : SingletonMono<ImSDK>
{
    [HideInInspector]
    public string toID;
    [HideInInspector]
    public string name;

    [HideInInspector]
    public bool isImOpen; // 是通过im打开
    public void OnShowDetials(string id)
    {
        Debug.Log("调用Unity端ShowDetail" + id);
        // Stored on the instance so OnGetUserInfo, which receives only the JSON, can pass it on to
        // the card.
        toID = id;
        name = Singleton<TIMMa>.I.GetName();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("user_id", Singleton<PlayerMa>.I.userId);
        dic.Add("to_id", id);
        SingletonMono<HTTPMa>.I.SendHTTP("api/getUserDynamic", dic, OnGetUserInfo);


        // Set as soon as the request goes out, before any reply arrives.
        isImOpen = true;
    }

    public void OnGetUserInfo(JsonData obj)
    {
        // Only the "result" node is re-serialised and mapped onto UserInfo. If the JSON lacks that
        // key, the indexer fails before the null check is reached.
        UserInfo d = JsonUtility.FromJson<UserInfo>(obj["result"].ToJson());
        if (d != null)
        {
            PersonCardArgs args = new PersonCardArgs();
            args.user = d;
            args.addBtnType = 1;
            args.setBtnType = 5;
            args.toID = toID;
            args.isOpenByIm = true; // 是通过im消息打开
            UIMa.ShowUI(EUI.UIPersonCard, args);
        }
    }

}
