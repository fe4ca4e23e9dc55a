/*
 * Runs the app's home screen. NormalInit wires each assigned button to its handler through InitUI,
 * subscribes to carousel and avatar updates, and requests the daily task list. NormalRefresh fills
 * the nickname, level, coin and avatar from PlayerMa and starts several server requests. Tapping
 * the head opens the person card, the QR button opens the QR code, and the third circle opens an
 * embedded web view. The map button loads the map scene, either directly or through a permission
 * panel and the OnPermission callback. The mWebView button serves as the web view's on-screen
 * overlay, and taps, the back key, refreshes and web messages all hide it.
 */
using System;
using System.Collections.Generic;
using TorroNia.AutoQuote;
using BestHTTP;
using BestHTTP.JSON.LitJson;
using Data;
using TorroNia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Texture = UnityEngine.Texture;

[AAutoQuote]
public class UIMain:BaseILUI
{
    [SerializeField]
   
    public Text mNickname;
    
    [SerializeField]

    public Image mBack;
    
    [SerializeField]
    
    public Text mCoin;
    
    [SerializeField]

    public Button mHead;
    
    [SerializeField]

    public Text mLevel;
    
    [SerializeField]

    public Button mBtnSelfQR;
    
    [SerializeField]

    public Button mBtnFriendMore;
    
    [SerializeField]

    public Button mBtnCircle1;
    
    [SerializeField]
    public Button mBtnCircle2;
    
    [SerializeField]
    public Button mBtnCircle3;
    
    [SerializeField]
    public Button mBtnCircle4;
    
    [SerializeField]

    public Button mBtnMap;
    
    /// <summary>
    /// Doubles as the web view overlay: its RectTransform sets where the web view is laid out, and
    /// tapping it hides the overlay.
    /// </summary>
    [SerializeField]

    public Button mWebView;
    
    /// <summary>
    /// Permission prompt panel. Awake hides it, OnClickBtnMap shows it, and the apply button hides
    /// it again.
    /// </summary>
    [SerializeField]
    public Image mPermissionsPL;
    
    [SerializeField]

    public Button mBtnApplyForPermission;

    /// <summary>
    /// Re-enabled on every NormalRefresh when assigned.
    /// </summary>
    public Mask mask;

    /// <summary>
    /// Template cloned on each tap of the third circle; it must carry a UniWebView component, or
    /// the lines after GetComponent fail.
    /// </summary>
    public GameObject viewGo;
    
    /// <summary>
    /// Home carousel; OnRefreshWallImg sizes its pages and fills their images.
    /// </summary>
    public UICPageScrollview scrollView;
    
