/*
 * Loads the social feeds, turns each post into a scroll row with a precomputed height, and uploads
 * new posts. GetDiscoverInfos asks for page 1 of one feed type. OnGetDiscoverInfos then records
 * that feed's last_page, appends rows to squareData, friendData or nearlyData through
 * GetPerUserData, and raises RefreshDiscoverArgs. AddDiscoverInfos fetches further pages using the
 * shared page counter, and OnAddDiscoverData appends them without raising an event. PublishImg2
 * builds a multipart post and shows a wait indicator until it finishes.
 */
using BestHTTP;
using Data;
using Ma;
using System.Collections;
using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using UnityEngine.Networking;

public class DiscoverMa : BaseLogicMa<DiscoverMa>
{
    /// <summary>
    /// One page counter shared by all feed types. GetDiscoverInfos and Reset set it to 1, and
    /// AddDiscoverInfos advances it.
    /// </summary>
    int page;
    /// <summary>
    /// 每次获取的页数
    /// </summary>
    int pageNum;

    public DynamicType dynamicType;

    /// <summary>
    /// Empties all three feeds and rewinds page. GetDiscoverInfos only appends, so this is what
    /// gives a fresh list.
    /// </summary>
    public void Reset()
    {
        squareData.ClearAll();
        friendData.ClearAll();
        nearlyData.ClearAll();

        page = 1;
    }

    /// <summary>
    /// Last page numbers from each feed's most recent page-1 reply. They stay 0 until then, which
    /// makes AddDiscoverInfos return without a request.
    /// </summary>
    int pageNumSquare;

    int pageNumFriend;

    int pageNumNearly;


