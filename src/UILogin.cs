/*
 * Drives the login screen, where WeiXin, Sign in with Apple or PC login each proceed only while an
 * agreement toggle is on, and that toggle's state is kept in PlayerPrefs. NormalInit attaches the
 * listeners, restores the toggle and the last login type, starts the platform checks and a
 * coroutine that shows or hides the WeiXin and Apple buttons, and on iPhone may start an automatic
 * WeiXin login or a stored Apple ID check. The login paths hand off to LoginMa, and the
 * LoginComplete event then hides this UI. Update keeps pumping the AppleAuthManager so its
 * callbacks arrive.
 */
using System;
using System.Collections;
using AppleAuth;
using AppleAuth.Enums;
using AppleAuth.Extensions;
using AppleAuth.Interfaces;
using AppleAuth.Native;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;
using PlayerPrefs= UnityEngine.PlayerPrefs;

public class UILogin:BaseILUI
{



    /// <summary>
    /// PlayerPrefs key for the agreement toggle: "1" when on, "0" when off, and NormalInit treats
    /// any other value, including a missing key, as off.
    /// </summary>
    public string  commentsStr = "Comments";
    [SerializeField]
    public Text mHit;
    [SerializeField]
    public Image mIcon;
    /// <summary>
    /// Agreement toggle; the PC, WeiXin and Apple handlers all show a popup and stop while it is
    /// off.
    /// </summary>
    [SerializeField]
    public Toggle mComments;
    [SerializeField]
    public Button mBtnUser;
    [SerializeField]
    public Button mBtnPrivacy;
    [SerializeField]
    public Button mBtnPCLogin;
    [SerializeField]
    public Button mBtnWeiXin;
    [SerializeField]
    public Button mBtnApple;
    [SerializeField]
    public InputField mPCInputField;
    
    private void OnClickComments(Toggle go){
            PlayerPrefs.SetString(commentsStr, go.isOn ? "1" : "0");
        }
    private void OnClickBtnUser(Button go){
            TorroNia.UIMa.ShowUI(EUI.UIUserProtocol);
        }
    private void OnClickBtnPrivacy(Button go){
            TorroNia.UIMa.ShowUI(EUI.UISoftwareProtocol);
        }
    private void OnClickBtnPCLogin(Button go){
			if(!mComments.isOn){
             TorroNia.UIPopTool.ShowPop("请同意服务协议");
                return;
            }
			// The callback runs LoginComplete once PCLogin reports back.
			TorroNia.Singleton<Ma.LoginMa>.I.PCLogin(mPCInputField.text, ()=>{
             TorroNia.Singleton<Ma.LoginMa>.I.LoginComplete();
            });
        }
    private void OnClickBtnWeiXin(Button go){
            if(!mComments.isOn){
             TorroNia.UIPopTool.ShowPop("请先同意服务协议");
                return;
            }
             // The login type is saved before the SDK call, so a later iPhone launch can try an
             // automatic WeiXin login in NormalInit.
             PlayerPrefs.SetString(loginTypeStr,loginTypeWexin);
             TorroNia.SingletonMono<WeiXinSDK>.I.WeiXinLogin();
        }
    private void OnClickBtnApple(Button go){
        if(!mComments.isOn){
             TorroNia.UIPopTool.ShowPop("请先同意服务协议");
                return;
            }
         PlayerPrefs.SetString(loginTypeStr,loginTypeApple);
            // Requests email and full name; OnLoginSucceedApple uses the name's nickname when the
            // credential carries one.
            var loginArgs = new AppleAuthLoginArgs(LoginOptions.IncludeEmail | LoginOptions.IncludeFullName);

            appleAuthMa.LoginWithAppleId(
                loginArgs,
                credential =>
                {
                   
                     Debug.Log("苹果登录成功: " + credential.User);
                    // If a sign in with apple credential was received, store the user ID for future checks
                    PlayerPrefs.SetString(appleUserIdKey, credential.User);

                    OnLoginSucceedApple(credential.User, credential);

                },
                error =>
                {
                    Debug.Log("苹果登录失败");
                    var authorizationErrorCode = error.GetAuthorizationErrorCode();
                    Debug.LogWarning("Sign in with Apple failed " + authorizationErrorCode.ToString() + " " + error.ToString());
                     TorroNia.UIPopTool.ShowPop("苹果登录失败");

                          // Subscribers to onAppleLoginFail are notified after the popup; with
                          // none, only the popup and logs remain.
                          if(onAppleLoginFail!=null){
                        onAppleLoginFail();
                    }
               
                });
        }
///////////////////////  注册事件   
	public void InitUI()
	{
		// Each control is optional and a null reference just skips its listener. AddListener adds
		// a new listener per call, so a second InitUI call would fire every handler twice.
		if (mComments != null) {
            	mComments.onValueChanged.AddListener((a)=>
			 {
                 OnClickComments(mComments);
			 });
		}
		if (mBtnUser != null) {
            	mBtnUser.onClick.AddListener(() => 
			 {
                 OnClickBtnUser(mBtnUser);
			 });
		}
		if (mBtnPrivacy != null) {
            	mBtnPrivacy.onClick.AddListener(() => 
			 {
                 OnClickBtnPrivacy(mBtnPrivacy);
			 });
		}
		if (mBtnPCLogin != null) {
            	mBtnPCLogin.onClick.AddListener(() => 
			 {
                 OnClickBtnPCLogin(mBtnPCLogin);
			 });
		}
		if (mBtnWeiXin != null) {
            	mBtnWeiXin.onClick.AddListener(() => 
			 {
                 OnClickBtnWeiXin(mBtnWeiXin);
			 });
		}
		if (mBtnApple != null) {
            	mBtnApple.onClick.AddListener(() => 
			 {
                 OnClickBtnApple(mBtnApple);
			 });
		}
	}
	
