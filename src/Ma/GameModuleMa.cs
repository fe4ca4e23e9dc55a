/*
 * Defines the JSON shapes of the room service replies, plus a manager that creates, lists, deletes
 * and searches game rooms over HTTP. Each request method clears the shared dic field, fills in its
 * parameters and sends them with HTTPMa to a fixed URL, naming a private handler for the reply.
 * The handlers parse the reply with JsonUtility into the types above. The create handlers keep
 * createRoom and raise CreateGameRoomArgs, and the list handler keeps roomList and raises
 * RefreshRoomArgs, both through EventMa. GerUrl reads createRoom, so it can only be used after one
 * of the create requests has been answered.
 */
using System;
using System.Collections.Generic;
using BestHTTP.JSON.LitJson;
using Data;
using UnityEngine;
using TorroNia;


namespace Ma
{
    #region SearchRoom

    /// <summary>
    /// OnSearchRoom reads status and message on this type, and these come from BaseResponse; result
    /// carries the found room's fields.
    /// </summary>
    [Serializable]
    public class SearchRoomPackJson : BaseResponse
    {
        public SearchRoomJson result = new SearchRoomJson();
    }

    [Serializable]
    public class SearchRoomJson
    {
        public int room_id;
        public int game_type;
        public string skip_url;
    }

    /// <summary>
    /// Nothing in GameModuleMa raises this event, so it must be notified elsewhere.
    /// </summary>
    public class SearchRoomArgs : BaseEventArgs
    {
        /// <summary>
        /// The event id is the type's hash code, so it stays the same only within one process run.
        /// </summary>
        public static readonly int EventId = typeof(SearchRoomArgs).GetHashCode();
    }



    #endregion

    #region Room

    [Serializable]
    public class RoomListJson : BaseResponse
    {
        public List<RoomJson> rooms = new List<RoomJson>();
    }

    [Serializable]
    public class RoomJson
    {
        public int id;
        public int room_id;
        public int user_id;
        public int mch_id;
        public int game_type;
        public string room_name;
        public int award_id;
        public string create_time;
        public int status;
        public string player_one;
        public string player_two;
    }

    [Serializable]
    public class CreateRoomJson : BaseResponse
    {
        /// <summary>
        /// GerUrl passes result as the roomId query value and uses Url as the start of the link.
        /// </summary>
        public string result;
        public string Url;
        public int code;
        public int type;
    }

    [Serializable]
    public class RemoveRoomJson : BaseResponse
    {
        public string groupid;
    }

    #endregion

    public class GameModuleMa : BaseLogicMa<GameModuleMa>
    {
        public CreateRoomJson createRoom; // 创建房间body
        /// <summary>
        /// It is created empty so that roomList.rooms can be read before the first GetRoomList
        /// reply replaces the whole object.
        /// </summary>
        public RoomListJson roomList = new RoomListJson(); // 房间list

        /// <summary>
        /// Base address for the game host; the calls below use their own full URLs instead.
        /// </summary>
        public string url = "http://question.gamehost.example:8303/";

        /// <summary>
        /// The constructor is private, so code outside the class cannot make another GameModuleMa
        /// with new.
        /// </summary>
        private GameModuleMa()
        {
        }
        
        
        // 创建房间
        public string GerUrl()
        {
            // The placeholders are filled in order by userId, token, createRoom.result and type;
            // with result 42 on Android, the tail reads roomId=42&type=android.
            string url = createRoom.Url + "?userid={0}&token={1}&roomId={2}&type={3}";
            string type = "android";
            // Any platform other than Android, including the editor, is reported as ios.
            if (Application.platform == RuntimePlatform.Android)
            {
                type = "android";
            }
            else
            {
                type = "ios";
            }
            return string.Format(url, HTTPMa.I.userId, HTTPMa.I.token, createRoom.result, type);
        }
        
        public void CreateBookSeaRoom(string mch_id, string game_type, string room_name, string award_id)
        {
            dic.Clear();
            dic.Add("mch_id", mch_id);
            dic.Add("game_type", game_type);
            dic.Add("room_name", room_name);
            dic.Add("award_id", award_id);

            HTTPMa.I.SendHTTP("http://uquestion.gamehost.example:8306/room/createRoom", dic, OnCreateBookSeaRoom,BestHTTP.HTTPMethods.Get,true);
        }
        
