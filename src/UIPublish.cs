/*
 * Collects a text post and picked photos or videos, and hands them to DiscoverMa.PublishImg2 as
 * one list of PublishData entries. Picks arrive later through the ChoosePictureArgs event
 * registered in NormalInit. OnChooseTexture appends each pick to imgs or videoPath and spawns a
 * thumbnail under mChooseContent, and that thumbnail's click handler removes the same entry and
 * object again. RefreshHeight grows mDropContent by addHeight for every four thumbnails, starting
 * from the height recorded in NormalInit. NormalClose calls Clear so the next opening starts with
 * no picks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BestHTTP.JSON.LitJson;
using Ma;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UIPublish : BaseILUI
{
    [SerializeField]
    public UnityEngine.UI.Button mBtnCancel;
    [SerializeField]
    public UnityEngine.UI.Button mBtnPublish;
    [SerializeField]
    public UnityEngine.UI.Image mDropContent;
    [SerializeField]
    public UnityEngine.UI.Image mChooseContent;
    [SerializeField]
    public UnityEngine.UI.Button mBtnAdd;
    [SerializeField]
    public UnityEngine.UI.InputField mContentInput;
    [SerializeField]
    public UnityEngine.UI.Image mBottomContent;
    [SerializeField]
    public UnityEngine.UI.Button mBtnBackBottom;
    [SerializeField]
    public UnityEngine.UI.Button mBtnOpenAlbum;
    [SerializeField]
    public UnityEngine.UI.Button mBtnCamera;
    [SerializeField]
    public UnityEngine.UI.Button mBtnVideo;
    
    /// <summary>
    /// Cap compared against imgs.Count only. The album, camera and video handlers and
    /// OnChooseTexture all refuse new picks once the photo count reaches it.
    /// </summary>
    public int maxRow = 8;
    /// <summary>
    /// Extra height given to mDropContent for each complete group of four thumbnails; see
    /// RefreshHeight.
    /// </summary>
    public float addHeight = 100f;
    /// <summary>
    /// Prefabs cloned once per pick. Each needs a Button on its root. chooseImg needs a RawImage in
    /// its children, and chooseVideo needs a VideoPlayer and a UICChooseVideo.
    /// </summary>
    public GameObject chooseImg;
    public GameObject chooseVideo;

    /// <summary>
    /// Base height captured once in NormalInit. RefreshHeight always adds to this value rather than
    /// to the current size, so repeated calls don't stack.
    /// </summary>
    private float initHeight;
    /// <summary>
    /// Set when a video pick arrives. It is cleared when the last video thumbnail is removed or in
    /// Clear. While it is set, the camera and video buttons refuse with a popup.
    /// </summary>
    private bool isVideo;

    /// <summary>
    /// Photo textures in pick order; rawImgs holds the thumbnails of photos and videos.
    /// </summary>
    List<Texture2D> imgs = new List<Texture2D>();
    List<GameObject> rawImgs = new List<GameObject>();
    List<string> videoPath=new List<string>();
    
    private void OnClickBtnCancel(UnityEngine.UI.Button go)
    {
        base.UIClose();
    }
    private void OnClickBtnPublish(UnityEngine.UI.Button go)
    {
        
        string content = mContentInput.text;
        // A post needs at least one of text, photos or videos. With all three empty, a popup is
        // shown and nothing is sent.
        if (string.IsNullOrEmpty(content) && imgs.Count <= 0&&videoPath.Count<=0)
        {
            UIPopTool.ShowPop("至少发布内容，照片，视频中的一条数据");
            return;
        }

        byte[] data;
        List<DiscoverMa.PublishData> addList = new List<DiscoverMa.PublishData>();
        // Each photo is re-encoded through TextureToBytes. Its file name joins the texture name, a
        // space, DateTool.GetCurDate() and ".png".
        for (int i = 0; i < imgs.Count; i++)
        {
            data = TextureToBytes(imgs[i]);
            
            DiscoverMa.PublishData publishData = new DiscoverMa.PublishData
            {
                bytes = data,
                filePath = imgs[i].name+" "+ DateTool.GetCurDate()+".png",
                mimeType = "image/png"
            };
            addList.Add(publishData);
        }

        // Videos follow the photos in addList. Each file is read fully into memory, so the path
        // left after SubstringEnd must name a readable local file, or File.ReadAllBytes throws
        // before anything is sent.
        for (int i = 0; i < videoPath.Count; i++)
        {
            DiscoverMa.PublishData pd = new DiscoverMa.PublishData();
            pd.isVideo = true;
            var item = videoPath[i];
            item = StringTool.SubstringEnd(item, "file://", 0);
            pd.byteVideo = File.ReadAllBytes(item);
            pd.filePath = item;
            pd.mimeType = "video/mpeg4";
            addList.Add(pd);
        }

        // The whole batch goes out in one call. This handler neither clears the lists nor closes
        // the screen afterwards.
        Singleton<DiscoverMa>.I.PublishImg2(content, addList);
    }
    private void OnClickBtnAdd(UnityEngine.UI.Button go)
    {
        // The bottom panel holds the album, camera and video buttons, and mBtnBackBottom hides it
        // again.
        this.mBottomContent.gameObject.SetActive(true);
    }
    private void OnClickBtnBackBottom(UnityEngine.UI.Button go)
    {
        this.mBottomContent.gameObject.SetActive(false);
    }

    private void OnClickBtnOpenAlbum(UnityEngine.UI.Button go)
    {
        if (imgs.Count >= maxRow)
        {
            UIPopTool.ShowPop("最多能选择" + maxRow + "图片");
            return;
        }
        // Nothing is added here. A pick enters the lists only through OnChooseTexture.
        Singleton<Ma.PhonePlatformTool>.I.OpenPhotoAlbum();
    }
    private void OnClickBtnCamera(UnityEngine.UI.Button go)
    {
        if (isVideo)
        {
            UIPopTool.ShowPop("不能再选择图片了");
            return;
        }
        if (imgs.Count >= maxRow)
        {
            UIPopTool.ShowPop("最多能选择" + maxRow + "图片");
            return;
        }
        Singleton<Ma.PhonePlatformTool>.I.TakePhoto();
        
    }
    private void OnClickBtnVideo(UnityEngine.UI.Button go)
    {
        // Same gates as the camera button: a chosen video blocks this, and so does a photo count
        // of maxRow or more.
        if (isVideo)
        {
            UIPopTool.ShowPop("不能再选择图片了");
            return;
        }
        if (imgs.Count >= maxRow)
        {
            UIPopTool.ShowPop("最多能选择" + maxRow + "图片");
            return;
        }
        SingletonMono<AndroidCommonSDK>.I.ChooseVideo();
    }
    /// <summary>
    /// Each listener is attached only when its button is assigned. NormalInit calls this once, and
    /// a second call would attach a second listener to each button.
    /// </summary>
    public void InitUI()
    {
        if (this.mBtnCancel != null)
        {
            this.mBtnCancel.onClick.AddListener(delegate() { OnClickBtnCancel (this.mBtnCancel); });
        }
        if (this.mBtnPublish != null)
        {
            this.mBtnPublish.onClick.AddListener(delegate() { OnClickBtnPublish (this.mBtnPublish); });
        }
        if (this.mBtnAdd != null)
        {
            this.mBtnAdd.onClick.AddListener(delegate() { OnClickBtnAdd (this.mBtnAdd); });
        }
        if (this.mBtnBackBottom != null)
        {
            this.mBtnBackBottom.onClick.AddListener(delegate() { OnClickBtnBackBottom (this.mBtnBackBottom); });
        }
        if (this.mBtnOpenAlbum != null)
        {
            this.mBtnOpenAlbum.onClick.AddListener(delegate() { OnClickBtnOpenAlbum (this.mBtnOpenAlbum); });
        }
        if (this.mBtnCamera != null)
        {
            this.mBtnCamera.onClick.AddListener(delegate() { OnClickBtnCamera (this.mBtnCamera); });
        }
        if (this.mBtnVideo != null)
        {
            this.mBtnVideo.onClick.AddListener(delegate() { OnClickBtnVideo (this.mBtnVideo); });
        }
    }

    public void Clear()
    {
        // DestroyImmediate removes thumbnails at once, so the childCount-based indices used by the
        // refresh methods start fresh on the next opening.
        for (int i = 0; i < rawImgs.Count; i++)
        {
            GameObject.DestroyImmediate(rawImgs[i]);
        }
        videoPath.Clear();
        rawImgs.Clear();
        imgs.Clear();
        isVideo = false;
    }

    public override void NormalInit()
    {
        InitUI();
        // Registered once per screen lifetime; OnChooseTexture takes a pick only while the screen
        // shows.
        EventMa.Register<ChoosePictureArgs>(ChoosePictureArgs.EventId, OnChooseTexture);

        // Read after InitUI and only once, so the authored height is the base for every later
        // RefreshHeight.
        initHeight =mDropContent.rectTransform.sizeDelta.y;
    }
    
    public override void NormalRefresh()
    {
        // Resets the text and hides the bottom panel but keeps the pick lists, which only Clear
        // empties. RefreshHeight then sizes for whatever children remain.
        this.mContentInput.text = "";
        this.mBottomContent.gameObject.SetActive(false);
        RefreshHeight();
    }
    public override void NormalClose()
    {
        Clear();
    }

    void OnChooseTexture(ChoosePictureArgs args)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // A pick is dropped silently, with no popup, once photos reach maxRow. The count checked
        // is photos even when the pick is a video.
        if (imgs.Count >= maxRow)
        {
            return;
        }
        // A video pick sets isVideo and goes to videoPath only; args.texture2d is not used for it.
        if (args.isVideo)
        {
            isVideo = true;
            videoPath.Add(args.video);
            RefreshVideoList();
            return;
        }
        imgs.Add(args.texture2d);
        RefreshImgList();
    }

    /// <summary>
    /// Adds a thumbnail for the newest videoPath entry. Its click handler deletes both that entry
    /// and the thumbnail.
    /// </summary>
    void RefreshVideoList()
    {
        GameObject go =GameObject.Instantiate(chooseVideo);
        // The index is taken before SetParent, so the new child lands just before the last
        // existing child, and that last child stays last. For example, with 3 children the new one
        // gets sibling index 2 and the name "2".
        int index = mChooseContent.rectTransform.childCount - 1;
        go.name = index.ToString();
        go.transform.SetParent(mChooseContent.transform);
        go.transform.SetSiblingIndex(index);
        // The path is captured in the closure for the delete handler. List.Remove drops the first
        // equal string, so with two identical paths the earlier entry goes when this thumbnail is
        // clicked.
        var path = videoPath[videoPath.Count - 1];
        var videoPlayer = go.GetComponentInChildren<UnityEngine.Video.VideoPlayer>();
        videoPlayer.url = path;
        rawImgs.Add(go);
        
        go.GetComponent<Button>().onClick.AddListener(delegate()
        {
            videoPath.Remove(path);
            rawImgs.Remove(go);
            GameObject.DestroyImmediate(go);
            RefreshHeight();
            // isVideo clears only once no video is left, which reopens the camera and video
            // buttons.
            if (videoPath.Count <= 0)
            {
                this.isVideo =false;
            }
        });
        go.GetComponent<UICChooseVideo>().DelayPlay();
        RefreshHeight();
    }

    void RefreshImgList()
    {
        GameObject go = GameObject.Instantiate(chooseImg);
        int index = mChooseContent.rectTransform.childCount - 1;
        go.name = index.ToString();
        go.transform.SetParent(mChooseContent.transform);
        go.transform.SetSiblingIndex(index);
        var img = go.GetComponentInChildren<RawImage>();
        // The newest texture is always last in imgs, because OnChooseTexture appends before
        // calling this.
        var texture = imgs[imgs.Count - 1];
        rawImgs.Add(go);
        go.GetComponent<Button>().onClick.AddListener(delegate()
        {
            imgs.Remove(texture);
            rawImgs.Remove(go);
            GameObject.DestroyImmediate(go);
            RefreshHeight();
        });

        img.texture = texture;
        RefreshHeight();
    }

    void RefreshHeight()
    {
        // Integer division runs before the multiply. With 4 children, 3/4 = 0 and nothing is
        // added. With 6 children, 5/4 = 1, which adds one addHeight (100 by default).
        var nextValue = (mChooseContent.transform.childCount - 1)/4 * addHeight;

        var size = mDropContent.rectTransform.sizeDelta;
        size.y = initHeight+nextValue;
        mDropContent.rectTransform.sizeDelta = size;
    }
    
    
    
    /// <summary>
    /// Blits the source into a temporary RenderTexture and reads it back into a new Texture2D,
    /// giving a CPU-side copy to encode. The result is JPEG at quality 20.
    /// </summary>
    private byte[] TextureToBytes(Texture2D imageSource)
    {
        RenderTexture tmp =RenderTexture.GetTemporary(imageSource.width, imageSource.height,0,RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
        Graphics.Blit(imageSource,tmp);

        RenderTexture previous=RenderTexture.active;
        RenderTexture.active=tmp;

        Texture2D copy= new Texture2D(imageSource.width,imageSource.height);
        copy.ReadPixels(new Rect(0,0,tmp.width,tmp.height),0,0);
        copy.Apply();
        // The previous active target is restored before the temporary is released, so later
        // rendering keeps its target.
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(tmp);
        return copy.EncodeToJPG(20);
    }
}
