/*
 * Makes one picture tappable so it opens UIImgPanel with the whole picture set and this picture's
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using TorroNia;


public class UICImgBtn : MonoBehaviour
{

    /// <summary>
    /// Up to 9 picture slots; Init fills one slot per call.
    /// </summary>
    public Texture[] mTextures = new Texture[9];
    public int curIndex;
    Button imgBtn;
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Finds or adds a Button and routes its clicks to OnImgBtn; curIndex is not set here.
    /// </summary>
    public void Init(int index, Texture t)
    {
        mTextures[index] = t;
        imgBtn = GetComponent<Button>();
        if (imgBtn == null)
            imgBtn = gameObject.AddComponent<Button>();
        imgBtn.onClick.AddListener(OnImgBtn);
    }

    void OnImgBtn()
    {
        // The panel receives the same array object, not a copy.
        UIImgPanel mImg = (TorroNia.UIMa.ShowUI(EUI.UIImgPanel, null)).gameObject.GetComponent<UIImgPanel>();
        mImg.curIndex = curIndex;
        mImg.mTextures = mTextures;
        mImg.Refresh();
    }
}
