/*
 * Process-wide store of login tokens, account ids and notification settings, backed by
 * PlayerPrefs. Load fills the fields from saved keys without firing any callbacks. Each property
 * setter ignores unchanged values, writes the new value to PlayerPrefs at once, then invokes its
 * own Action if one is attached. Save writes every field again. Load has to run before the
 * properties are read, otherwise they return the in-code defaults.
 */
using System;
using UnityEngine;
/// <summary>
/// 玩家数据
/// </summary>
public class PlayerData
{
    private static PlayerData i;
    /// <summary>
    /// Created lazily on first access and kept for the life of the process.
    /// </summary>
    public static PlayerData I
    {
        get
        {
            if (i == null)
            {
                i = new PlayerData();
            }
            return i;
        }
    }
    /// <summary>
    /// 用户唯一识别id
    /// </summary>
    string token = "";

    /// <summary>
    /// 访问令牌
    /// </summary>
    string accessToken = "";
    /// <summary>
    /// 刷新令牌
    /// </summary>
    string refreshToken = "";

    /// <summary>
    /// accessToken的生命周期，单位为秒
    /// </summary>
    int accessTokenExpiresIn;
    /// <summary>
    /// refreshToken的生命周期，单位为秒
    /// </summary>
    int refreshTokenExpiresIn;
    /// <summary>
    /// 授权用户唯一标识
    /// https://wiki.connect.qq.com/%e8%8e%b7%e5%8f%96%e7%94%a8%e6%88%b7openid_oauth2-0
    /// </summary>
    string openId = "";
    /// <summary>
    /// 用户在开放平台的唯一标识符，在满足UnionID下发条件的情况下会返回
    /// https://developers.weixin.qq.com/community/develop/doc/000cacfa20ce88df04cb468bc52801
    /// </summary>
    string unionid = "";
    /// <summary>
    /// 是否已经同意了隐私协议
    /// </summary>
    int privacyPolicy;
    /// <summary>
    /// 消息声音 0关闭 1开启
    /// </summary>
    int messageAudio = 1;
    /// <summary>
    /// 消息抖动 0关闭 1开启
    /// </summary>
    int messageShake = 1;
    /// <summary>
    /// 是否开启新朋友提醒
    /// </summary>
    int friendNearby = 1;

    /// <summary>
    /// 电话号码
    /// </summary>
    private string phone = "";


    /// <summary>
    /// PlayerPrefs keys, one per field. Renaming one makes previously stored values unreadable
    /// under the new key.
    /// </summary>
    string tokenUn = "tokenUn";
    string accessTokenUn = "accessTokenUn";
    string refreshTokenUn = "refreshTokenUn";
    string accessTokenExpiresInUn = "accessTokenExpiresInUn";
    string refreshTokenExpiresInUn = "refreshTokenExpiresInUn";
    string openIdUn = "openIdUn";
    string unionidUn = "unionidUn";
    string privacyPolicyUn = "privacyPolicyUn";
    string messageAudioUn = "messageAudioUn";
    string messageShakeUn = "messageShakeUn";
    string friendNearbyUn = "friendNearbyUn";
    string phoneUn = "phoneUn";



    /// <summary>
    /// 用户唯一识别id
    /// </summary>
    public string Token 
    {
        get
        {
            return token;
        }
        // Equal values return early, so assigning the same token neither writes to PlayerPrefs nor
        // notifies listeners.
        set
        {
            if(token == value)
            {
                return;
            }
            token = value;
            // The field is updated before the write and the callback, so a listener reading Token
            // sees the new value.
            PlayerPrefs.SetString(tokenUn, token);
            if (OnToken != null)
            {
                OnToken(token);
            }
        }
    }

    /// <summary>
    /// Single-cast delegate field. Assigning with = replaces any earlier listener, while += adds to
    /// it.
    /// </summary>
    public System.Action<string> OnToken;
    /// <summary>
    /// 访问令牌
    /// </summary>
    public string AccessToken 
    {
        get 
        {
            return accessToken;
        }
        // Same pattern as Token: skip if equal, store, persist, notify.
        set 
        {
            if (accessToken == value)
            {
                return;
            }
            accessToken = value;
            // Persisted immediately on change rather than waiting for Save.
            PlayerPrefs.SetString(accessTokenUn, accessToken);
            if(OnAccessToken != null)
            {
                OnAccessToken(accessToken);
            }
        }
    }

