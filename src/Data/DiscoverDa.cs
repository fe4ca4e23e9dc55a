namespace Data
{
    /// <summary>
    /// One post as read from the server; every field is kept as text.
    /// </summary>
    public class DiscoverDa
    {
        public string id;//发布者ID
        /// <summary>
        /// 昵称
        /// </summary>
        public string nickname;
        /// <summary>
        /// 性别
        /// </summary>
        public string sex;
        /// <summary>
        /// 头像
        /// </summary>
        public string pic;
        public string mess;
        /// <summary>
        /// 图片
        /// </summary>
        public string imges;
        /// <summary>
        /// 视频
        /// </summary>
        public string video;
        /// <summary>
        /// 视频封面
        /// </summary>
        public string video_frame;
        /// <summary>
        /// 位置 
        /// </summary>
        public string position;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string create_time;
        /// <summary>
        /// 是否删除
        /// </summary>
        public string is_del;
        /// <summary>
        /// 发布者收到赞的个数
        /// </summary>
        public string like_count;
        /// <summary>
        /// 动态ID
        /// </summary>
        public string dy_id;
        /// <summary>
        /// 用户是否点赞
        /// </summary>
        public string user_is_like;
    }
}
