// Stand-in for the WeChat sign-in plug-in: the account the person picks in WeChat comes from the settings WEIXIN_OPENID,
// WEIXIN_NICKNAME, WEIXIN_SEX, WEIXIN_HEADIMGURL or the console's `wechat` command; answers go to WeiXinSDK.
using System;
using System.Text;
using System.Text.Json;
using com.unity3d.player;

namespace valtalix.social.com.handler
{
    public static class WeiXinTool
    {
        /// <summary>The account the person signs in with; no openid = the person does not sign in.</summary>
        public static string openid = Environment.GetEnvironmentVariable("WEIXIN_OPENID");
        public static string nickname = Environment.GetEnvironmentVariable("WEIXIN_NICKNAME");
        public static string sex = Environment.GetEnvironmentVariable("WEIXIN_SEX");
        public static string headimgurl = Environment.GetEnvironmentVariable("WEIXIN_HEADIMGURL");
        static string accessToken, heldRefreshToken;

        /// <summary>Takes the tokens the app kept from an earlier sign-in.</summary>
        public static void register(string appid, string secret, string openId, string refreshToken, string unionid, string accessToken)
        {
            WeiXinTool.accessToken = accessToken;
            heldRefreshToken = refreshToken;
        }

        /// <summary>Signs in: the tokens, then the profile; "Fail" when the person signs in with no account.</summary>
        public static void login()
        {
            if (string.IsNullOrEmpty(openid))
            {
                Send("OnWeiXinLogin", "Fail");
                return;
            }
            accessToken = Guid.NewGuid().ToString("N");
            heldRefreshToken = Guid.NewGuid().ToString("N");
            Send("OnWeiXinLogin", JsonSerializer.Serialize(new
            {
                openid, access_token = accessToken, refresh_token = heldRefreshToken, scope = "snsapi_userinfo", unionid = "union-" + openid, expires_in = 7200
            }));
            getUserInfo();
        }

        /// <summary>The profile of the signed-in account (the nickname as UTF-8 bytes read as Latin-1, as the plug-in hands it
        /// on); error 42001 without a token.</summary>
        public static void getUserInfo()
        {
            if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(openid))
            {
                Send("OnWeiXinPlayerInfo", JsonSerializer.Serialize(new { errcode = "42001", errmsg = "access_token expired", rid = "" }));
                return;
            }
            Send("OnWeiXinPlayerInfo", JsonSerializer.Serialize(new
            {
                openid, nickname = Encoding.Latin1.GetString(Encoding.UTF8.GetBytes(nickname ?? "")), sex = int.TryParse(sex, out var s) ? s : 0,
                province = "", city = "", country = "", headimgurl = headimgurl ?? "", unionid = "union-" + openid
            }));
        }

        /// <summary>A new access token for the refresh token handed out last; otherwise the refresh fails.</summary>
        public static void refreshToken(string refreshToken)
        {
            if (string.IsNullOrEmpty(refreshToken) || refreshToken != heldRefreshToken || string.IsNullOrEmpty(openid))
            {
                Send("OnWeiXinRefreshInfoFail", "invalid refresh_token");
                return;
            }
            accessToken = Guid.NewGuid().ToString("N");
            Send("OnWeiXinRefreshInfo", JsonSerializer.Serialize(new
            {
                access_token = accessToken, refresh_token = refreshToken, openid, scope = "snsapi_userinfo", expires_in = 7200
            }));
        }

        /// <summary>WeChat opens the coupon card; here a line on the screen.</summary>
        public static void OpenCupon(string id) => Console.WriteLine("[WeChat] coupon " + id + " opened");

        static void Send(string method, string message) => UnityPlayer.UnitySendMessage("WeiXinSDK", method, message);
    }
}