    /// <summary>
    /// Opens the person card for the logged-in user, taken from PlayerMa, with both button types
    /// set to 1.
    /// </summary>
    private void OnClickHead(Button go){
            PersonCardArgs args = new PersonCardArgs();
            args.user = TorroNia.Singleton<PlayerMa>.I.user;
            args.addBtnType = 1;
            args.setBtnType = 1;
            TorroNia.UIMa.ShowUI(EUI.UIPersonCard, args);
        }
    private void OnClickBtnSelfQR(Button go){
            TorroNia.UIMa.ShowUI(EUI.UISelfQRCode);
        }
    /// <summary>
    /// The handler is wired in InitUI, but tapping this button does nothing.
    /// </summary>
    private void OnClickBtnFriendMore(Button go)
        {
           
        }
    private void OnClickBtnCircle1(Button go){
            UIPopTool.ShowPop("功能未开放");
        }
    /// <summary>
    /// Hides the web view overlay before showing the pop-up, unlike the first and fourth circles.
    /// </summary>
    private void OnClickBtnCircle2(Button go){
            if (mWebView!=null)
            {
                mWebView.gameObject.SetActive(false);
            }
            UIPopTool.ShowPop("功能未开放");
        }
    private void OnClickBtnCircle3(Button go){
            mWebView.gameObject.SetActive(true);
            // Each tap creates a new web view object from viewGo; the one of the tap before is destroyed.
            if (webViewSource != null)
            {
                Destroy(webViewSource);
            }
            webViewSource =  Instantiate(viewGo);
            var webView = webViewSource.GetComponent<UniWebView>();
            var rectTransform = mWebView.transform as RectTransform;
           
            // The web view is laid out to match the mWebView button's rect.
            webView.ReferenceRectTransform = rectTransform;
            // UniWeb is subscribed on each new clone; the clone from the tap before is destroyed,
            // so its subscription goes with it.
            webView.OnMessageReceived += UniWeb;
            
            // The URL comes from PlayerMa and is logged before loading.
            string manor= Singleton<PlayerMa>.I.GetManorUrl();
            Debug.Log(manor);
            webView.Load(manor,false);
            
            webView.Show();   
            Debug.Log("打开浏览器");
        }
    private void OnClickBtnCircle4(Button go){
            UIPopTool.ShowPop("功能未开放");
        }
    private void OnClickBtnMap(Button go)
        {
            // Runs before any branch, so the close happens even when the permission panel is shown
            // instead of the map.
            UIMa.CloseAllUI(UILayer.Default , EUI.UIMain);
            // On Windows the permission check is skipped and the map loads directly.
            if (UnityEngine.Application.platform == RuntimePlatform.WindowsEditor ||
                UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer)
            {
                // The same three steps (wait circle, one location fix, map scene load) appear
                // again below and in OnPermission; keep all three in step.
                UIMa.ShowUI(EUI.UIWaitCircle);
                SingletonMono<LocationSDK>.I.SingleLocation();
                TorroNia.Singleton<SceneMa>.I.LoadScene(WuConstant.MapScene) ;
                return;
            }
          
            
            bool  isLocatonPersmmison= false;
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                isLocatonPersmmison = SingletonMono<PermissionSDK>.I.IsLocationPermission();
            }
            else
            {
                // Non-Android players are treated as already having location permission.
                isLocatonPersmmison = true;
            }
            
            // The permission panel appears only when location is not granted and PermissionSDK
            // still allows a request; otherwise the map opens without permission.
            if (!isLocatonPersmmison && SingletonMono<PermissionSDK>.I.IsRequestLocation())
            {
                // Returning here leaves the map unloaded until the apply button leads to
                // OnPermission.
                mPermissionsPL.gameObject.SetActive(true);
                return;
            }
            
