/*
 * Defines event argument types for creating, refreshing and removing a game room, each with an
 * EventId taken from its Type's hash code, plus an empty RoomMa singleton manager.
 */
using TorroNia;
using BestHTTP;
using BestHTTP.JSON.LitJson;
using UnityEngine;

namespace Ma
{
    #region 创建游戏房间

    public class CreateGameRoomArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(CreateGameRoomArgs).GetHashCode();

        /// <summary>
        /// Only CreateGameRoomArgs carries data: this int, 0 by default.
        /// </summary>
        public int type = 0; 
    }

    #endregion

    #region 刷新房间

    public class RefreshRoomArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(RefreshRoomArgs).GetHashCode();
    }

    #endregion

    #region 移除房间

    public class RemoveRoomArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(RemoveRoomArgs).GetHashCode();
    }

    #endregion

    public class RoomMa : BaseLogicMa<RoomMa>
    {
        private RoomMa()
        {

        }
    }
}
