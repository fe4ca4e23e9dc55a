/*
 * One dated album row whose height grows with its picture count and which fills one child image
 * per picture. Awake records the row's base height. RefreshRow adds addHeight per full group of
 * three pictures and lets UGUITool.RefreshChild call OnRefresh for the child slots. OnRefresh
 * downloads a picture into its slot and wires a click that opens UIImgPanel with that one texture.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Data;
using TorroNia.AutoQuote;
using Ma;
using TorroNia;

[AAutoQuote]
public class UICSelfAlbumRow : MonoBehaviour
{
	[SerializeField]
	public Text mTitle;
	[SerializeField]
	public Image mImgContent;
    private UserOneAlbum album;

    private float defaultHeight;
    public float addHeight = 210;
    private RectTransform rowRect;
    public void InitUI()
    {
    }

    public void Awake()
    {
        rowRect = this.transform as RectTransform;
        // The base height is captured once, before any RefreshRow, so repeated refreshes start
        // from it instead of adding up.
        defaultHeight = rowRect.sizeDelta.y;
    }

    public void RefreshRow(UserOneAlbum album)
    {
        this.album = album;
        // Integer division: 7 pictures give 7 / 3 = 2 groups, so 2 * 210 = 420 is added. Two
        // pictures add nothing.
        float addH = album.picture_text.Count / 3 * addHeight;
        Vector2 v2 = rowRect.sizeDelta;
        v2.y = addH + defaultHeight;
        rowRect.sizeDelta = v2;
        mTitle.text = album.create_time;
        UGUITool.RefreshChild(album.picture_text.Count, this.mImgContent.transform, OnRefresh);
    }

    private void OnRefresh(GameObject go,int index)
    {
        // Slots past the picture count are hidden.
        if (index >= album.picture_text.Count)
        {
            go.SetActive(false);
            return;
        }
        go.SetActive(true);
        RawImage raw = go.GetComponent<RawImage>();
        HTTPMa.I.DownloadTexture(album.picture_text[index],(x)=> { 
            // raw is checked because the image may be destroyed before the download finishes.
            if (raw != null)
            {
                raw.texture = x;
            }
        });

        Button btn = go.GetComponent<Button>();
        UnityEngine.Events.UnityAction unityAction = () =>
        {
            UIImgPanel imgPanle = UIMa.ShowUI<UIImgPanel>(EUI.UIImgPanel, null);
            imgPanle.curIndex = 0;
            // The panel gets only the texture raw holds at click time, which may not be the
            // downloaded picture yet.
            imgPanle.mTextures = new Texture[] { raw.texture };
            imgPanle.Refresh();
        };

        // Clears the handlers left on this reused child by earlier refreshes, so one click opens
        // the panel once.
        btn.onClick.RemoveAllListeners();
        btn.onClick.RemoveListener(unityAction);
        btn.onClick.AddListener(unityAction );
    }

    private void OnDownloadTexture(Texture texture)
    {

    }
}
