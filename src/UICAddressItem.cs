/*
 * Renders one friend row in an address list and opens that friend's person card when tapped.
 * RefreshItem records friend_id in toID, starts a head-image download, shows the note name cut to
 * eight characters, picks a sex sprite and places the sex icon to the right of the name. The
 * detail button sends the current user id and toID to the user-dynamic endpoint, and the reply's
 * result is parsed into a UserInfo for the person-card UI.
 */
using System.Collections.Generic;
using BestHTTP;
using BestHTTP.JSON.LitJson;
using Data;
using Ma;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UICAddressItem : MonoBehaviour
{
    public RawImage imgHead;
    public Text textName;
    public Image imgSex;
    public Sprite[] sexImgs;
    public Button btnDetail;
    /// <summary>
    /// Set by RefreshItem, so RefreshItem must run before the detail button is pressed, because
    /// OnBtnDetail and OnGetUserInfo both read it.
    /// </summary>
    public string toID;
    // Start is called before the first frame update
    void Start()
    {
        btnDetail.onClick.AddListener(OnBtnDetail);
    }

    private void OnBtnDetail()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("user_id", PlayerMa.I.userId);
        dic.Add("to_id", toID);
        HTTPMa.I.SendHTTP("api/getUserDynamic", dic, OnGetUserInfo);
    }

    private void OnGetUserInfo(JsonData obj)
    {
        // 暂时用这个个人信息
        Data.UserInfo data = JsonUtility.FromJson<Data.UserInfo>(obj["result"].ToJson());
        if (data != null)
        {
            PersonCardArgs args = new PersonCardArgs();
            args.user = data;
            args.addBtnType = 3;
            args.setBtnType = 3;
            args.toID = toID;
            UIMa.ShowUI(EUI.UIPersonCard, args);
        }
    }

    public void RefreshItem(Data.FriendJson data)
    {
        toID = data.friend_id;

        //设置头图
        if (data.headImg != "")
        {
            HTTPMa.I.DownloadTexture(data.headImg, OnSetHeadImg);
        }

        //设置备注名
        if (data.note_name != "")
        {
            if (data.note_name.Length > 8)
            {
                data.note_name = data.note_name.Substring(0, 8);
            }
            textName.text = data.note_name;
        }

        //设置性别
        if (data.sex == 1) imgSex.sprite = sexImgs[0];
        else if (data.sex == 2) imgSex.sprite = sexImgs[1];
        else imgSex.sprite = null;

        //设置性别图片位置
        RectTransform rt = textName.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
        Vector3[] corners = new Vector3[4];
        textName.GetComponent<RectTransform>().GetWorldCorners(corners);
        // Rendered width of the name, from world corner 0 (bottom-left) to corner 2 (top-right),
        // plus a 30 gap, used as the icon's horizontal offset from the name.
        float x = corners[2].x - corners[0].x + 30;
        RectTransform rt1 = imgSex.GetComponent<RectTransform>();
        rt1.anchoredPosition = rt.anchoredPosition;
        rt1.anchoredPosition = rt1.anchoredPosition + new Vector2(x, 0);
    }

    private void OnSetHeadImg(Texture t)
    {
        if (imgHead != null)
        {
            imgHead.texture = t;
        }
    }
}
