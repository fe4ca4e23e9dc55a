/*
 * Drives the "about" screen, which shows the current version and opens the explanation and
 * version-history overlays. It asks APKMa for a version check and shows a pop when the check event
 * reports no update. It also unlocks developer tools. The test buttons are visible when the
 * "developer" PlayerPrefs flag is set or when running in the Windows editor. Eight taps on the
 * report button in one opening unlock them too, open the log once and store the flag. NormalInit
 * wires the listeners once, NormalRefresh resets the overlays and version text on each show, and
 * NormalClose hides the test info and clears the tap count.
 */
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UIAboutAPK: BaseILUI
{
    #region NodeInit
#pragma warning disable 649
    [SerializeField] public Button mBtnBack;

    [SerializeField] public Text mVersions;

    [SerializeField] public Button mBtnAbout;

    [SerializeField] public Button mBtnVersionUpdate;

    [SerializeField] public Button mBtnCheckVersionUpdate;

    [SerializeField] public Button mBtnTest;

    [SerializeField] public Button mBtnTestUpdate;

    [SerializeField] public Image mAboutAPKExplain;

    [SerializeField] public Button mBtnExplainBack;

    [SerializeField] public Image mAboutVersions;

    [SerializeField] public Button mBtnVersionBack;

    [SerializeField] public UICTestUpdate mPanelTestUpdate;

    //提交bug的按钮
    public Button mBtnReport;

#pragma warning restore 649
    #endregion

    /// <summary>
    /// Report-button taps in the current opening, capped at 8 and reset to 0 in NormalClose.
    /// </summary>
    private int count;

    public GameObject reporter;

    /// <summary>
    /// Set once the log has been opened by this instance, so later unlock taps do not call OpenLog
    /// again.
    /// </summary>
    private bool isLoad;

    public GameObject panelTestInfo;

    public Text testText;

    public Button mBtnCancelTest;
    #region ButtonClickCallback

    void OnClickBtnBack(Button go)
    {
        panelTestInfo.SetActive(false);
        UIClose();
    }
    void OnClickBtnAbout(Button go)
    {
        mAboutAPKExplain.gameObject.SetActive(true);
    }

    void OnClickBtnVersionUpdate(Button go)
    {
        mAboutVersions.gameObject.SetActive(true);
    }

    void OnClickBtnCheckVersionUpdate(Button go)
    {
        TorroNia.Singleton<APKMa>.I.PostCheckVersion();
    }

    void OnClickBtnTest(Button go)
    {
        panelTestInfo.SetActive(true);
        // FindObjectOfType searches the loaded scene for the GameInit instance whose app info
        // fills the test panel.
        testText.text = FindObjectOfType<GameInit>().GetAppInfo();
    }

    void OnClickBtnTestUpdate(Button go)
    {
        mPanelTestUpdate.gameObject.SetActive(true);
    }

    void OnClickBtnExplainBack(Button go)
    {
        // Both back buttons hide both overlays, so either one returns to the plain about view.
        mAboutVersions.gameObject.SetActive(false);
        mAboutAPKExplain.gameObject.SetActive(false);
    }

    void OnClickBtnVersionBack(Button go)
    {
        mAboutVersions.gameObject.SetActive(false);
        mAboutAPKExplain.gameObject.SetActive(false);
    }

    #endregion
    public void InitUI()
    {
        // Each button is wired only if it is assigned, so a prefab may leave any of these out.
        if (mBtnBack != null)
        {
            mBtnBack.onClick.AddListener(() => { OnClickBtnBack(mBtnBack); });
        }
        if (mBtnAbout != null)
        {
            mBtnAbout.onClick.AddListener(() => { OnClickBtnAbout(mBtnAbout); });
        }
        if (mBtnVersionUpdate != null)
        {
            mBtnVersionUpdate.onClick.AddListener(() => { OnClickBtnVersionUpdate(mBtnVersionUpdate); });
        }
        if (mBtnCheckVersionUpdate != null)
        {
            mBtnCheckVersionUpdate.onClick.AddListener(() => { OnClickBtnCheckVersionUpdate(mBtnCheckVersionUpdate); });
        }
        if (mBtnTest != null)
        {
            mBtnTest.onClick.AddListener(() => { OnClickBtnTest(mBtnTest); });
        }
        if (mBtnTestUpdate != null)
        {
            mBtnTestUpdate.onClick.AddListener(() => { OnClickBtnTestUpdate(mBtnTestUpdate); });
        }
        if (mBtnExplainBack != null)
        {
            mBtnExplainBack.onClick.AddListener(() => { OnClickBtnExplainBack(mBtnExplainBack); });
        }
        if (mBtnVersionBack != null)
        {
            mBtnVersionBack.onClick.AddListener(() => { OnClickBtnVersionBack(mBtnVersionBack); });
        }
    }

    public override void NormalInit()
    {
        InitUI();
        // The report button gets its handler here rather than in InitUI.
        mBtnReport.onClick.AddListener(OnOpenReport);
        // OnCheckUpdate runs when APKMa raises its update-check event, which can follow the
        // request sent by OnClickBtnCheckVersionUpdate.
        eventc.RegisterEvent(APKMa.CheckAPKUpdateArgs.EventId, OnCheckUpdate);
        mBtnCancelTest.onClick.AddListener(()=>{panelTestInfo.SetActive(false);});

        // A missing key reads as 0, so the test buttons stay hidden until the flag is stored as 1.
        var dev = PlayerPrefs.GetInt("developer",0) > 0;
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            dev = true;
        }
        mBtnTest.gameObject.SetActive(dev);
        mBtnTestUpdate.gameObject.SetActive(dev);
        // The test-update panel always starts hidden and opens only through mBtnTestUpdate.
        mPanelTestUpdate.gameObject.SetActive(false);
    }

    void OnCheckUpdate()
    {
        // Reads the result that APKMa stored in nextUpdate; only the "no update" case is handled
        // here.
        if (!Singleton<APKMa>.I.nextUpdate.is_update)
        {
            UIPopTool.ShowPop("目前是最新版本!");
        }
    }

    public override void NormalRefresh()
    {   
        // Each time the screen is shown, both overlays are closed and the version label is rebuilt
        // from GameInit.Game.hotVersion.
        mAboutVersions.gameObject.SetActive(false);
        mAboutAPKExplain.gameObject.SetActive(false);
        mVersions.text = "当前版本: " + GameInit.Game.hotVersion;
    }
    public override void NormalClose()
    {
        panelTestInfo.SetActive(false);
        count = 0;
    }
    public override void NormalUpdate()
    {
        
    }

    /// <summary>
    /// 打开bug提交/
    /// </summary>
    private void OnOpenReport()
    {
        // The count stops at 8, so every tap after the eighth falls into the unlock branch again.
        if(count<8)
        {
            count++;
        }

        // For example, taps one to seven only raise the count; the eighth tap sets it to 8 and
        // shows the test buttons and the reporter.
        if(count>=8)
        {
            if(!isLoad)
            {
                SingletonMono<LogMa>.I.OpenLog();
                isLoad = true;
            }
            mBtnTest.gameObject.SetActive(true);
            mBtnTestUpdate.gameObject.SetActive(true);
            reporter.SetActive(true);

            // Persisting the flag makes NormalInit show the test buttons on later launches.
            PlayerPrefs.SetInt("developer",1);
        }
    }
}
