/*
 * Shows and edits the current player's profile: on refresh it fills the labels from
 * PlayerMa.I.user, and its buttons either open other screens or edit sex, birthday and avatar in
 * place. Sex and birthday edits are posted to /api/userInfoUpd and written straight into the
 * shared user object. A picked photo arrives through the ChoosePictureArgs event, is encoded to
 * PNG and uploaded, and the URL that comes back is stored. The dic field collects pending changes,
 * which OnClickBtnBack hands to PlayerMa.I.SetPlayerCache when the screen closes. NormalInit must
 * run before any interaction, since it wires the button and input listeners and the event
 * subscription.
 */
using BestHTTP;
using BestHTTP.JSON.LitJson;
using Data;
using Ma;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑个人信息
/// </summary>
public class UISelfSet : BaseILUI
{
    [SerializeField] public Button mBtnBack;

    [SerializeField] public Button mBtnHeadImg;
    [SerializeField] public RawImage mHeadImg;

    [SerializeField] public Button mBtnNickName;
    [SerializeField] public Text mTextNickname;

    [SerializeField] public Text mTextUserID;

    [SerializeField] public Button mBtnQSCode;

    [SerializeField] public Button mBtnSex;
    [SerializeField] public Text mTextSex;

    [SerializeField] public Button mBtnBirthday;
    [SerializeField] public Text mTextDate;

    [SerializeField] public Text mTextStar;

    [SerializeField] public Text mTextPlace;

    [SerializeField] public Button mBtnSignatrue;
    [SerializeField] public Text mTextSignatrue;

    [SerializeField] public Text mTextLevel;

    [SerializeField] public Text mTextCharm;

    [SerializeField] public Button mBtnValue;
    [SerializeField] public Text mTextValue;

    // 选择性别面板
    [SerializeField] public Button mSelectSex;
    /// <summary>
    /// mSelectSex is the sex panel's own Button, so a click on the panel outside these two buttons
    /// closes it through OnClickSelectSex.
    /// </summary>
    [SerializeField] public Button mBtnFemale;
    [SerializeField] public Button mBtnMale;

    // 选择生日日期面板
    [SerializeField] public Button mSeletDate;
    /// <summary>
    /// mSeletDate works the same way: a click on the date panel itself closes it without saving.
    /// </summary>
    [SerializeField] public InputField mInputYear;
    [SerializeField] public InputField mInputMonth;
    [SerializeField] public InputField mInputDay;
    [SerializeField] public Button mBtnCancel;
    [SerializeField] public Button mBtnConfirm;

    private Texture2D imgs;
    //返回
    private void OnClickBtnBack(Button go)
    {
        // UIClose runs first. Any pending entries in dic, such as headImg from a finished avatar
        // upload, are then cached once and cleared, so a second back press caches nothing.
        UIClose();
        if (dic.Count > 0)
        {
            PlayerMa.I.SetPlayerCache(dic);
            dic.Clear();
        }
    }
    //修改头像
    private void OnClickBtnHeadImg(Button go)
    {
        // The chosen picture does not come back as a return value; it arrives later as a
        // ChoosePictureArgs event handled by OnChooseTexture.
        AndroidCommonSDK.I.OpenPhotoAlbum();
    }
    //修改昵称
    private void OnClickBtnNickName(Button go)
    {
        UIMa.ShowUI(EUI.UIUpdateNote,"self");
    }
    //个人二维码
    private void OnClickBtnQSCode(Button go)
    {
        UIMa.ShowUI(EUI.UISelfQRCode);
    }
    //选择性别
    private void OnClickBtnSex(Button go)
    {
        mSelectSex.gameObject.SetActive(true);
    }
    //选择生日日期
    private void OnClickBtnBirthday(Button go)
    {
        // The panel opens on whatever the inputs already hold: the stored birthday written there
        // by NormalRefresh, or the last entry.
        mSeletDate.gameObject.SetActive(true);
    }
    //编辑个性签名
    private void OnClickBtnSignatrue(Button go)
    {
        UIMa.ShowUI(EUI.UISignatrue);
    }

