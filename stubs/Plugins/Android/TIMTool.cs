// Stand-in for the Tencent IM plug-in: the sign-in is kept, the native conversation list and chat screens are shown
// as lines of text with the ids and titles they were given; the conversations are those opened on this phone.
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.unity3d.player.tim
{
    public static class TIMTool
    {
        static string userID = "", chatName = "";
        // The signed-in user's conversations: the other side's id and the chat's title, oldest first.
        static readonly List<KeyValuePair<string, string>> conversations = new List<KeyValuePair<string, string>>();

        public static void SetIm(string userID, string userSig)
        {
            if (userID != TIMTool.userID) conversations.Clear();
            TIMTool.userID = userID;
            Show("signed in as " + userID);
        }

        /// <summary>The signed-in IM user.</summary>
        public static string GetID() => userID;

        /// <summary>The name of the chat shown last.</summary>
        public static string GetName() => chatName;

        public static void ShowConversationUI(int isOpen, int top)
        {
            if (isOpen != 1)
            {
                Show("conversation list hidden");
                return;
            }
            var list = conversations.Select(c => c.Value + " (" + c.Key + ")").ToList();
            Show("conversation list shown" + (top > 0 ? " below a strip of " + top : "") + ": "
                + (list.Count > 0 ? string.Join(", ", list) : "no conversations"));
        }

        public static void ShowChatUI(string id, string title)
        {
            chatName = title;
            conversations.RemoveAll(c => c.Key == id);
            conversations.Add(new KeyValuePair<string, string>(id, title));
            Show("chat with " + title + " (" + id + ") shown");
        }

        public static void OpenConversation() => Show("conversation opened");

        public static void SetChatUI(bool value) => Show("chat screen " + (value ? "on" : "off"));

        public static void DeleteAllConversation()
        {
            conversations.Clear();
            Show("all conversations deleted");
        }

        public static void DeleteConversation(string id)
        {
            conversations.RemoveAll(c => c.Key == id);
            Show("conversation with " + id + " deleted");
        }

        public static void cleanDatabases() => Show("local cache cleared");

        static void Show(string what) => Console.WriteLine("[IM] " + what);
    }
}
