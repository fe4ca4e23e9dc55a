/*
 * Shows the id of the room just created and opens the game in an embedded web view. NormalRefresh
 * reads the id from GameModuleMa.createRoom and hides mWebView, a button whose RectTransform
 * serves as the web view's frame. OnClickBtnCenter makes a UniWebView from the viewGo prefab, fits
 * it to that frame and loads the URL from GerUrl. Pressing Escape hides the frame again.
 */
using Ma;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 创建游戏成功页
/// </summary>
public class UICreateGameRoomSuccess : BaseILUI
{
    #region Constants
    #endregion

    #region PublicField
    [SerializeField] public Button mBtnBack;
    [SerializeField] public Text mRoomID;
    [SerializeField] public Button mBtnCenter;
    public GameObject viewGo;
    [SerializeField] public Button mWebView;
    #endregion
    #region PrivateField
    #endregion

    #region BtnEvent

    /// <summary>
    /// 返回
    /// </summary>
    /// <param name="go"></param>
    void OnClickBtnBack(Button go)
    {
        UIClose();
    }

    /// <summary>
    /// 进入游戏
    /// </summary>
    /// <param name="go"></param>
    void OnClickBtnCenter(Button go)
    {
        mWebView.gameObject.SetActive(true);

        // A new view object is instantiated from the prefab on every click.
        var webview = GameObject.Instantiate(viewGo).GetComponent<UniWebView>();

        // The view takes its on-screen area from this RectTransform.
        webview.ReferenceRectTransform = mWebView.transform as RectTransform;

        string url = TorroNia.Singleton<GameModuleMa>.I.GerUrl();
        Debug.Log(url);
        webview.Load(url);
        webview.Show();
        Debug.Log("打开浏览器");
    }

    #endregion

    #region PublicMethod
    public void InitUI()
    {
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(() =>
            {
                OnClickBtnBack(mBtnBack);
            });
        }


        if (mBtnCenter != null)
        {
            mBtnCenter.onClick.AddListener(() =>
            {
                OnClickBtnCenter(mBtnCenter);
            });
        }
    }
    #endregion

    #region Event Code

    public override void NormalInit()
    {
        InitUI();
    }

    public override void NormalRefresh()
    {
        mRoomID.text = TorroNia.Singleton<GameModuleMa>.I.createRoom.result;

        mWebView.gameObject.SetActive(false);
    }

    public override void NormalClose()
    {

    }

    public override void NormalUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            mWebView.gameObject.SetActive(false);
        }
    }

    #endregion
}