    //社会等级
    private void OnClickBtnValue(Button go)
    {
        UIMa.ShowUI(EUI.UISocialStatus);
    }
    //选择性别面板
    private void OnClickSelectSex(Button go)
    {
        mSelectSex.gameObject.SetActive(false);
    }
    //选择女性
    private void OnClickBtnFemale(Button go)
    {
        // No response callback is passed, so the label and PlayerMa.I.user.sex take the new value
        // without waiting for the server.
        mTextSex.text = "女";
        mSelectSex.gameObject.SetActive(false);

        // Sex is coded "2" for female and "1" for male, matching NormalRefresh. dic is posted
        // whole, so any other pending entry (such as headImg) goes in the same request. The Clear
        // below then drops that entry before OnClickBtnBack can cache it.
        dic["sex"] = "2";
        HTTPMa.I.SendHTTP("/api/userInfoUpd", dic, null, HTTPMethods.Post);
        PlayerMa.I.user.sex = "2";
        dic.Clear();

    }
    //选择男性
    private void OnClickBtnMale(Button go)
    {
        // Same flow as OnClickBtnFemale, with code "1".
        mTextSex.text = "男";
        mSelectSex.gameObject.SetActive(false);

        dic["sex"] = "1";
        HTTPMa.I.SendHTTP("/api/userInfoUpd", dic, null, HTTPMethods.Post);
        PlayerMa.I.user.sex = "1";
        dic.Clear();
    }
    //选择生日日期面板
    private void OnClickSeletDate(Button go)
    {
        mSeletDate.gameObject.SetActive(false);
    }
    /// <summary>
    /// Upper bound for the birth year, read once when the component is created.
    /// </summary>
    readonly int curYear = DateTime.Now.Year;
    /// <summary>
    /// February is in neither list and gets its own leap-year branch in OnClickBtnConfirm; every
    /// other month from 1 to 12 is in exactly one list.
    /// </summary>
    readonly int[] monthsWith31Days = { 1, 3, 5, 7, 8, 10, 12 };//31天的
    readonly int[] monthsWith30Days = { 4, 6, 9, 11 };//30天的
    /// <summary>
    /// Last birthday confirmed during this session; NormalRefresh shows it when the user object has
    /// no birthday.
    /// </summary>
    string date;
    //生日日期返回
    private void OnClickBtnCancel(Button go)
    {
        mSeletDate.gameObject.SetActive(false);
    }
    //生日日期确定
    private void OnClickBtnConfirm(Button go)
    {
        // All three fields are parsed before any check. Each check below that fails shows a
        // pop-up, clears only the failing field and closes the panel, leaving fields already
        // checked in their rewritten form.
        int year = int.Parse(mInputYear.text);
        int month = int.Parse(mInputMonth.text);
        int day = int.Parse(mInputDay.text);

        if (year >= 1900 && year <= curYear)
        {
            mInputYear.text = year.ToString();
        }
        else
        {
            UIPopTool.ShowPop("请填1900-至今");
            mInputYear.text = "";
            mSeletDate.gameObject.SetActive(false);
            return;
        }

        // Valid fields are rewritten zero-padded, so month 3 shows as "03" and day 7 as "07".
        if (month > 0 && month < 13)
        {
            if (month < 10)
            {
                mInputMonth.text = string.Format("0{0}",month);
            }
            else
            {
                mInputMonth.text = month.ToString();
            }
            
        }
        else
        {
            UIPopTool.ShowPop("请填1-12月");
            mInputMonth.text = "";
            mSeletDate.gameObject.SetActive(false);
            return;
        }

        // The day limit depends on the month: 31 for monthsWith31Days, 30 for monthsWith30Days,
        // and for February 29 when the year is divisible by 4, else 28. For example, 2023-02-29 is
        // rejected and 2024-02-29 is accepted.
        if (monthsWith31Days.Contains(month))
        {
            if (day > 0 && day <= 31)
            {
                if (day < 10)
                {
                    mInputDay.text = string.Format("0{0}", day);
                }
                else
                {
                    mInputDay.text = day.ToString();
                }
            }
            else
            {
                UIPopTool.ShowPop("日期不存在");
                mInputDay.text = "";
                mSeletDate.gameObject.SetActive(false);
                return;
            }
        }
        else if (monthsWith30Days.Contains(month))
        {
            if (day > 0 && day <= 30)
            {
                if (day < 10)
                {
                    mInputDay.text = string.Format("0{0}",day);
                }
                else
                {
                    mInputDay.text = day.ToString();
                }
            }
            else
            {
                UIPopTool.ShowPop("日期不存在");
                mInputDay.text = "";
                mSeletDate.gameObject.SetActive(false);
                return;
            }
        }
        else if (month == 2)
        {
            if ((year % 4 == 0) && day > 0 && day <= 29)
            {
                if (day < 10)
                {
                    mInputDay.text = string.Format("0{0}", day);
                }
                else
                {
                    mInputDay.text = day.ToString();
                }
                
            }
            else if ((year % 4 != 0) && day > 0 && day <= 28)
            {
                if (day < 10)
                {
                    mInputDay.text = string.Format("0{0}", day);
                }
                else
                {
                    mInputDay.text = day.ToString();
                }
            }
            else
            {
                UIPopTool.ShowPop("日期不存在");
                mInputDay.text = "";
                mSeletDate.gameObject.SetActive(false);
                return;
            }
        }

        
        // Builds yyyy-MM-dd by padding a month or day below 10: year 1995, month 3, day 7 gives
        // "1995-03-07", and 1995, 11, 25 gives "1995-11-25".
        string infoDate = null;
        if (month < 10)
        {
            if (day < 10)
            {
                infoDate = $"{year}-0{month}-0{day}";
            }
            else
            {
                infoDate = $"{year}-0{month}-{day}";
            }
        }
        else
        {
            if (day < 10)
            {
                infoDate = $"{year}-{month}-0{day}";
            }
            else
            {
                infoDate = $"{year}-{month}-{day}";
            }
        }
        
        mTextDate.text = infoDate;

        // 获取星座
        string star = GetConstellation(month,day);
        mTextStar.text = star;

        date = infoDate;

        // dic, with any other pending entries, is cached right away. The birthday is also posted
        // in a separate dictionary with user_id, so that request does not carry the other dic
        // entries.
        dic["birthday"] = infoDate;
        PlayerMa.I.user.constellation = star;
        PlayerMa.I.user.birthday = infoDate;
        PlayerMa.I.SetPlayerCache(dic);
        Dictionary<string, string> birthday = new Dictionary<string, string>();
        birthday.Add("user_id", PlayerMa.I.userId);
        birthday.Add("birthday", infoDate);
        // OnUpdBirthday only logs the response; the age is read back separately by RefreshAge.
        HTTPMa.I.SendHTTP("/api/userInfoUpd", birthday, OnUpdBirthday, HTTPMethods.Post);
        // Invoke looks RefreshAge up by this name string, so renaming that method silently stops
        // the age refresh. The profile fetch runs one second later rather than immediately.
        Invoke("RefreshAge", 1f);
        dic.Clear();
        mSeletDate.gameObject.SetActive(false);

    }
    /// <summary>
    /// Pending profile changes keyed by the server's field names. The birthday and avatar handlers
    /// fill it, OnClickBtnBack caches it, and the sex handlers post it as their request body.
    /// </summary>
    public Dictionary<string,string>dic =new Dictionary<string, string>();
    /// <summary>
    /// A listener is added only for a non-null serialized reference. Calling this a second time
    /// adds duplicate listeners, so each click would run its handler twice.
    /// </summary>
    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(() => { OnClickBtnBack(mBtnBack); });
        }

        if (mBtnHeadImg != null)
        {
            mBtnHeadImg.onClick.AddListener(() => { OnClickBtnHeadImg(mBtnHeadImg); });
        }

        if (mBtnNickName != null)
        {
            mBtnNickName.onClick.AddListener(() => { OnClickBtnNickName(mBtnNickName); });
        }

        if (mBtnQSCode != null)
        {
            mBtnQSCode.onClick.AddListener(() => { OnClickBtnQSCode(mBtnQSCode); });
        }

        if (mBtnSex != null)
        {
            mBtnSex.onClick.AddListener(() => { OnClickBtnSex(mBtnSex); });
        }

        if (mBtnBirthday != null)
        {
            mBtnBirthday.onClick.AddListener(() => { OnClickBtnBirthday(mBtnBirthday); });
        }

        if (mBtnSignatrue != null)
        {
            mBtnSignatrue.onClick.AddListener(() => { OnClickBtnSignatrue(mBtnSignatrue); });
        }

        if (mBtnValue != null)
        {
            mBtnValue.onClick.AddListener(() => { OnClickBtnValue(mBtnValue); });
        }

        if (mSelectSex != null)
        {
            mSelectSex.onClick.AddListener(() => { OnClickSelectSex(mSelectSex); });
        }

        if (mBtnFemale != null)
        {
            mBtnFemale.onClick.AddListener(() => { OnClickBtnFemale(mBtnFemale); });
        }

        if (mBtnMale != null)
        {
            mBtnMale.onClick.AddListener(() => { OnClickBtnMale(mBtnMale); });
        }

        if (mSeletDate != null)
        {
            mSeletDate.onClick.AddListener(() => { OnClickSeletDate(mSeletDate); });
        }

        if (mBtnCancel != null)
        {
            mBtnCancel.onClick.AddListener(() => { OnClickBtnCancel(mBtnCancel); });
        }

        if (mBtnConfirm != null)
        {
            mBtnConfirm.onClick.AddListener(() => { OnClickBtnConfirm(mBtnConfirm); });
        }
    }

    public override void NormalInit()
    {
        InitUI();
        // Every ChoosePictureArgs event reaches OnChooseTexture, which ignores events while this
        // screen is inactive.
        EventMa.Register<ChoosePictureArgs>(ChoosePictureArgs.EventId, OnChooseTexture);
        dic.Clear();
        mInputYear.onValueChanged.AddListener((s) =>
        {
            if (string.IsNullOrEmpty(s))
                return;
        });
        // A month outside 1–12 is replaced by "1", so typing "13" leaves "1". Setting the text
        // re-enters this listener with "1", which passes the check and stops.
        mInputMonth.onValueChanged.AddListener((s) =>
        {
            if (string.IsNullOrEmpty(s))
                return;
            int m = Convert.ToInt32(s);
            if (m < 1 || m > 12)
            {
                mInputMonth.text = "1";
            }
        });
        mInputDay.onValueChanged.AddListener((s) =>
        {
            
            
        });

    }

    public override void NormalRefresh()
    {
        UserInfo info = PlayerMa.I.user;
        // Nicknames longer than 8 characters are cut to their first 8. The cut is written back
        // into the shared PlayerMa.I.user object, not only into the label.
        if (info.nickname.Length > 8)
        {
            info.nickname = info.nickname.Substring(0, 8);
        }
        mTextNickname.text = info.nickname;
        mTextUserID.text = info.id;
        mTextPlace.text = info.address;
        mTextLevel.text = info.levels;
        mTextCharm.text = info.charm_value;
        mTextValue.text = info.social_value;

        mTextStar.text = info.constellation;

        if (info.birthday != "")
        {
            // Convert.ToDateTime parses the stored text, such as "1995-03-07". A missing
            // constellation is derived from that date and saved on the user object.
            var birthday = Convert.ToDateTime(info.birthday);

            if(info.constellation == "")
            {
                info.constellation = GetConstellation(birthday.Month,birthday.Day);
                mTextStar.text = info.constellation;
            }
            // The inputs get unpadded values (3, not 03), so the date panel opens on the stored
            // birthday.
            mInputYear.text = birthday.Year.ToString();
            mInputMonth.text = birthday.Month.ToString();
            mInputDay.text = birthday.Day.ToString();
            mTextDate.text = info.birthday;
        }
        else
        {

            // This is null until OnClickBtnConfirm has succeeded in this session.
            mTextDate.text = date;
        }

        mTextSignatrue.text = info.signature;
        mTextPlace.text = info.address;
        // Only "1" and "2" are mapped; any other code leaves the label's previous text.
        if (info.sex == "1")
        {
            mTextSex.text = "男";
        }
        else if (info.sex == "2")
        {
            mTextSex.text = "女";
        }

        // 获取头像
        HTTPMa.I.DownloadTexture(info.headImg, OnSetHeadImg);
    }
    void OnSetHeadImg(Texture t)
    {
        if(mHeadImg != null)
        {
            mHeadImg.texture = t;
        }
    }

    public override void NormalClose()
    {

    }

    public override void NormalUpdate()
    {
        // Polled every frame so that a social value changed elsewhere appears without a refresh;
        // the label is written only when its text differs.
        string socialValue = PlayerMa.I.user.social_value;
        if (mTextValue.text != socialValue)
        {
            mTextValue.text = socialValue;
        }
    }
    
    //更新头像
    
    void OnChooseTexture(ChoosePictureArgs args)
    {
        // A pick is taken only while this screen shows, so a photo picked for a post is not an avatar.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        Debug.Log("返回相册图片");
       
        // The picked texture is shown at once, before the upload finishes.
        mHeadImg.texture = args.texture2d;
        
        // The texture is encoded to PNG by TextureToBytes and attached under the form field
        // headImg, with a file name built from this GameObject's name plus the current date.
        byte[] bytes = TextureToBytes(args.texture2d);
        DiscoverMa.PublishData publishData = new DiscoverMa.PublishData();
        publishData.bytes = bytes;
        publishData.filePath = name + " " + DateTool.GetCurDate() + ".png";
        publishData.mimeType = "image/png";
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("user_id", PlayerMa.I.userId);
        HTTPRequest req = HTTPMa.I.SendTexture("/api/userInfoUpd", postData, OnUpdateHeadImg, HTTPMethods.Post);
        req.AddBinaryData("headImg", publishData.bytes, publishData.filePath, publishData.mimeType);
        // The wait indicator shown here is hidden by IEUploadImage after the yield on req.Send()
        // resumes; OnUpdateHeadImg handles the response.
        UIMa.ShowUI(EUI.UIWaitCircle);
        CoroutineTool.I.StartCoroutine(IEUploadImage(req));

    }

    IEnumerator IEUploadImage(HTTPRequest req)
    {
        Debug.Log("req");
        yield return req.Send();
        UIMa.DisplayUI(EUI.UIWaitCircle, false);
    }
    private void OnUpdateHeadImg(JsonData json)
    {
        // status is compared in its serialized form, so success needs an unquoted 1. On failure
        // the server's message is shown and no URL is stored, though the new texture is already
        // displayed.
        string data = json["result"].ToJson();
        if (json["status"].ToJson() != "1")
        {
            UIPopTool.ShowPop(Convert.ToString(json["message"]));
            return;
        }

        // The URL is cut from the serialized result by dropping its first 9 and last 2 characters.
        // A 50-character result yields a 39-character URL, so this depends on the exact shape the
        // server returns.
        string url = data.Substring(9, data.Length - 11);
        Debug.Log("头像URL:" + url);
        // The URL is stored in dic for OnClickBtnBack to cache, set on the user object, and
        // broadcast as Obs.headImgUpd.
        dic["headImg"] = url;
        PlayerMa.I.user.headImg = url;
        ObserverMa.I.Notify(Obs.headImgUpd, url);
    }
    private void ShowPersonCard()
    {
        UIMa.ShowUI(EUI.UIPersonCard);
    }

    private void OnReturn(JsonData obj)
    {
        string data = obj["result"].ToJson();
        Debug.Log(data.Substring(9, data.Length - 11));


    }
    //上传生日
    private void OnUpdBirthday(JsonData obj)
    {
        Debug.Log("更新生日："+ obj.ToJson());
    }
    //年龄
    private void RefreshAge()
    {

        // Requests the player's own profile (user_id and to_id are both the player), so the
        // server-side age can be read back after a birthday change.
        Dictionary<string, string> requestData = new Dictionary<string, string>();
        requestData.Add("user_id", PlayerMa.I.userId);
        requestData.Add("to_id", PlayerMa.I.userId);
        HTTPMa.I.SendHTTP("/api/getUserDynamic", requestData, OnUpdAge, HTTPMethods.Get);
    }
    //刷新年龄
    private void OnUpdAge(JsonData obj)
    {
        // Only age is taken from the result, which is parsed with Unity's JsonUtility. The age is
        // stored on the user and broadcast as Obs.ageUpd.
        UserInfo data = JsonUtility.FromJson<UserInfo>(obj["result"].ToJson());
        PlayerMa.I.user.age = data.age;
        ObserverMa.I.Notify(Obs.ageUpd, data.age);
    }

    /// <summary>
    /// 根据生日获取星座
    /// </summary>
    private string GetConstellation(int month,int day)
    {
        // Encodes the date as the number month.day with a two-digit day. So 3 May becomes 5.03 and
        // 25 December becomes 12.25, and the padding keeps 1 May (5.01) apart from 10 May (5.10).
        // Ranges are tested in order, and the branch spanning the year end uses || so both 12.25
        // and 1.05 match it.
        double date = double.Parse(String.Format("{0}.{1:D2}",month,day));
        if (date >= 3.21 && date <= 4.19)
        {
            return "白羊座";
        }
        else if (date >= 4.20 && date <= 5.20)
        {
            return "金牛座";
        }
        else if (date >= 5.21 && date <= 6.21)
        {
            return "双子座";
        }
        else if (date >= 6.22 && date <= 7.22)
        {
            return "巨蟹座";
        }
        else if (date >= 7.23 && date <= 8.22)
        {
            return "狮子座";
        }
        else if (date >= 8.23 && date <= 9.22)
        {
            return "处女座";
        }
        else if (date >= 9.23 && date <= 10.23)
        {
            return "天秤座";
        }
        else if (date >= 10.24 && date <= 11.22)
        {
            return "天蝎座";
        }
        else if (date >= 11.23 && date <= 12.21)
        {
            return "射手座";
        }
        else if (date >= 12.22 || date <= 1.19)
        {
            return "摩羯座";
        }
        else if (date >= 1.20 && date <= 2.18)
        {
            return "水瓶座";
        }
        else if (date >= 2.19 && date <= 3.20)
        {
            return "双鱼座";
        }
        return null;
    }

    private byte[] TextureToBytes(Texture2D imageSource)
    {
        // Blitting into a temporary ARGB32 render texture and reading it back with ReadPixels
        // gives a readable copy. This lets the PNG be encoded even when the source texture's
        // pixels are not readable on the CPU.
        RenderTexture tmp = RenderTexture.GetTemporary(imageSource.width, imageSource.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
        Graphics.Blit(imageSource, tmp);
        // ReadPixels reads from RenderTexture.active, so the previously active target is saved
        // here and restored afterwards.
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = tmp;
        Texture2D newTextrue = new Texture2D(imageSource.width, imageSource.height);
        newTextrue.ReadPixels(new Rect(0, 0, tmp.width, tmp.height), 0, 0);
        newTextrue.Apply();
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(tmp);
        return newTextrue.EncodeToPNG();
    }
} 
