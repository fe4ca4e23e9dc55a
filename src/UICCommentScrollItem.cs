/*
 * Fills one comment row with the author's name, time and text, and requests the avatar texture
 * when a URL is given.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;

public class UICCommentScrollItem : MonoBehaviour
{
    /// <summary>
    /// 头像
    /// </summary>
    public RawImage headImg;
    /// <summary>
    /// 名字
    /// </summary>
    public Text nameTxt;
    /// <summary>
    ///时间
    /// </summary>
    public Text dateTxt;
    /// <summary>
    /// 评论内容
    /// </summary>
    public Text contentTxt;

    public void RefreshData(Data.CommentJson da)
    {

        // Names over 8 characters are cut on the data object itself, so later readers of it also
        // see the short name.
        if (da.commont_username.Length > 8)
            da.commont_username = da.commont_username.Substring(0, 8);
        nameTxt.text = da.commont_username;
        dateTxt.text = da.creat_time;
        contentTxt.text = da.content;
        // An empty URL skips the request and leaves whatever texture the row already showed.
        if (da.headImg != "")
        {
            TorroNia.SingletonMono<Ma.HTTPMa>.I.DownloadTexture(da.headImg, OnHeadSet);
        }
    }

    void OnHeadSet(Texture t)
    {

        // Guards against headImg being unassigned or destroyed by the time the texture is handed
        // back.
        if (headImg != null)
        {
            headImg.texture = t;
        }
    }
}
