/*
 * One nearby-user row. RefreshItem fills the name, distance, sex icon and avatar from a NearbyJson
 * and remembers the user id. Clicking the row requests that user's dynamic data and opens a person
 * card. After the name is set, the sex icon is moved to sit just right of the name's rendered
 * width.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Data;
using Ma;
using BestHTTP;
using BestHTTP.JSON.LitJson;

public class UICNearbyItem : MonoBehaviour
{
    public RawImage imgHead;
    public Text textName;
    public Text textDistance;
    public Image imgSex;
    public Sprite[] sex;

    public int toID;
    Button btnDetail;
    void Start()
    {
        btnDetail = this.GetComponent<Button>();
        btnDetail.onClick.AddListener(OnBtnDetail);
    }

    private void OnBtnDetail()
    {
        Dictionary<string, string> td = new Dictionary<string, string>();
        td.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
        td.Add("to_id", toID.ToString());
        Debug.Log(toID);
        TorroNia.SingletonMono<HTTPMa>.I.SendHTTP("api/getUserDynamic", td, OnGetUserInfo);
    }

    private void OnGetUserInfo(JsonData obj)
    {
        UserInfo user = JsonUtility.FromJson<UserInfo>(obj["result"].ToJson());
        if (user != null)
        {
            // toID is not set here, so the card gets PersonCardArgs' default: the current player's
            // id.
            PersonCardArgs args = new PersonCardArgs();
            args.user = user;
            args.addBtnType = 2;
            args.setBtnType = 2;
            TorroNia.UIMa.ShowUI(EUI.UIPersonCard, args);
        }
    }

    public void RefreshItem(NearbyJson data)
    {
        toID = data.user_id;
        // The avatar downloads asynchronously; an empty URL leaves the previous texture on a
        // reused row.
        if (data.headImg != "")
        {
            TorroNia.SingletonMono<HTTPMa>.I.DownloadTexture(data.headImg, OnSetHeadImg);
        }

        if (data.nickname.Length > 8)
        {
            // Names longer than 8 characters are cut to their first 8, and the cut value is
            // written back into data.
            data.nickname = data.nickname.Substring(0, 8);
        }
        textName.text = data.nickname;
        textDistance.text = data.distance;
        // Sex 1 picks sex[0], 2 picks sex[1], and any other value clears the icon.
        if (data.sex == 1)
        {
            imgSex.sprite = sex[0];
        }
        else if (data.sex == 2)
        {
            imgSex.sprite = sex[1];
        }
        else
        {
            imgSex.sprite = null;
        }

        RectTransform textRect = textName.GetComponent<RectTransform>();
        // Rebuilds layout so the world corners reflect the new name's size.
        LayoutRebuilder.ForceRebuildLayoutImmediate(textRect);
        Vector3[] corners = new Vector3[4];
        textName.GetComponent<RectTransform>().GetWorldCorners(corners);
        // World width of the name plus 15; e.g. corners at x 100 and 260 give 175.
        float width = corners[2].x - corners[0].x+15;
        RectTransform rect = imgSex.GetComponent<RectTransform>();

        rect.anchoredPosition = textRect.anchoredPosition;
        rect.anchoredPosition = rect.anchoredPosition + new Vector2(width, 0);
    }

    private void OnSetHeadImg(Texture t)
    {
        // Skips the texture if the image was destroyed before the download finished.
        if (imgHead != null)
        {
            this.imgHead.texture = t;
        }
    }

}