    public System.Action<string> OnAccessToken;

    /// <summary>
    /// 刷新令牌
    /// </summary>
    public string RefreshToken 
    {
        get 
        {
            return refreshToken;
        }
        // A change fires OnRefreshToken with the new string.
        set 
        {
            if (refreshToken == value)
            {
                return;
            }
            refreshToken = value;
            PlayerPrefs.SetString(refreshTokenUn, refreshToken);
            if (OnRefreshToken != null)
            {
                OnRefreshToken(refreshToken);
            }
        }
    }

    public System.Action<string> OnRefreshToken;

    /// <summary>
    /// accessToken的生命周期，单位为秒
    /// </summary>
    public int AccessTokenExpiresIn 
    {
        get 
        {
            return accessTokenExpiresIn;
        }
        // Stored as a whole number of seconds. An unchanged value, such as 0 on a fresh install,
        // triggers no write.
        set 
        {
            if (accessTokenExpiresIn == value)
            {
                return;
            }
            accessTokenExpiresIn = value;
            PlayerPrefs.SetInt(accessTokenExpiresInUn, accessTokenExpiresIn);
            if (OnAccessTokenExpiresIn != null)
            {
                OnAccessTokenExpiresIn(accessTokenExpiresIn);
            }
        }
    }
    public System.Action<int> OnAccessTokenExpiresIn;
    /// <summary>
    /// refreshToken的生命周期，单位为秒
    /// </summary>
    public int RefreshTokenExpiresIn 
    {
        get 
        {
            return refreshTokenExpiresIn;
        }
        // Persisted with SetInt under its own key; the same latch against unchanged values
        // applies.
        set 
        {
            if (refreshTokenExpiresIn == value)
            {
                return;
            }
            refreshTokenExpiresIn = value;
            PlayerPrefs.SetInt(refreshTokenExpiresInUn, refreshTokenExpiresIn);
            if (OnRefreshTokenExpiresIn != null)
            {
                OnRefreshTokenExpiresIn(refreshTokenExpiresIn);
            }
        }
    }
    public System.Action<int> OnRefreshTokenExpiresIn;
    /// <summary>
    /// 授权用户唯一标识
    /// https://wiki.connect.qq.com/%e8%8e%b7%e5%8f%96%e7%94%a8%e6%88%b7openid_oauth2-0
    /// </summary>
    public string OpenId 
    {
        get 
        {
            return openId;
        }
        // Plain string comparison; null and "" count as different values, so switching between
        // them persists and notifies.
        set 
        {
            if (openId == value)
            {
                return;
            }
            openId = value;
            PlayerPrefs.SetString(openIdUn, openId);
            if (OnOpenId != null)
            {
                OnOpenId(openId);
            }
        }
    }
    public System.Action<string> OnOpenId;
    /// <summary>
    /// 用户在开放平台的唯一标识符，在满足UnionID下发条件的情况下会返回
    /// https://developers.weixin.qq.com/community/develop/doc/000cacfa20ce88df04cb468bc52801
    /// </summary>
    public string Unionid 
    {
        get 
        {
            return unionid;
        }
        // Follows the same store, persist and notify order as the other string properties.
        set 
        {
            if (unionid == value)
            {
                return;
            }
            unionid = value;
            PlayerPrefs.SetString(unionidUn, unionid);
            if (OnUnionid != null)
            {
                OnUnionid(unionid);
            }
        }
    }
    public System.Action<string> OnUnionid;
    /// <summary>
    /// 是否已经同意了隐私协议
    /// </summary>
    public int PrivacyPolicy 
    {
        get 
        {
            return privacyPolicy;
        }
        // Integer flag; the code does not limit it to 0 or 1.
        set 
        {
            if (privacyPolicy == value)
            {
                return;
            }
            privacyPolicy = value;
            PlayerPrefs.SetInt(privacyPolicyUn, privacyPolicy);
            if (OnPrivacyPolicy != null)
            {
                OnPrivacyPolicy(privacyPolicy);
            }
        }
    }
    public System.Action<int> OnPrivacyPolicy;
    /// <summary>
    /// 消息声音 0关闭 1开启
    /// </summary>
    public int MessageAudio 
    {
        get 
        {
            return messageAudio;
        }
        // 1 means on by default, both in the field initialiser and in Load's fallback.
        set 
        {
            if (messageAudio == value)
            {
                return;
            }
            messageAudio = value;
            PlayerPrefs.SetInt(messageAudioUn, messageAudio);
            if (OnMessageAudio != null)
            {
                OnMessageAudio(messageAudio);
            }
        }
    }
    public System.Action<int> OnMessageAudio;
    /// <summary>
    /// 消息抖动 0关闭 1开启
    /// </summary>
    public int MessageShake 
    {
        get 
        {
            return messageShake;
        }
        // Also defaults to 1 when no saved key exists.
        set 
        {
            if (messageShake == value)
            {
                return;
            }
            messageShake = value;
            PlayerPrefs.SetInt(messageShakeUn, messageShake);
            if (OnMessageShake != null)
            {
                OnMessageShake(messageShake);
            }
        }
    }
    public System.Action<int> OnMessageShake;
    /// <summary>
    /// 是否开启新朋友提醒
    /// </summary>
    public int FriendNearby 
    {
        get 
        {
            return friendNearby;
        }
        // Defaults to 1; a change is persisted and then reported through OnFriendNearby.
        set
        {
            if (friendNearby == value)
            {
                return;
            }
            friendNearby = value;
            PlayerPrefs.SetInt(friendNearbyUn, friendNearby);
            if (OnFriendNearby != null)
            {
                OnFriendNearby(friendNearby);
            }
        }
    }
    public System.Action<int> OnFriendNearby;

