/*
 * Connects WeChat login to a static Android Java class through AndroidSDKHelper. Init registers
 * the app with the stored tokens, and the login, refresh and user-info calls go to native code.
 * Replies come back as JSON text in the On* methods, which update PlayerData tokens and absolute
 * expiry times, keep the parsed records in PlayerMa, and pass the user details on to LoginMa. The
 * iPhone branches do nothing.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using TorroNia;
using System;
/// <summary>
/// 用于微信SDK
/// </summary>
public class WeiXinSDK : SingletonMono<WeiXinSDK>
{
    public string appid = string.Empty;
    public string secretKey = string.Empty;
    private string weixinClass = "valtalix.social.com.handler.WeiXinTool";
    public bool isInstallWeiXin;
    public void Init()
    {
        PlayerData playerData = PlayerData.I;
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            // Sends the credentials and the tokens kept in PlayerData from an earlier login.
            AndroidSDKHelper.FuncStaticCall(weixinClass, "register", appid, secretKey, playerData.OpenId,
                playerData.RefreshToken,
                playerData.Unionid,
                playerData.AccessToken);
        }
        else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
    }

    public void WeiXinLogin()
    {

         if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            AndroidSDKHelper.FuncStaticCall(weixinClass, "login");
        }
        else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            
        }
    }

    public void RefreshToken()
    {
         // Runs on every platform except iPhone, the editor included.
         if (UnityEngine.Application.platform != RuntimePlatform.IPhonePlayer)
        {
            AndroidSDKHelper.FuncStaticCall(weixinClass, "refreshToken",PlayerData.I.RefreshToken);
        }
    }

    public void GetUserInfo()
    {
         if (UnityEngine.Application.platform != RuntimePlatform.IPhonePlayer)
        {
            AndroidSDKHelper.FuncStaticCall(weixinClass, "getUserInfo");
        }
    }

    public static string GetUFT8(string unicodeString)
    {
        // Encodes each character as one Latin-1 byte and decodes those bytes as UTF-8. This
        // restores text whose UTF-8 bytes were read one per character: "Ã©" gives bytes C3 A9,
        // which decode to "é". Characters above U+00FF cannot be encoded this way and become '?'.
        System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("ISO-8859-1");
        System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
        byte[] encodedBytes = encoding.GetBytes(unicodeString);
        return utf8.GetString(encodedBytes);
    }


    public void OpenCupon(string cuponId)
    {
        AndroidSDKHelper.FuncStaticCall(weixinClass, "OpenCupon",cuponId);
    }

    public void OnWeiXinLogin(string msg)
    {
        Debug.Log("OnWeiXinLogin 收到回调");
        // The exact text "Fail" marks a failed login; anything else is parsed as JSON.
        if (msg == "Fail")
        {
            Debug.LogError("微信登录失败");
            return;
        }

        var login = JsonUtility.FromJson<Data.WeiXinLoginJson>(msg);
        PlayerMa.I.weixin = login;

        PlayerData playerData = PlayerData.I;
        playerData.AccessToken = login.access_token;
        playerData.RefreshToken = login.refresh_token;
        // Expiry fields hold absolute times, now plus a lifetime: with now 1,000,000 and
        // expires_in 7200, AccessTokenExpiresIn becomes 1,007,200. The refresh expiry adds a fixed
        // 864000 to the same timestamp.
        int timeStamp = (int)DateTool.GetCurUnixTime();
        playerData.AccessTokenExpiresIn = timeStamp + login.expires_in;
        playerData.RefreshTokenExpiresIn = timeStamp+ 864000;
        playerData.OpenId = login.openid;
        playerData.Unionid = login.unionid;
        Debug.Log("微信构建完毕: " + login);
    }
    public void OnWeiXinPlayerInfo(string msg)
    {
        Debug.Log("OnWeiXinPlayerInfo 收到回调: " + msg );
        var userInfo = JsonUtility.FromJson<Data.WeiXinUserInfo>(msg);
        if (userInfo == null)
        {
            Debug.LogError("拉取用户信息失败");
            return;
        }
        try
        {
            // The same text is parsed again as an error record. An errcode of "42001" zeroes both
            // expiry times, hides the wait circle and ends here; a parse error is only logged and
            // processing continues.
            var errocode = JsonUtility.FromJson<Data.WeiXinMsg>(msg);
            if (errocode.errcode== "42001")
            {
                PlayerData playerData = PlayerData.I;
                playerData.RefreshTokenExpiresIn = 0;
                playerData.AccessTokenExpiresIn = 0; 
                UIMa.DisplayUI(EUI.UIWaitCircle, false);
                return;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("尝试判断微信是否过期Token ");
            Debug.LogError(e.Message);
        }

        // Nicknames are re-decoded on every platform except iPhone, before being stored and passed
        // on.
        if (UnityEngine.Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("微信Nick: " + userInfo.nickname);
            userInfo.nickname = GetUFT8(userInfo.nickname);
            Debug.Log("转换之后微信Nick: " + userInfo.nickname);
        }
        PlayerMa.I.userInfo = userInfo;

        // Hands the user details to LoginMa, which continues the game login.
        Ma.LoginMa.I.WeixinLogin(userInfo.openid, userInfo.unionid,userInfo.sex, userInfo.headimgurl, userInfo.nickname);
    }
    public void OnWeiXinRefreshInfo(string msg)
    {
        Debug.Log("OnWeiXinRefreshInfo 收到回调");
        var refresh = JsonUtility.FromJson<Data.WeiXinRefreshToken>(msg);
        if (refresh == null)
        {
            Debug.LogError("刷新Token失败");
            return;
        }


        PlayerData playerData = PlayerData.I;
        // A matching token is only logged; both tokens and the access expiry are overwritten
        // either way, and the refresh expiry is left unchanged.
        if (playerData.AccessToken == refresh.access_token)
        {
            Debug.Log("相同Token 延长时间: "+ refresh.expires_in);
        }
        playerData.AccessToken = refresh.access_token;
        playerData.RefreshToken = refresh.refresh_token;
        playerData.AccessTokenExpiresIn = (int)DateTool.GetCurUnixTime()+ refresh.expires_in;
    }
    public void OnWeiXinRefreshInfoFail(string msg)
    {
        Debug.Log("OnWeiXinRefreshInfoFail 收到回调: 刷新失败" + msg);
        PlayerData playerData = PlayerData.I;
        // Zeroing both expiry times leaves them in the past.
        playerData.RefreshTokenExpiresIn = 0;
        playerData.AccessTokenExpiresIn = 0;
       
        UIMa.DisplayUI(EUI.UIWaitCircle, false);
    }

    public void OnWeiXinInstall(string str)
    {
        Debug.Log("是否安装微信: " + str);
        // Only the exact text "true" marks WeChat as installed.
        if (str == "true")
        {
            isInstallWeiXin = true;
        }
        else
        {
            isInstallWeiXin = false;

        }
    }

    /// <summary>
    /// 获取版本信息
    /// </summary>
    [DllImport("__Internal")]
    private static extern void WeChatIsInstall();
    public void CheckWeiXin()
    {
    }
}
