// Stand-in for the Tencent IM plug-in: the sign-in is kept, the native conversation screens are shown as lines of text.
using System;

namespace com.unity3d.player.tim
{
    public static class TIMTool
    {
        static string userID = "", chatName = "";

        public static void SetIm(string userID, string userSig)
        {
            TIMTool.userID = userID;
            Show("signed in as " + userID);
        }

        /// <summary>The signed-in IM user.</summary>
        public static string GetID() => userID;

        /// <summary>The name of the chat shown last.</summary>
        public static string GetName() => chatName;

        public static void ShowConversationUI(int isOpen, int top) => Show("conversation list " + (isOpen == 1 ? "shown" : "hidden"));

        public static void ShowChatUI(string id, string title)
        {
            chatName = title;
            Show("chat with " + title + " (" + id + ") shown");
        }

        public static void OpenConversation() => Show("conversation opened");

        public static void SetChatUI(bool value) => Show("chat screen " + (value ? "on" : "off"));

        public static void DeleteAllConversation() => Show("all conversations deleted");

        public static void DeleteConversation(string id) => Show("conversation with " + id + " deleted");

        public static void cleanDatabases() => Show("local cache cleared");

        static void Show(string what) => Console.WriteLine("[IM] " + what);
    }
}