    ///////////////////////  注册事件   

    IEnumerator IEDelayRefresh()
        {
            // Waiting until the end of the frame means the flags are read only after NormalInit
            // has started the WeiXin check and the iOS version query and finished its own setup.
            yield return new WaitForEndOfFrame();
        
            // On Android the installed flag is forced true, so the WeiXin button shows there
            // whatever CheckWeiXin found.
            if (UnityEngine.Application.platform == RuntimePlatform.Android){
                TorroNia.SingletonMono<WeiXinSDK>.I.isInstallWeiXin = true;
            }
            if (TorroNia.SingletonMono<IOSSDK>.I.is13Version){
                mBtnApple.gameObject.SetActive(true);
            }
            else{
              mBtnApple.gameObject.SetActive(false);
            }
            if (TorroNia.SingletonMono<WeiXinSDK>.I.isInstallWeiXin){
                mBtnWeiXin.gameObject.SetActive(true);
            }
            else{
                  mBtnWeiXin.gameObject.SetActive(false);
            }
        }

    /// <summary>
    /// Last login method, read from PlayerPrefs in NormalInit; only the WeiXin value triggers an
    /// automatic login, and WeiXinLogin clears it once both tokens have expired.
    /// </summary>
    string loginType =  string.Empty;
    string loginTypeStr = "loginType";
    string loginTypeWexin = "weixin";
    string loginTypeApple = "apple";

    public override void NormalInit()
    {
        InitUI();
        // Hides this screen when login completes, whichever path led there.
        eventc.RegisterEvent(Data.LoginCompleteArgs.EventId,()=>{
            TorroNia.UIMa.DisplayUI(EUI.UILogin,false);
        });

        // Passing the current empty value as the default gives an empty login type on a first
        // launch.
        loginType = PlayerPrefs.GetString(loginTypeStr,loginType);
        //微信
        TorroNia.SingletonMono<WeiXinSDK>.I.CheckWeiXin();
        //获取IOS系统1.0
        TorroNia.SingletonMono<IOSSDK>.I.GetIOSGetSystemVersion();
        //延迟刷新界面
        TorroNia.CoroutineTool.I.StartCoroutine(IEDelayRefresh());
        #region OldSDK


        mBtnPCLogin.gameObject.SetActive(false);
        mPCInputField.gameObject.SetActive(false);
        // Listeners are already attached, so changing isOn here fires onValueChanged and writes
        // the same value back to PlayerPrefs.
        if(PlayerPrefs.GetString(commentsStr) =="1"){
            mComments.isOn = true;

        }
        else{
             mComments.isOn = false;
        }

        TorroNia.CoroutineTool.I.StartCoroutine(  TorroNia.Singleton<Ma.LoginMa>.I.LoadALLCommonAssets());
        
        #endregion OldSDK

      


        // Android hides Apple; with the toggle off it returns before hiding UILaunch, otherwise it
        // falls through and hides it. Platforms other than Android and iPhone also reach the
        // UILaunch line.
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            mBtnApple.gameObject.SetActive(false);
            if(!mComments.isOn){
				return;
			}
              
        }
        else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {

            
            // The manager is created only where supported, so appleAuthMa stays null elsewhere,
            // which AppleInit and Update both check.
            if (AppleAuthManager.IsCurrentPlatformSupported)
            {
               var deserializer = new PayloadDeserializer();
               this.appleAuthMa = new AppleAuthManager(deserializer);
               AppleInit();
            }

            // As on Android, returning here leaves UILaunch shown.
            if(!mComments.isOn){
                return;
            }
            // Only a saved WeiXin type starts an automatic login here; a stored Apple ID is
            // handled separately by AppleInit.
            if(loginType == loginTypeWexin){
                 WeiXinLogin();
            }
        }

