/*
 * A small report menu. The report button opens the report panel with selectUserID and isReportUser
 * set to false and then hides the menu; cancel only hides it. TipsOffInfos carries those two
 * values to the panel.
 */
using TorroNia;
using TorroNia.AutoQuote;
using UnityEngine;
using UnityEngine.UI;
public class UITipsOff : MonoBehaviour
{
    public Button tipsOffBtn;
    public Button cancelBtn;
    public GameObject tipsOffPanel;
    public string selectUserID;
    void Start()
    {
        tipsOffBtn.onClick.AddListener(OnLoadTipsPanel);
        cancelBtn.onClick.AddListener(OnCancelBtn);
    }

    private void OnLoadTipsPanel()
    {
        TipsOffInfos offInfo = new TipsOffInfos();
        offInfo.selectUserID = selectUserID;
        offInfo.isReportUser = false;
        UIMa.ShowUI(EUI.UICTipsOffPanel, offInfo);
        gameObject.SetActive(false);
    }

    private void OnCancelBtn()
    {
        gameObject.SetActive(false);
    }
}

public class TipsOffInfos
{
    public string selectUserID;
    public bool isReportUser;
}
