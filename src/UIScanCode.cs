/*
 * Shows the device camera feed and, every interval seconds, tries to decode a code from the
 * current frame with ZXing's BarcodeReader. Decoded text is parsed as JSON into Data.ScanUserInfo.
 * The server is then asked whether that user is already a friend, and if not, a confirmation
 * dialog offers to send a friend request. NormalRefresh opens the first camera and starts a
 * scan-line tween after two seconds, and NormalClose stops both.
 */
using System.Collections.Generic;
using BestHTTP.JSON.LitJson;
using DG.Tweening;
using Ma;
using TorroNia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ZXing;

public class UIScanCode : BaseILUI
{
    [SerializeField]
    public UnityEngine.UI.Button mBtnBack;


    [Header("摄像机检测界面")]       //************摄像机
    public RawImage cameraTexture;

    public RawImage background;
    private WebCamTexture webCamTexture;        //摄像机设备
    private BarcodeReader barcodeReader;         //条码识别器

    bool isScanning = false;                    //是否在识别
    float counter;                              //计时器
    private float interval = 1.5f;               //检测间隔
    /// <summary>
    /// Pixels of the latest frame, replaced on every decode attempt.
    /// </summary>
    Color32[] data;
    
    [HideInInspector]
    private int width = 400;

    [HideInInspector]
    private int height = 300;
    
    public RectTransform rt1;
    /// <summary>
    /// rt2's anchored position is the target the scan line moves to.
    /// </summary>
    public RectTransform rt2;
    public RectTransform line;
    /// <summary>
    /// Looping tween from HRAnima, kept so NormalClose and OnAddFriend can kill it.
    /// </summary>
    private DG.Tweening.Tweener hrDo;


    /// <summary>
    /// Id from the last decoded code, used when the dialog's OK sends the request.
    /// </summary>
    private string toID;

    private void OnClickBtnBack(UnityEngine.UI.Button go)
    {
        base.UIClose();
    }
    public void InitUI()
    {
        if (this.mBtnBack != null)
        {
            this.mBtnBack.onClick.AddListener(delegate() { OnClickBtnBack (this.mBtnBack); });
        }
    }

    void DeviceInit()
    {
        width = 1334;
        height = 750;

        // Only the first device is used. With no camera, nothing is created and isScanning stays
        // false, so Update calls DeviceInit again every frame.
        WebCamDevice[] devices = WebCamTexture.devices;
        if (devices.Length > 0)           //排除没有摄像头的情况
        {
            string devicename = devices[0].name;    //就用第一个摄像头吧

            Debug.Log("矩阵: " + width + "  " + height);
            webCamTexture = new WebCamTexture(devicename, width, height);      //创建一个摄像头用的画布
            cameraTexture.texture = webCamTexture;      //赋值
            webCamTexture.Play();                       //打开画布上存储的摄像头
            barcodeReader = new BarcodeReader();        //初始化条码识别器 
            
            Debug.Log("摄像头大小: "+cameraTexture.rectTransform.sizeDelta.ToString());

            isScanning = true;
        }
    
    }

    public override void NormalInit()
    {
        InitUI();
    }

    public override void NormalRefresh()
    {
        DeviceInit();
        // Invoke by name runs HRAnima after two seconds, and the line stays hidden until then.
        Invoke("HRAnima",2f);
        line.gameObject.SetActive(false);
    }

    private void HRAnima()
    {
        line.gameObject.SetActive(true);
        // SetLoops(-1) repeats the 5-second move to rt2 until the tween is killed.
        hrDo = line.DOAnchorPos(rt2.anchoredPosition,5f).SetLoops(-1);
    }

    public override void NormalClose()
    {
        if (webCamTexture != null)
        {
            webCamTexture.Stop();
        }
        if (hrDo != null)
        {
            hrDo.Kill();
        }
    }


    void Update()
    {
        if (isScanning && webCamTexture != null)    //一个安全判断
        {
            // Counter-rotates the preview each frame by the camera's videoRotationAngle.
            Vector3 eulerAngles = cameraTexture.transform.localEulerAngles;
            eulerAngles.z = -webCamTexture.videoRotationAngle;
            cameraTexture.rectTransform.localEulerAngles = eulerAngles;

            counter += Time.deltaTime;
            if (counter >= interval)            //计时器每计时interval秒，尝试解码一次
            {
                counter = 0;
                ScanQRCode();           //开始识别
            }
        }

        // Starts the camera while it is missing; after a decode it stays stopped.
        if (webCamTexture == null)
        {
            DeviceInit();
        }
    }

    void ScanQRCode()                   //识别二维码方法
    {
        data = webCamTexture.GetPixels32();     //获取当前摄像头帧图像像素信息
        // Decode needs the real frame size to read the flat Color32 array. A null result just
        // waits for the next interval.
        Result result = barcodeReader.Decode(data, webCamTexture.width, webCamTexture.height);     //识别器解码，注意有三个参数
        if (result != null)                     //如果识别出结果
        {
            Debug.Log(result.Text);
            OnScanUrl(result.Text);
            // The first success stops scanning and the camera, so one code leads to one request.
            this.isScanning =false;
            webCamTexture.Stop();
        }
    }

    void OnScanUrl(string text)
    {
        Debug.Log("扫描出来的结果" + text);
        // The text must be JSON matching ScanUserInfo, as UISelfQRCode generates it; only id is
        // used here.
        Data.ScanUserInfo userInfo = JsonUtility.FromJson<Data.ScanUserInfo>(text);
        toID = userInfo.id;
        Singleton<FriendMa>.I.IsSelfFriend(userInfo.id);
        
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("user_id",Singleton<PlayerMa>.I.userId);
        postData.Add("friend_id",userInfo.id);
        // The reply goes to OnAddFriend, which reads status "0" as already being friends.
        SingletonMono<HTTPMa>.I.SendHTTP("/api/userFriendIs",postData,OnAddFriend,BestHTTP.HTTPMethods.Post);
    }

    void OnAddFriend(JsonData obj)
    {
        // Any status other than "0" opens the confirmation, and the request itself is sent only
        // from the dialog's OK.
        if (obj["status"].ToString() == "0")
        {
            UIPopTool.ShowPop("已经是好友，无法再次添加！");
            return;
        }
        UIMessage.UIMessageData messageData = new UIMessage.UIMessageData();
        messageData.title = "是否添加好友:";
        messageData.onOK += () =>
        {
            Singleton<FriendMa>.I.PostAddFriend(toID, OnAddFriendComplete);
        };
        UIMa.ShowUI(EUI.UIMessage, messageData);
        
        // The camera is stopped and the tween killed while the dialog is shown.
        webCamTexture.Stop();
        if (hrDo != null)
        {
            hrDo.Kill();
        }
    }
    
    private void OnAddFriendComplete(JsonData data)
    {
        // Only status "1" counts as success; anything else shows the failure popup.
        if (data["status"].ToString() == "1")
        {
            UIPopTool.ShowPop("添加成功");
        }else
            UIPopTool.ShowPop("添加失败 ");
    }
}