            UIMa.ShowUI(EUI.UIWaitCircle);
            SingletonMono<LocationSDK>.I.SingleLocation();
            TorroNia.Singleton<SceneMa>.I.LoadScene(WuConstant.MapScene) ;

        }
    private void OnClickWebView(Button go){
            mWebView.gameObject.SetActive(false);
            Debug.Log("点击WebView,关闭他");
        }
    private void OnClickBtnApplyForPermission(Button go){
            // OnPermission removes itself after one call, so each tap subscribes exactly once per
            // result.
            SingletonMono<PermissionSDK>.I.onPermission += OnPermission;
            // The panel is hidden right after the request starts, so it does not wait for the
            // result.
            SingletonMono<PermissionSDK>.I.PermissionLocal();
            mPermissionsPL.gameObject.SetActive(false);
        }
    /// <summary>
    /// Adds one listener per assigned button and skips null buttons. Each call adds another
    /// listener, so calling it a second time would run every handler twice per tap.
    /// </summary>
    public void InitUI()
	{
		if (mHead != null) {
            	mHead.onClick.AddListener(() => 
			 {
                 OnClickHead(mHead);
			 });
		}
		if (mBtnSelfQR != null) {
            	mBtnSelfQR.onClick.AddListener(() => 
			 {
                 OnClickBtnSelfQR(mBtnSelfQR);
			 });
		}
		if (mBtnFriendMore != null) {
            	mBtnFriendMore.onClick.AddListener(() => 
			 {
                 OnClickBtnFriendMore(mBtnFriendMore);
			 });
		}
		if (mBtnCircle1 != null) {
            	mBtnCircle1.onClick.AddListener(() => 
			 {
                 OnClickBtnCircle1(mBtnCircle1);
			 });
		}
		if (mBtnCircle2 != null) {
            	mBtnCircle2.onClick.AddListener(() => 
			 {
                 OnClickBtnCircle2(mBtnCircle2);
			 });
		}
		if (mBtnCircle3 != null) {
            	mBtnCircle3.onClick.AddListener(() => 
			 {
                 OnClickBtnCircle3(mBtnCircle3);
			 });
		}
		if (mBtnCircle4 != null) {
            	mBtnCircle4.onClick.AddListener(() => 
			 {
                 OnClickBtnCircle4(mBtnCircle4);
			 });
		}
		if (mBtnMap != null) {
            	mBtnMap.onClick.AddListener(() => 
			 {
                 OnClickBtnMap(mBtnMap);
			 });
		}
		
		if (mWebView != null) {
            	mWebView.onClick.AddListener(() => 
			 {
                 OnClickWebView(mWebView);
			 });
		}
		if (mBtnApplyForPermission != null) {
            	mBtnApplyForPermission.onClick.AddListener(() => 
			 {
                 OnClickBtnApplyForPermission(mBtnApplyForPermission);
			 });
		}
	}
	/// <summary>
	/// mPermissionsPL must be assigned here, because unlike the buttons it is not null-checked.
	/// </summary>
	public void Awake()
	{
        mPermissionsPL.gameObject.SetActive(false);
	}

    public void Start()
    {
        

        // Storage permission is requested only when PermissionSDK reports that a request is still
        // allowed. AndroidCommonSDK is initialized in either case.
        if (SingletonMono<PermissionSDK>.I.IsRequestStorage())
        {
            SingletonMono<PermissionSDK>.I.PermissionStorage();
        }

        SingletonMono<AndroidCommonSDK>.I.Init();
    }

    public void Update()
    {
        // The back key closes the web view overlay.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            mWebView.gameObject.SetActive(false);
        }
    }


    public override void NormalInit()
    {
        
        InitUI();

        // When HomeMa raises this event, OnRefreshWallImg rebuilds the carousel.
        TorroNia.EventMa.Register(Ma.HomeMa.HomeWallImgArgs.EventId,OnRefreshWallImg);
        //回来后是否刷新数据
        isBackAutoRefresh = false;
        ObserverMa.I.Register(Obs.headImgUpd, (arg) =>
        {

            // An empty avatar url is skipped so no download is attempted; a non-string argument
            // becomes null and passes this test.
            if (arg as string != "")
            {
                TorroNia.SingletonMono<Ma.HTTPMa>.I.DownloadTexture(arg as string, OnHeadSet);
            }
            Debug.Log("xxxx换头像");

        });
        
        // The only body field is task_type = everyday. No callback is passed, so this class does
        // not handle the response.
        Dictionary<string , string> data = new Dictionary<string , string>
        {
            { "task_type", "everyday" }
        };
        
        TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("api/tasklist" , data, null , HTTPMethods.Post ,false , null);

    }
    

    /// <summary>
    /// Resets the overlay and mask, then fills the header from the cached PlayerMa user before the
    /// fresh user info arrives.
    /// </summary>
    public override void NormalRefresh()
    {
        if (mWebView!=null)
        {
            mWebView.gameObject.SetActive(false);
        }

        if (mask!=null)
        {
            mask.enabled = true;
        }
        var user= TorroNia.Singleton<PlayerMa>.I.user;
        // The avatar downloads only when the user has a non-empty head image url.
        if (user.headImg !="")
        {
            TorroNia.SingletonMono<Ma.HTTPMa>.I.DownloadTexture(user.headImg, OnHeadSet);
        }
        mNickname.text = user.nickname;
        // The level number is followed by a suffix string; for example, levels 3 gives "3" plus
        // that suffix.
        mLevel.text = user.levels+ "级";
        mCoin.text = user.gold;
        // Four other panels are hidden so that the home screen shows alone.
        UIMa.DisplayUI(EUI.UIMeLevel,false);
        UIMa.DisplayUI(EUI.UIMainMe,false);
        UIMa.DisplayUI(EUI.UITaskCenter,false);
        UIMa.DisplayUI(EUI.UIPersonCard,false);
        //拉取轮播图
        TorroNia.Singleton<Ma.HomeMa>.I.GetCarouselMap();
        TorroNia.Singleton<TIMMa>.I.GetUserImSig();
        // This registration repeats on every refresh and is removed only in OnUIClose.
        EventMa.Register(PlayerMa.GetUserInfoArgs.EventId,OnRefreshPlayer);
        // The answer arrives through the event registered just above, and OnRefreshPlayer then
        // updates only the coin text.
        TorroNia.Singleton<PlayerMa>.I.GetUserInfo(TorroNia.Singleton<PlayerMa>.I.userId);

        TorroNia.Singleton<PlayerMa>.I.PostSuperman();
    }
    

    /// <summary>
    /// Only the player info handler is removed here; the wall image event and the head image
    /// observer from NormalInit stay registered.
    /// </summary>
    public override void OnUIClose()
    {
        EventMa.Unregister(PlayerMa.GetUserInfoArgs.EventId,OnRefreshPlayer);

    }
    void OnRefreshPlayer()
    {
        
        mCoin.text =TorroNia.Singleton<PlayerMa>.I.user.gold;

    }

    
            /// <summary>
            /// Puts the downloaded texture on a RawImage on the head button's object. If that
            /// object has no RawImage, the texture is dropped.
            /// </summary>
            void OnHeadSet(UnityEngine.Texture t)
        {
            
            RawImage img = mHead.GetComponent<RawImage>();
            if (img != null)
            {
                img.texture = t;
            }
        }

        /// <summary>
        /// Unsubscribes first, so a later permission result does not load the map again. It then
        /// repeats the map-loading steps of OnClickBtnMap.
        /// </summary>
        void OnPermission(){
            SingletonMono<PermissionSDK>.I.onPermission -= OnPermission;
            Debug.Log("权限申请完毕");
                TorroNia.UIMa.ShowUI(EUI.UIWaitCircle);
                TorroNia.SingletonMono<LocationSDK>.I.SingleLocation();
                TorroNia.Singleton<SceneMa>.I.LoadScene(WuConstant.MapScene) ;
            
        }

        /// <summary>
        /// The current web view clone. The third circle creates it and destroys it on its next tap,
        /// and UniWeb only deactivates it.
        /// </summary>
        GameObject webViewSource;
        void UniWeb (UniWebView webView, UniWebViewMessage message) {
            Debug.Log("收到浏览器通知: " + message.Path);
            // A "move" message hides the overlay, but every message also reaches the lines below
            // that hide the overlay and the web view object.
            if( message.Path.Trim() =="move"){
                if (mWebView!=null)
                {
                    mWebView.gameObject.SetActive(false);
                }

            }

            // Deactivated rather than destroyed; the clone stays in the scene until the next tap
            // of the third circle.
            if (webViewSource!=null)
            {
                webViewSource.gameObject.SetActive(false);
            }

            mWebView.gameObject.SetActive(false);
            Debug.Log("执行完毕");
        }
        
        /// <summary>
        /// SetPage receives the count of wall entries before Init, and the loop then fills the
        /// children that Init leaves under content.
        /// </summary>
        void OnRefreshWallImg()
        {
            Ma.HomeMa ma = TorroNia.Singleton<Ma.HomeMa>.I;
        ///首页轮播图

        scrollView.SetPage(ma.wallList.result.Count);
       
        scrollView.Init();
        //轮播图赋值
            for(int i = 0; i < scrollView.content.childCount; i++){
                // This assumes every page child carries a RawImage.
                RawImage img = scrollView.content.GetChild(i).GetComponent<RawImage>();
                
                
                // Children without a matching texture keep their old one. For example, with 5
                // children and 3 wallTextures, children 0 to 2 get textures and children 3 and 4
                // are left unchanged.
                if (i<ma.wallTextures.Count)
                {
                    img.texture = ma.wallTextures[i];
                
                }
            
            }
        }
}
