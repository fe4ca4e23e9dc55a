/*
 * Shows the player's own QR code. Each refresh downloads the head image, and OnHeadTexture then
 * encodes the player as ScanUserInfo JSON. That JSON goes to QRCodeTool together with a 125x125
 * copy of the head, and the image itself is shown in mHead. UIScanCode parses the same JSON when
 * it reads a code.
 */
using BestHTTP.JSON.LitJson;
using Data;
using Ma;
using TorroNia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISelfQRCode : BaseILUI
{
    [SerializeField]
    public UnityEngine.UI.Button mBtnBack;
    [SerializeField]
    public UnityEngine.UI.RawImage mQR;
    [SerializeField]
    public UnityEngine.UI.RawImage mHead;
    [SerializeField]
    public Text mText;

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

    /// <summary>
    /// Buttons are wired here in Unity's Start, because NormalInit is empty in this class.
    /// </summary>
    private void Start()
    {
        InitUI();
    }

    public override void NormalInit()
    {
        
    }
    
    public override void NormalRefresh()
    {
        SingletonMono<HTTPMa>.I.DownloadTexture(Singleton<PlayerMa>.I.user.headImg,OnHeadTexture);
    }

    public override void NormalClose()
    {
    }

    void OnHeadTexture(Texture tex)
    {
        // A missing mHead skips the whole build, QR code included.
        if (mHead == null)
            return;
        // The QR image is generated at mQR's on-screen size, truncated to whole pixels.
        Vector2 size=mQR.rectTransform.sizeDelta;
        var user = Singleton<PlayerMa>.I.user;
        ScanUserInfo userInfo = new ScanUserInfo()
        {
            id = user.id,
            headImg = user.headImg,
            nickname = user.nickname,
            note_name = user.note_name
        };

        var json=JsonUtility.ToJson(userInfo);
        int headWidth = 125;
        // The head is shrunk to 125x125 before being embedded in the QR image.
        var head = ScaleTexture(tex as Texture2D, headWidth, headWidth);
        mQR.texture = (Texture2D)QRCodeTool.GenerateQRImage(json, (int)size.x, (int)size.y, head);

        mHead.texture = tex;
    }
    
    /// <summary>
    /// 切割图片 
    /// </summary>
    /// <param name="tex">老Texture2D</param>
    /// <param name="ratio">缩放倍数</param>
    public static Texture2D TextureCut(Texture2D tex, float ratio = 0.8f)
    {
        // Nearest-neighbour resize: target pixel (j,i) copies source pixel (j/ratio, i/ratio),
        // truncated. For example, ratio 0.5 on a 200x100 source gives 100x50, and pixel (3,1)
        // reads (6,2). A null input gives null, and a ratio of 0 or less returns the input
        // unchanged.
        if (tex == null)
        {
            return null;
        }
        if (ratio <= 0)
        {
            return tex;
        }
        //根据缩放倍数创建新的Texture
        int newWidth = (int)(tex.width * ratio);
        int newHeight = (int)(tex.height * ratio);
        Texture2D newTex = new Texture2D(newWidth, newHeight, TextureFormat.RGB24, false);

        for (int i = 0; i < newTex.height; i++)
        {
            for (int j = 0; j < newTex.width; j++)
            {
                Color tempcolor = tex.GetPixel((int)(j * (1 / ratio)), (int)(i * (1 / ratio)));
                newTex.SetPixel(j, i, tempcolor);
            }
        }

        return newTex;
    }

    /// <summary>
    /// 缩放图片
    /// </summary>
    private Texture2D ScaleTexture(Texture2D source,int targetWidth,int targetHeight) {
 
        // Bilinear resize over one flat array walked row by row. Pixel px maps to column
        // px%targetWidth and row floor(px/targetWidth), sampled at (column/targetWidth,
        // row/targetHeight). With a target width and height of 125, px 130 is column 5, row 1,
        // sampled at (0.04, 0.008). The result copies the source format, has mipmaps, and is
        // uploaded by Apply.
        Texture2D result=new Texture2D(targetWidth,targetHeight,source.format,true);
        Color[] rpixels=result.GetPixels(0);
        float incX=(1.0f / (float)targetWidth);
        float incY=(1.0f / (float)targetHeight);
        for(int px=0; px<rpixels.Length; px++) {
            rpixels[px] = source.GetPixelBilinear(incX*((float)px%targetWidth),incY*Mathf.Floor(px/targetWidth));
        }
        result.SetPixels(rpixels,0);
        result.Apply();
        return result;
    }
}
