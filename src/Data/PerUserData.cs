using System;
using System.Collections.Generic;

namespace Data
{
    /// <summary>
    /// One moment (post) of a feed as the server sends it.
    /// </summary>
    [Serializable]
    public class PerUserData
    {
        public int dynamic_id;
        public int user_id;
        public string content = "";
        public string create_time;
        public List<string> picture_text = new List<string>();
        /// <summary>
        /// Video URL; "" when the moment has none.
        /// </summary>
        public string video_text = "";
        public string favor_num;
        public string comment_num;
        /// <summary>
        /// 2 not liked, 3 liked.
        /// </summary>
        public int favor_type;
        public string dynamic_user_headImg;
        public string dynamic_user_name;
        /// <summary>
        /// 0 and 3 hide the follow button.
        /// </summary>
        public int friend_type;
    }
}
