/*
 * Fills a person tile with a nearby user's name in two text fields and their avatar. The user id
 * goes to the UICMoveText on the name's parent, which uses it when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using Ma;
using BestHTTP;
using BestHTTP.JSON.LitJson;

public class UICPersonItem : MonoBehaviour
{
    public RawImage img;
    public Text name1;
    public Text name2;
    public void RefreshItem(NearbyJson data)
    {
        // Names over 8 characters are truncated in place on the data object.
        if (data.nickname.Length > 8)
        {
            data.nickname = data.nickname.Substring(0, 8);
        }
        name1.text = data.nickname;
        name2.text = data.nickname;
        if (data.headImg != "")
        {
            TorroNia.SingletonMono<HTTPMa>.I.DownloadTexture(data.headImg, OnSetHeadImg);
        }
        name1.transform.parent.GetComponent<UICMoveText>().toID =data.user_id;
    }
    private void OnSetHeadImg(Texture t)
    {
        if (img != null)
        {
            this.img.texture = t;
        }
    }
}
