/*
 * Keeps a cached list of friends and sends friend-related requests to the server. AddFriend,
 * DeleteFriend and IsSelfFriend work on friendData, and while it is null they do nothing or return
 * false; nothing in this class fills it. Each Post method except PostAddFriend clears the shared
 * dic, puts the current user id and its own fields in it, and sends a Post request through HTTPMa
 * with onComplete as the callback. PostAddFriend builds its own dictionary instead.
 */
using System;
using System.Collections.Generic;
using BestHTTP.JSON.LitJson;
using UnityEngine;
using Data;
using TorroNia;

namespace Ma
{
    public class FriendMa : BaseLogicMa<FriendMa>
    {
        public List<FriendJson> friendData;


        /// <summary>
        /// Private, so no code outside this class can create an instance with new.
        /// </summary>
        private FriendMa()
        {
            
        }

        public void AddFriend(Data.FriendJson friend)
        {
            if(friendData == null)
                return;
            friendData.Add(friend);
        }
        
        public void DeleteFriend(string friendID)
        {
            if(friendData == null)
                return;
            
            // Removes only the first entry with a matching friend_id; if two entries share the id
            // "7", one of them stays.
            for (int i = 0; i < friendData.Count; i++)
            {
                if (friendData[i].friend_id == friendID)
                {
                    friendData.RemoveAt(i);
                    break;
                }
            }
        }

        public bool IsSelfFriend(string friendId)
        {
            if (friendData == null)
            {
                return false;
            }

            for (int i = 0; i < friendData.Count; i++)
            {
                if (friendData[i].friend_id == friendId)
                {
                    return true;
                }
            }

            return false;
        }
        
        public enum ESex
        {
            All,
            Man,
            Girl
        }

        public void PostNearbyUser(ESex sex,Action<JsonData> onComplete)
        {
            dic.Clear();
            dic.Add("user_id", PlayerMa.I.userId);
            dic.Add("sex", GetSexStr(sex));
            HTTPMa.I.SendHTTP("/api/getNearbyUser", dic, onComplete, BestHTTP.HTTPMethods.Post);
        }
        public void PostMyFriend(string searchName, Action<JsonData> onComplete)
        {
            dic.Clear();
            dic.Add("user_id", PlayerMa.I.userId);
            // note_name is always sent as an empty string here, whatever searchName holds.
            dic.Add("note_name", "");
            HTTPMa.I.SendHTTP("/api/getMyFriend", dic, onComplete,BestHTTP.HTTPMethods.Post);
        }
        public void PostModifyFriendInfo(string toID , string noteName,  Action<JsonData> onComplete)
        {
            dic.Clear();
            dic.Add("user_id", PlayerMa.I.userId);
            dic.Add("friend_id", toID);
            dic.Add("note_name",noteName);
            HTTPMa.I.SendHTTP("/api/updFriendInfo", dic, onComplete,BestHTTP.HTTPMethods.Post);
        }
        public void PostBlockUserFriend(string toID, Action<JsonData> onComplete)
        {
            dic.Clear();
            dic.Add("user_id", PlayerMa.I.userId);
            dic.Add("friend_id", toID);
            HTTPMa.I.SendHTTP("/api/blockUserFriend", dic, onComplete,BestHTTP.HTTPMethods.Post);
        }

        public void PostDeleteFriend(string toID, Action<JsonData> onComplete)
        {
            dic.Clear();
            dic.Add("user_id", PlayerMa.I.userId);
            dic.Add("friend_id", toID);
            HTTPMa.I.SendHTTP("/api/delUserFriend", dic, onComplete,BestHTTP.HTTPMethods.Post);
        }
        public void PostAddFriend(string toID, Action<JsonData> onComplete)
        {
            // 添加朋友
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // dic here is the local dictionary declared just above, which hides the shared field,
            // so the shared dic is left as it was.
            dic.Add("user_id", PlayerMa.I.userId);
            dic.Add("friend_id",toID);
            HTTPMa.I.SendHTTP("/api/addUserFriend", dic, onComplete,BestHTTP.HTTPMethods.Post);
            
        }
        
        
        private string GetSexStr(ESex sex)
        {
            switch (sex)
            {
                case ESex.All:
                    return "all";
                case ESex.Girl:
                    return "女";
                case ESex.Man:
                    return "男";
                // Any value outside the three enum members, such as a cast integer, yields an
                // empty string.
                default:
                    return string.Empty;
            }
        }
    }
}