        /// <summary>
        /// It takes the same four parameters as CreateBookSeaRoom, but sends them to a different
        /// host and answers through its own handler.
        /// </summary>
        public void CreateGobangRoom(string mch_id, string game_type, string room_name, string award_id)
        {
            dic.Clear();
            dic.Add("mch_id", mch_id);
            dic.Add("game_type", game_type);
            dic.Add("room_name", room_name);
            dic.Add("award_id", award_id);
            HTTPMa.I.SendHTTP("http://ufive.gamehost.example:8305/room/createRoom", dic, OnCreateGobangRoom,BestHTTP.HTTPMethods.Get,true);
        }
        
        public void GetRoomList()
        {
            dic.Clear();
            // The dic is only cleared here, so the list request carries no parameters of its own.
            HTTPMa.I.SendHTTP("http://tp6shejiao.socialhost.example/api/myGame", dic, OnGetRoomList,BestHTTP.HTTPMethods.Get,true);
        }
        public void DeleteRoom(int game_type,string room_id)
        {
            dic.Clear();
            // game_type is converted to text because dic holds string values.
            dic.Add("game_type", game_type.ToString());
            dic.Add("room_id", room_id);
            HTTPMa.I.SendHTTP("http://tp6shejiao.socialhost.example/api/delRoom", dic, OnDeleteRoom,BestHTTP.HTTPMethods.Get,true);
        }
        
        public void SearchRoom(string room_id)
        {
            dic.Clear();
            dic.Add("room_id", room_id);
            HTTPMa.I.SendHTTP("http://tp6shejiao.socialhost.example/api/searchRoom", dic, OnSearchRoom,BestHTTP.HTTPMethods.Get,true);
        }
        
        private void OnCreateBookSeaRoom(JsonData obj)
        {
            // createRoom is replaced even when creation fails, so GerUrl should only be called
            // after a success.
            createRoom = JsonUtility.FromJson<CreateRoomJson>(obj.ToJson());
            //创建失败
            if (createRoom.status == 0)
            {
                // Returning here skips the event, so listeners hear only of successful creations.
                UIPopTool.ShowPop(createRoom.message);
                return;
            }

            var arg = new CreateGameRoomArgs();
            // type 1 marks the BookSea room and 2 the Gobang room, so listeners of
            // CreateGameRoomArgs can tell them apart.
            arg.type = 1;
            Debug.Log("创建成功 OnCreateBookSeaRoom");
            EventMa.Notify(CreateGameRoomArgs.EventId, arg);
        }
        
        private void OnCreateGobangRoom(JsonData obj)
        {
            createRoom = JsonUtility.FromJson<CreateRoomJson>(obj.ToJson());
            //创建失败
            if (createRoom.status == 0)
            {
                UIPopTool.ShowPop(createRoom.message);
                return;
            }
            var arg = new CreateGameRoomArgs();
            arg.type = 2;
            Debug.Log("创建成功 OnCreateGobangRoom");
            EventMa.Notify(CreateGameRoomArgs.EventId, arg);
        }
        
        private void OnGetRoomList(JsonData obj)
        {
            // Each reply replaces the previous list outright instead of adding to it.
            roomList= JsonUtility.FromJson<RoomListJson>(obj.ToJson());
            var arg = new RefreshRoomArgs();
            // Listeners read the new list from roomList.
            EventMa.Notify(RefreshRoomArgs.EventId, arg);
        }

      
        private void OnDeleteRoom(JsonData obj)
        {
            var deleteRoom = JsonUtility.FromJson<RemoveRoomJson>(obj.ToJson());
        }

        /// <summary>
        /// 搜索房间
        /// </summary>
        /// <param name="obj"></param>
        private void OnSearchRoom(JsonData obj)
        {
            // On success nothing is stored and no event is raised; only a failure shows a popup.
            var serchRoom  = JsonUtility.FromJson<SearchRoomPackJson>(obj.ToJson());
            //搜索失败
            if (serchRoom.status == 0)
            {
                UIPopTool.ShowPop(serchRoom.message);
                return;
            }
        }
    }
}