    public class RefreshDiscoverArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(RefreshDiscoverArgs).GetHashCode();
    }

    /// <summary>
    /// Values are sent as dynamic_type. Select_User takes 5 and has no feed, so its replies are
    /// parsed but stored nowhere, though the refresh event still fires.
    /// </summary>
    public enum DynamicType
    {
        Square = 2,
        Friend = 3,
        Nearly = 4,
        Select_User,
    }

    public ScrollData<ScrollDa> squareData = new ScrollData<ScrollDa>();

    public ScrollData<ScrollDa> friendData = new ScrollData<ScrollDa>();

    public ScrollData<ScrollDa> nearlyData = new ScrollData<ScrollDa>();

    /// <summary>
    /// Layout constants for GetPerUserData: picture row height, text line height and characters per
    /// line.
    /// </summary>
    private float picH = 190;

    int fontH = 25;
    int perWords = 30;

    /// <summary>
    /// 单图的高度
    /// </summary>
    public float oneImgH = 400f;

    /// <summary>
    /// Gap added between picture rows in GetPerUserData.
    /// </summary>
    float spacing = 10;

    /// <summary>
    /// Found by the UIRoot tag in the constructor, so an object with that tag must exist when this
    /// manager is first created.
    /// </summary>
    public Transform uiRoot;

    private DiscoverMa()
    {
        page = 1;

        pageNum = 20;

        dynamicType = DynamicType.Square;

        uiRoot = GameObject.FindGameObjectWithTag("UIRoot").transform;
    }

    /// <summary>
    /// Feed chosen by the last AddDiscoverInfos call, read when its reply arrives. A second call
    /// before the reply changes which feed receives it.
    /// </summary>
    DynamicType addType;

    /// <summary>
    /// 新增加数据
    /// </summary>
    public void AddDiscoverInfos(DynamicType addType)
    {
        this.addType = addType;

        int pageNumNow = 0;
        switch (addType)
        {
            case DynamicType.Square:
                pageNumNow = pageNumSquare;
                break;
            case DynamicType.Friend:
                pageNumNow = pageNumFriend;
                break;
            case DynamicType.Nearly:
                pageNumNow = pageNumNearly;
                break;
        }

        dic.Clear();
        // Example: page 1 with last_page 3 sends page 2, then page 3; a further call finds 3 < 3
        // false and sends nothing. The counter moves before the request, whether or not the
        // request succeeds.
        if (page < pageNumNow)
        {
            page++;
        }
        else
        {
            return;
        }
        dic.Add("page", page.ToString());
        dic.Add("page_num", pageNum.ToString());
        dic.Add("user_id", PlayerMa.I.userId);
        dic.Add("toID", "10");

        dic.Add("dynamic_type", ((int)addType).ToString());
        HTTPMa.I.SendHTTP("/api/getDynamicList", dic, OnAddDiscoverData);
    }

    void OnAddDiscoverData(BestHTTP.JSON.LitJson.JsonData obj)
    {
        DiscoverInfos discoverInfos = JsonUtility.FromJson<DiscoverInfos>(obj["result"].ToJson());

        switch (addType)
        {
            case DynamicType.Square:
                GetPerUserData(squareData, discoverInfos);
                break;
            case DynamicType.Friend:
                discoverInfos.data.ForEach(d => d.friend_type = 3);
                GetPerUserData(friendData, discoverInfos);
                break;
            case DynamicType.Nearly:
                GetPerUserData(nearlyData, discoverInfos);
                break;
            default:

                break;
        }
    }


    /// <summary>
    /// 获取最新的数据
    /// </summary>
    public void GetDiscoverInfos(DynamicType dynamicType, int toID = -1)
    {
        // Remembered so OnGetDiscoverInfos knows how to parse the reply and which feed to fill.
        this.dynamicType = dynamicType;
        // The newest data is page 1 of this feed, whatever page another feed had reached.
        page = 1;

        dic.Clear();
        dic.Add("page", page.ToString());
        dic.Add("page_num", pageNum.ToString());
        dic.Add("user_id", PlayerMa.I.userId);

        dic.Add("toID", toID.ToString());

        dic.Add("dynamic_type", ((int)dynamicType).ToString());
        HTTPMa.I.SendHTTP("/api/getDynamicList", dic, OnGetDiscoverInfos);
    }

    void OnGetDiscoverInfos(BestHTTP.JSON.LitJson.JsonData obj)
    {
        BestHTTP.JSON.LitJson.JsonData data = obj["result"];

        Debug.Log("返回数据：" + data.ToJson());

        DiscoverInfos discoverInfos = new DiscoverInfos();

        // Friend replies come as FriendInfos and are copied field by field into PerUserData with
        // friend_type 3. Other types parse straight into DiscoverInfos.
        if (dynamicType == DynamicType.Friend)
        {
            FriendInfos friendInfos = JsonUtility.FromJson<FriendInfos>(data.ToJson());
            discoverInfos.current_page = friendInfos.current_page;
            discoverInfos.last_page = friendInfos.last_page;
            discoverInfos.per_page = friendInfos.per_page;
            discoverInfos.total = friendInfos.total;

            for (int i = 0; i < friendInfos.data.Count; i++)
            {
                PerUserData peruser = new PerUserData();

                peruser.dynamic_id = friendInfos.data[i].dynamic_id;
                peruser.user_id = friendInfos.data[i].user_id;
                peruser.content = friendInfos.data[i].content;
                peruser.create_time = friendInfos.data[i].create_time;
                peruser.picture_text = friendInfos.data[i].picture_text;
                peruser.video_text = friendInfos.data[i].video_text;
                peruser.favor_num = friendInfos.data[i].favor_num;
                peruser.comment_num = friendInfos.data[i].comment_num;
                peruser.favor_type = friendInfos.data[i].favor_type;

                peruser.dynamic_user_headImg = friendInfos.data[i].dynamic_user_headImg;
                peruser.dynamic_user_name = friendInfos.data[i].dynamic_user_name;
                peruser.friend_type = 3;
                discoverInfos.data.Add(peruser);
            }
        }
        else
        {
            discoverInfos = JsonUtility.FromJson<DiscoverInfos>(data.ToJson());
        }



        switch (dynamicType)
        {
            case DynamicType.Square:
                GetPerUserData(squareData, discoverInfos);
                this.pageNumSquare = discoverInfos.last_page;
                break;
            case DynamicType.Friend:
                GetPerUserData(friendData, discoverInfos);
                this.pageNumFriend = discoverInfos.last_page;
                break;
            case DynamicType.Nearly:
                GetPerUserData(nearlyData, discoverInfos);
                this.pageNumNearly = discoverInfos.last_page;
                break;
            default:

                break;
        }

        EventMa.Notify(RefreshDiscoverArgs.EventId);
    }



    /// <summary>
    /// Appends one ScrollDa per post to datas. perHeight starts as the picture count and ends as a
    /// pixel height.
    /// </summary>
    public void GetPerUserData(ScrollData<ScrollDa> datas, DiscoverInfos infos)
    {
        for (int i = 0; i < infos.data.Count; i++)
        {
            ScrollDa da = new ScrollDa();
            da.data = infos.data[i];
            //算出池子的高度
            da.perHeight = infos.data[i].picture_text.Count;

            //视频高度计算
            if (infos.data[i].video_text != "")
            {
                // A video adds 300 to the picture count, so a post with only a video is 300 high
                // before text.
                da.perHeight += 300;
            }
            else
            {
                // Without video: 1 picture uses oneImgH (400 by default); 2–3 pictures are one 190
                // row; 4–6 are two rows plus one gap, 390; 7–9 are three rows plus two gaps, 590.
                // Zero pictures stays 0.
                if (da.perHeight == 1)
                {
                    da.perHeight = oneImgH;
                }
                else if (da.perHeight <= 3 && da.perHeight > 1)
                {
                    da.perHeight = (1 * picH);
                }
                else if (da.perHeight <= 6 && da.perHeight > 3)
                {
                    da.perHeight = (2 * picH) + spacing;
                }
                else if (da.perHeight <= 9 && da.perHeight > 6)
                {
                    da.perHeight = (3 * picH) + (spacing * 2);
                }
            }

            //附加字体的长度  固定25像素是一行
            int perContentlenght = infos.data[i].content.Length;
            if (perContentlenght != 0)
            {
                // Integer division plus one line. For example, 45 characters give 45/30 = 1, so 2
                // lines of 25, adding 50. A 4-picture post with that text ends at 390 + 50 = 440.
                int lineCount = perContentlenght / perWords;
                da.perHeight += (lineCount + 1) * fontH;
            }

            datas.AddDataLast(da);
        }
    }



    /// <summary>
    /// One upload part: images send bytes, videos send byteVideo, and isVideo picks which of these
    /// and which form name are used.
    /// </summary>
    public class PublishData
    {
        public string mimeType;
        public string filePath;
        public byte[] bytes;
        //视频
        public bool isVideo;
        public byte[] byteVideo;
    }

    public void PublishImg2(string content, List<PublishData> imgs)
    {

        dic.Clear();
        dic.Add("content", content);

        // The parts are attached below, before IEUploadImage calls Send on this request.
        HTTPRequest request = HTTPMa.I.SendTexture("api/releaseDynamic", dic, OnPublish, BestHTTP.HTTPMethods.Post);

        for (int i = 0; i < imgs.Count; i++)
        {
            PublishData publishData = imgs[i];

            if (publishData.isVideo)
            {
                // Videos go under video_text; images all share the array-style field
                // picture_text[].
                request.AddBinaryData("video_text", publishData.byteVideo, publishData.filePath, publishData.mimeType);
            }
            else
            {
                request.AddBinaryData("picture_text[]", publishData.bytes, publishData.filePath, publishData.mimeType);
            }

        }
        UIMa.ShowUI(EUI.UIWaitCircle);
        CoroutineTool.I.StartCoroutine(IEUploadImage(request));
    }


    IEnumerator IEUploadImage(HTTPRequest req)
    {
        yield return req.Send();
        // Hides the wait circle once the yield on Send returns; OnPublish hides it as well.
        UIMa.DisplayUI(EUI.UIWaitCircle,false);
    }

    public void OnPublish(BestHTTP.JSON.LitJson.JsonData data)
    {
        BaseResponse response = JsonUtility.FromJson<BaseResponse>(data.ToJson());

        // The server message is always shown; only a status above 0 also closes UIPublish.
        TorroNia.UIPopTool.ShowPop(response.message);

        UIMa.DisplayUI(EUI.UIWaitCircle, false);

        //可以返回上一级
        if (response.status > 0)
        {
            UIMa.DisplayUI(EUI.UIPublish, false);
        }
    }
}