    /// <summary>
    /// 电话号码
    /// </summary>
    public string Phone 
    {
        get 
        {
            return phone;
        }
        // Stored as given, with no formatting or validation.
        set 
        {
            if (phone == value)
            {
                return;
            }
            phone = value;
            PlayerPrefs.SetString(phoneUn, phone);
            if (OnPhone != null)
            {
                OnPhone(phone);
            }
        }
    }
    public System.Action<string> OnPhone;
    /// <summary>
    /// Missing keys fall back to "" for strings, 0 for the token lifetimes and privacy flag, and 1
    /// for the three message settings. Writing the fields directly skips both the change check and
    /// the callbacks.
    /// </summary>
    public void Load()
    {
        token = PlayerPrefs.GetString(tokenUn, "");
        accessToken = PlayerPrefs.GetString(accessTokenUn, "");
        refreshToken = PlayerPrefs.GetString(refreshTokenUn, "");
        accessTokenExpiresIn = PlayerPrefs.GetInt(accessTokenExpiresInUn, 0);
        refreshTokenExpiresIn = PlayerPrefs.GetInt(refreshTokenExpiresInUn, 0);
        openId = PlayerPrefs.GetString(openIdUn, "");
        unionid = PlayerPrefs.GetString(unionidUn, "");
        privacyPolicy = PlayerPrefs.GetInt(privacyPolicyUn, 0);
        messageAudio = PlayerPrefs.GetInt(messageAudioUn, 1);
        messageShake = PlayerPrefs.GetInt(messageShakeUn, 1);
        friendNearby = PlayerPrefs.GetInt(friendNearbyUn, 1);
        phone = PlayerPrefs.GetString(phoneUn, "");
    }

    /// <summary>
    /// Rewrites all twelve keys from the current fields. The setters have already persisted each
    /// change, so this mainly restores keys that were removed externally.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString(tokenUn, token);
        PlayerPrefs.SetString(accessTokenUn, accessToken);
        PlayerPrefs.SetString(refreshTokenUn, refreshToken);
        PlayerPrefs.SetInt(accessTokenExpiresInUn, accessTokenExpiresIn);
        PlayerPrefs.SetInt(refreshTokenExpiresInUn, refreshTokenExpiresIn);
        PlayerPrefs.SetString(openIdUn, openId);
        PlayerPrefs.SetString(unionidUn, unionid);
        PlayerPrefs.SetInt(privacyPolicyUn, privacyPolicy);
        PlayerPrefs.SetInt(messageAudioUn, messageAudio);
        PlayerPrefs.SetInt(messageShakeUn, messageShake);
        PlayerPrefs.SetInt(friendNearbyUn, friendNearby);
        PlayerPrefs.SetString(phoneUn, phone);
    }
}
