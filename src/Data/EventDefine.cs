/*
 * Declares the data shapes the app exchanges as JSON, plus one event type and a few shared
 * constants. Most classes are marked [Serializable] and have public fields, which is the form
 * Unity's JsonUtility maps by exact field name. A field must therefore keep the spelling of its
 * JSON key as it stands, or that value is left at its default. Response wrappers derive from
 * BaseResponse and add a result field that holds either one object or a list of the item classes
 * declared beside them. Nothing here has behavior; parsing and use happen in the callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TorroNia;
using System.Collections.Concurrent;
using UnityEngine.Networking;
using Ma;
namespace Data
{
    public class EventDefine
    {
    }

    /// <summary>
    /// 登录成功
    /// </summary>
    public class LoginCompleteArgs : BaseEventArgs
    {
        /// <summary>
        /// The id comes from the hash of the Type object when the class initializes, so it works as
        /// a key within the running process and is not a value to store or send between runs.
        /// </summary>
        public static readonly int EventId = typeof(LoginCompleteArgs).GetHashCode();
    }
    //pc登录返回
    [Serializable]
    public class BaseResponse
    {
        /// <summary>
        /// Status code of the reply. Subclasses inherit it together with message, so a single parse
        /// yields both the outcome and the payload.
        /// </summary>
        public int status;
        public string message;
    }
    /// <summary>
    /// Adds no fields, so parsing into it reads only status and message.
    /// </summary>
    public class PCLogin : BaseResponse
    {

    }
    [Serializable]
    public class RWeChatLogin
    {
        public string token;
        public string user_id;
    }
    [Serializable]
    public class UserInfo
    {
        /// <summary>
        /// Profile record. Counters such as levels, charm_value, exp and gold are strings while age
        /// and mch are ints, so callers must parse the strings before doing arithmetic.
        /// </summary>
        public string id;
        public string game;
        public string headImg;
        public string wall_image;
        public string nickname;
        public string note_name;
        public int friend_type; //0非好友 1 好友 2关注
        public string address;
        public int age;
        public string social_value;
        public string constellation;
        public string signature;
        public string sex;
        public int mch;
        public string levels;
        public string charm_value;
        public string exp;
        public string gold;
        public string[] imgs;
        public string szr;
        public string nearby_status;
        public string birthday;
    }
    //附近扫一扫返回的信息
    [Serializable]
    public class ScanUserInfo
    {
        /// <summary>
        /// Reduced profile holding only id, avatar and the two name fields.
        /// </summary>
        public string id;
        public string headImg;
        public string nickname;
        public string note_name;
    }


    //发现的添加好友信息
    public class DiscoverInfos
    {
        /// <summary>
        /// Paging metadata that lets a caller tell whether another page exists; for example,
        /// current_page 2 with last_page 3 means one more page remains.
        /// </summary>
        public int total;
        public int per_page;
        public int current_page;
        public int last_page;
        /// <summary>
        /// Starts as an empty list, so code that iterates it before a parse sees zero items instead
        /// of null.
        /// </summary>
        public List<PerUserData> data = new List<PerUserData>();
    }
    //发现的添加好友信息
    public class FriendInfos
    {
        /// <summary>
        /// Same paging layout as DiscoverInfos, but the items are DisFriendJson.
        /// </summary>
        public int total;
        public int per_page;
        public int current_page;
        public int last_page;
        public List<DisFriendJson> data = new List<DisFriendJson>();
    }

    [Serializable]
    public class TaskListJson
    {
        /// <summary>
        /// Holds the tasks under the key TaskList. JsonUtility only parses an object at the top
        /// level, so an array has to sit under a named field like this.
        /// </summary>
        public List<TaskJson> TaskList = new List<TaskJson>();
    }
    [Serializable]
    public class TaskJson
    {
        public int task_id;
        public string task_name;
        /// <summary>
        /// finish_num is a string while total_num is an int, so a progress check such as "3" of 5
        /// needs finish_num parsed before comparing.
        /// </summary>
        public string finish_num;
        public int total_num;
        public string status;
        public int gold; //奖励金币
        public int href_type; //跳转类型   现实有更多按钮
        public int exp; //奖励经验
        public string level; //升级类型
    }
    [Serializable]
    public class CommentListJson : BaseResponse
    {
        /// <summary>
        /// Comments arrive under result, beside the inherited status and message.
        /// </summary>
        public List<CommentJson> result = new List<CommentJson>();
    }

    [Serializable]
    public class CommentJson
    {
        public int id; //评论id
        public int dynamic_id; //动态id
        public string content; //评论内容
        public int user_id; //当前评论人
        /// <summary>
        /// Creation time as an unparsed string.
        /// </summary>
        public string creat_time;
        public string headImg; //当前评论人头像
        public int commont_userstatus; //0还原 1屏蔽 2巨魔摹
        public string commont_username; //姓名
    }
    [Serializable]
    public class ReprotInfo
    {
        public int id;
        public string name;
        //未处理 1封禁 2禁言
        public int content_status;
    }
    [Serializable]
    public class ReportListJson
    {
        /// <summary>
        /// Does not derive from BaseResponse, so a parse into it reads only result; status and
        /// message are ignored.
        /// </summary>
        public List<ReprotInfo> result = new List<ReprotInfo>();
    }
    [Serializable]
    /// <summary>
    /// 本类用在思秀相	册页面动态获取功能
    /// </summary>
    public class HomeWallImgListJson : BaseResponse
    {
        public List<HomeWallImgJson> result = new List<HomeWallImgJson>();
    }
    [Serializable]
    public class HomeWallImgJson
    {
        /// <summary>
        /// 图片urL
        /// </summary>
        public string slideshow_url;

        /// <summary>
        /// 显示时间
        /// </summary>
        public int second;
    }
    [Serializable]
    /// <summary>
    /// 本类用在获取签到数据有奖励功能
    /// </summary>
    public class SignJson : BaseResponse
    {
        /// <summary>
        /// Each element is one sign-in term with its per-day states in time.
        /// </summary>
        public List<SignPackJson> result = new List<SignPackJson>();
    }
    [Serializable]
    /// <summary>
    /// 本类用在获取签到数据有奖励功能
    /// </summary>
    public class SignPackJson
    {
        /// <summary>
        /// 签到数据
        /// </summary>
        /// 
        public string term_name;
        /// <summary>
        /// start_time, end_time, total_days and current_time all arrive as strings, so date math or
        /// counting needs parsing first.
        /// </summary>
        public string start_time;
        public string end_time;
        public string total_days;
        public string current_time;

        /// <summary>
        /// Term status is a string, unlike the per-day status, which is an int.
        /// </summary>
        public string current_status;

        /// <summary>
        /// One SignPackDayJson per day of the term, each using the 1/2/3 status codes noted on that
        /// class.
        /// </summary>
        public List<SignPackDayJson> time = new List<SignPackDayJson>();
    }
    [Serializable]
    /// <summary>
    /// 本类用在获取签到数据有奖励功能
    /// </summary>
    public class SignPackDayJson
    {
        /// <summary>
        /// 签到数据
        /// </summary>
        /// 

        public string day;
        public int status; //状态1是未领取 2是已领取 3是不可领取
    }
    [Serializable]
    /// <summary>
    /// 本类用在交友世界请求当前用户历史活动数据
    /// </summary>
    public class CoverJson : BaseResponse
    {

        /// <summary>
        /// Cover entries, each an image address paired with an int status.
        /// </summary>
        public List<CoverPackJson> result = new List<CoverPackJson>();
    }


    [Serializable]
    public class CoverPackJson
    {
        /// <summary>
        /// 未解锁的活动动态
        /// </summary>
        public string cover_url;
        public int status;
    }

    [Serializable]
    /// <summary>
    /// 本类用在思秀相册页面动态获取功能
    /// </summary>
    public class UserAlbumJson : BaseResponse
    {
        /// <summary>
        /// Album entries, each a creation time plus a list of strings for that entry.
        /// </summary>
        public List<UserOneAlbum> result = new List<UserOneAlbum>();
    }

    [Serializable]
    public class UserOneAlbum
    {
        public string create_time;
        /// <summary>
        /// 动态具体内容
        /// </summary>
        public List<string> picture_text = new List<string>();

    }

    [Serializable]
    /// <summary>
    /// 检查版本更新
    /// </summary>
    public class NextUpdateJson : BaseResponse
    {
        public bool is_update;
        public bool is_required;
        public string latest_version;
        public string update_note;
        public string time;
        public string down_link;
    }
    [Serializable]
    public class NearbyJson
    {
        /// <summary>
        /// distance is a string while user_id and sex are ints. Here sex is numeric, whereas
        /// UserInfo.sex is a string.
        /// </summary>
        public string distance;
        public string nickname;
        public string headImg;
        public int user_id;
        public int sex;
    }

    [Serializable]
    /// <summary>
    /// 附近列表
    /// </summary>
    public class NearbyListJson : BaseResponse
    {
        public List<NearbyJson> result = new List<NearbyJson>();
    }
    [Serializable]
    public class FriendJson
    {
        /// <summary>
        /// friend_id is a string here but an int in BlackItemJson, so ids from the two lists need
        /// converting before they are compared.
        /// </summary>
        public string friend_id;
        public string note_name;
        public int sex;
        public string headImg;
    }
    [Serializable]
    public class FriendListJson : BaseResponse
    {
        public List<FriendJson> result = new List<FriendJson>();
    }
    [Serializable]
    public class UpdateJson
    {
        /// <summary>
        /// Holds one raw string per entry under the key data.
        /// </summary>
        public string data;
    }

    [Serializable]
    public class UpdateUserListJson : BaseResponse
    {
        public List<UpdateJson> result = new List<UpdateJson>();
    }
    [Serializable]
    /// <summary>
    /// 注册获取Im相关
    /// </summary>
    public class ImJson
    {
        /// <summary>
        /// The signature and both time fields are all kept as strings.
        /// </summary>
        public string UserSig;

        public string creat_time;

        public string term_of_validity;
    }

    [Serializable]
    /// <summary>
    /// 注册获取Im相关
    /// </summary>
    public class ImListJson
    {
        /// <summary>
        /// Not a BaseResponse, so only result is read from the reply.
        /// </summary>
        public List<ImJson> result = new List<ImJson>();
    }


    /// <summary>
    /// 添加好友
    /// </summary>
    public class AddFriendJson : BaseResponse
    {
        /// <summary>
        /// result is a bare int here rather than an object or a list.
        /// </summary>
        public int result;
    }
    [Serializable]
    /// <summary>
    /// 黑名单
    /// </summary>
    public class BlackListJson : BaseResponse
    {
        public List<BlackItemJson> result = new List<BlackItemJson>();
    }
    [Serializable]
    public class BlackItemJson
    {
        public int friend_id;
        public string note_name;
        public string headImg;
    }
    [Serializable]
    public class UserLevelPack : BaseResponse
    {
        /// <summary>
        /// result is a single object rather than a list.
        /// </summary>
        public UserLevelJson result;
    }
    [Serializable]
    public class UserLevelJson
    {
        public string user_id;
        /// <summary>
        /// All level and experience values are ints, so they are ready for arithmetic without
        /// parsing.
        /// </summary>
        public int now_level;
        public int next_level;
        public int needexp;
        public int total_exp;
    }
    [Serializable]
    /// <summary>
    /// 用户大神数据 比例
    /// </summary>
    public class SupermanJson : BaseResponse
    {
        public SupermanJsonPack result;
    }
    [Serializable]
    public class SupermanJsonPack
    {
        public int super_man;
    }

    [Serializable]
    public class CouponListJson : BaseResponse
    {
        /// <summary>
        /// result is one object holding a merchant id and its coupon list under weiquans.
        /// </summary>
        public ShopCouponJson result;
    }

    [Serializable]
    public class ShopCouponJson
    {
        public int merc_id;
        public List<CouponInfoJson> weiquans = new List<CouponInfoJson>();
    }

    [Serializable]
    public class CouponInfoJson
    {
        public int id;
        public string name;
        /// <summary>
        /// Price and the validity bounds are strings; exp_from and exp_to must be parsed before
        /// dates can be compared.
        /// </summary>
        public string price;
        public string exp_from;
        public string exp_to;
        public string offer_tip; //获得礼券的说明
        public string use_tip; //兑换的说明
    }

    [Serializable]
    public class KnapsackJson
    {
        public string user_id;
        /// <summary>
        /// The paging fields mix types: total and page_no are strings, while page_size is an int.
        /// </summary>
        public string total;
        public int page_size;
        public string page_no;
        /// <summary>
        /// Items sit under the key weiquan, singular, unlike weiquans in ShopCouponJson.
        /// </summary>
        public List<KnapsackItemJson> weiquan = new List<KnapsackItemJson>();
    }

    [Serializable]
    public class KnapsackItemJson
    {
        public string name;
        public string goods_name;
        public string goods_link;
        public string exp_from;
        public string exp_to;
        public int id;
        public int gid;
    }

    /// <summary>
    /// SDK相关
    /// </summary>
    public class SDKJson
    {

    }

    [Serializable]
    public class WeiXinLoginJson //短token包
    {
        public string openid;
        public string access_token;
        public string refresh_token;
        public string scope;
        public string unionid; //微信在保证用户移动端&网站应用微信登录的帐号一致性前提下，需要返回unionid给第三方应用开发者
        public int expires_in;
    }
    [Serializable]
    public class WeiXinUserInfo
    {
        public string openid;   //=	string	普通用户的标识，对当前开发者帐号唯一
        public string nickname; //=	string	普通用户昵称
        public int sex;      //=	number	普通用户性别，1为男性，2为女性
        public string province; //=	string	普通用户个人资料填写的省份
        public string city;   //=	string	普通用户个人资料填写的城市
        public string country;    //=	string	国家，如中国为CN
        public string headimgurl;  // number	用户头像，最后一个数值代表正方形头像大小（有0、46、64、96、132数值可选，0代表640*640正方形头像），用户没有头像时该项为空。若用户更换头像，原有头像URL将失效
        public string privilege;   //=	string	用户特权信息，json数组，如微信沃卡用户为（chinaunicom）
        public string unionid;   //=	string	微信在保证用户移动端&网站应用微信登录的帐号一致性前提下，需要返回unionid给第三方应用开发者
    }
    [Serializable]
    public class WeiXinRefreshToken //短token刷新后
    {
        /// <summary>
        /// Same fields as WeiXinLoginJson, minus unionid.
        /// </summary>
        public string access_token;
        public string refresh_token;
        public string openid;
        public string scope;
        public int expires_in;
    }

    [Serializable]
    public class WeiXinMsg
    {
        /// <summary>
        /// errcode is a string here, so comparing it against a numeric code needs the string form.
        /// </summary>
        public string errcode;
        public string errmsg;
        public string rid;
    }


    public class WuConstant
    {
        //模型类通用常量
        //通用模型标签
        public static string MapBuildLogo = "MapBuildLogo"; //对象池建筑物Logo
        public static string MapAreaLogo = "MapAreaLogo"; //对象池建筑物Logo
        public static string UICAreaPoint = "UICAreaPoint";
        //模型类通用属性
        public static int WuLogoScale = 60;

        //模型类类专属常量
        public static string MapScene = "BaseMap";
        /// <summary>
        /// Location codes are the strings "3" and "2", so compare them against string values, not
        /// ints.
        /// </summary>
        public static string NotLocation = "3";
        public static string Location = "2";
    }
}