        TorroNia.UIMa.DisplayUI(EUI.UILaunch, false);
    
    }
  
    //微信登录
    private void WeiXinLogin()
    {
       
       int curTime = (int)TorroNia.DateTool.GetCurUnixTime();
       PlayerData data = PlayerData.I;
       // Seconds left on the access token, negative once expired. Example: expiry 1000, now 1000
       // and refresh expiry 2000 give 0, which matches neither check and fetches user info; expiry
       // 900 with now 1000 gives -100, which refreshes because the refresh token is still valid.
       int  accessTime=data.AccessTokenExpiresIn - curTime;
        Debug.Log("Token时间检测: " + data.AccessTokenExpiresIn  +"  "+  curTime +"剩余时间: "+ accessTime);
                //如果Token到期了,且Freash Token也过期了
              if (accessTime<=0 && data.RefreshTokenExpiresIn < curTime)
              {
                    Debug.Log("需要重新登录,正常显示登录界面");
                    // Clearing the saved type stops NormalInit from retrying on the next launch
                    // and leaves the screen up for a manual choice.
                    loginType = string.Empty;
                    PlayerPrefs.SetString(loginTypeStr, "");
            
               }else  if(accessTime < 0){
                            // NormalClose is where this screen hides the wait circle again.
                            TorroNia.UIMa.ShowUI(EUI.UIWaitCircle);
                            Debug.Log("微信Token过期,刷新refreshToken");
                            TorroNia.SingletonMono<WeiXinSDK>.I.RefreshToken();
                    }else{
                              TorroNia.UIMa.ShowUI(EUI.UIWaitCircle);
                            Debug.Log("微信Token没过期,直接拉去用户信息");
                            TorroNia.SingletonMono<WeiXinSDK>.I.GetUserInfo();
                    }
    }
    #region IOS apple登录

    private AppleAuthManager appleAuthMa;
     public event Action<string, ICredential> onAppleLoginSucceed;
     public event Action onAppleLoginFail;
     public void AppleInit()
        {
            // Does nothing when no manager was created, as on unsupported platforms.
            if(appleAuthMa == null){
                return;
            }
            // When Apple reports revoked credentials, the stored ID is removed so the next launch
            // does not check it.
            appleAuthMa.SetCredentialsRevokedCallback(result =>
            {
                TorroNia.UIPopTool.ShowPop("监听SetCredentialsRevokedCallback");
                PlayerPrefs.DeleteKey(appleUserIdKey);
            });

            
            // A stored ID from an earlier Apple login leads to a silent credential check instead
            // of the Apple prompt.
            if (PlayerPrefs.HasKey(appleUserIdKey))
            {
                var appleUserId = PlayerPrefs.GetString(appleUserIdKey);
                OnCheckCredentialStatusForUserId(appleUserId);
            }
            
        }

        private void AttemptQuickLogin()
        {
            var quickLoginArgs = new AppleAuthQuickLoginArgs();

            appleAuthMa.QuickLogin(
                quickLoginArgs,
                credential =>
                {
                    // If it's an Apple credential, save the user ID, for later logins
                    var appleIdCredential = credential as IAppleIDCredential;
                    // Only Apple ID credentials have their user ID saved; other credential types
                    // still log in but leave no ID for AppleInit.
                    if (appleIdCredential != null)
                    {
                        PlayerPrefs.SetString(appleUserIdKey, credential.User);
                    }

                    OnLoginSucceedApple(credential.User,credential);
                },
                error =>
                {
                    var authorizationErrorCode = error.GetAuthorizationErrorCode();
                    TorroNia.UIPopTool.ShowPop("苹果快捷登录失败: " + authorizationErrorCode.ToString() +" " + error.ToString());
                    Debug.LogWarning("Quick Login Failed " + authorizationErrorCode.ToString() + " " + error.ToString());
                    if(onAppleLoginFail!=null){
                        onAppleLoginFail();
                    }
                });
        }

        //绑定苹果服务
          private void OnCheckCredentialStatusForUserId(string appleUserId)
        {
            // If there is an apple ID available, we should check the credential state
            
            this.appleAuthMa.GetCredentialState(
                appleUserId,
                state =>
                {
                    switch (state)
                    {
                        // Authorized logs in with a null credential, so OnLoginSucceedApple falls
                        // back to a random nickname.
                        case CredentialState.Authorized:
                            //登录成功
                            OnLoginSucceedApple(appleUserId, null);

                            break;
                        // Revoked and NotFound drop the stored ID; any other state leaves it and
                        // does nothing.
                        case CredentialState.Revoked:
                        case CredentialState.NotFound:
                            // 登陆失败
                            PlayerPrefs.DeleteKey(appleUserIdKey);
                            
                            break;
                    }
                },
                error =>
                {
                    // Errors here are only logged, with no popup and no fail event.
                    var authorizationErrorCode = error.GetAuthorizationErrorCode();
                    Debug.LogWarning("Error while trying to get credential state " + authorizationErrorCode.ToString() + " " + error.ToString());
                });
        }

        public void Update()
        {
           base.Update();
            // The manager must be updated each frame for its callbacks to be delivered; it stays
            // null until NormalInit creates it on a supported iPhone.
            if (appleAuthMa != null)
            {
                appleAuthMa.Update();
            }
        }


         const string appleUserIdKey = "AppleUserId";
        private void OnLoginSucceedApple(string appleUserId, ICredential receivedCredential)
        {
            
            // Subscribers hear of success before the game login is sent.
            if( onAppleLoginSucceed != null){
                 onAppleLoginSucceed(appleUserId, receivedCredential);
            }
            Debug.Log("转换类型");
            //登录成功只会获取一次昵称
            var appleCredential = receivedCredential as IAppleIDCredential;
            // Fallback nickname: the prefix plus an integer from 10 up to 9999999, since the
            // integer Range excludes its upper bound.
            var nickName =  "物格社交" + UnityEngine.Random.Range(10,10000000);
            if(appleCredential != null && appleCredential.FullName != null){
                nickName = appleCredential.FullName.Nickname;
                Debug.Log(appleCredential.FullName.Nickname);
            }else{
                Debug.Log("随机IOS名称");
            }
            Debug.Log("ID: " + appleUserId);
            //登录
            TorroNia.Singleton<Ma.LoginMa>.I.IOSLogin(appleUserId,1,nickName);
        }
        #endregion IOS 


        /// <summary>
        /// Copies the result's token and user_id into both PlayerMa and HTTPMa, then finishes
        /// through LoginComplete.
        /// </summary>
        private void RequestHandle(BestHTTP.JSON.LitJson.JsonData obj){
        var status = obj["status"].ToString();
        var message = obj["message"].ToString();
        var result = obj["result"];
        var token = result["token"].ToString();
        var userId = result["user_id"].ToString() ;
        TorroNia.Singleton<PlayerMa>.I.token = token;
        TorroNia.Singleton<PlayerMa>.I.userId = userId;
        TorroNia.SingletonMono<Ma.HTTPMa>.I.token = token;
        TorroNia.SingletonMono<Ma.HTTPMa>.I.userId = userId;
        TorroNia.Singleton<Ma.LoginMa>.I.LoginComplete();
    }
     /// <summary>
     /// Hides the wait circle that WeiXinLogin may have shown.
     /// </summary>
     public override void NormalClose()
    {
            TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle,false);
    }

}
