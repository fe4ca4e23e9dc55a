/*
 * Test-update dialog. The typed version is sent to index/testversion, and if the answer carries a
 * download link, an update record is stored in APKMa and the version-check screen opens.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TorroNia;
using TorroNia.AutoQuote;
using Data;
using BestHTTP.JSON;
using BestHTTP.JSON.LitJson;
using Ma;

[AAutoQuote]
public class UICTestUpdate : MonoBehaviour
{
    [SerializeField] public Button mBtnCancel;
    [SerializeField] public InputField mInputVersion;
    [SerializeField] public Button mBtnUpdate;
    private void InitCustom()
    {

    }

    private void OnClickBtnCancel(Button go)
    {
        // Cancel only hides this object, so the typed version stays in the field.
        gameObject.SetActive(false);
    }

    private void OnClickBtnUpdate(Button go)
    {
        // Trimmed so that input of only spaces counts as empty and is rejected with a prompt.
        var version = mInputVersion.text.Trim();
        if (string.IsNullOrEmpty(version))
        {
            UIPopTool.ShowPop("请输入版本号");
            return;
        }
        Dictionary<string, string> dataDic = new Dictionary<string, string>();
        dataDic.Add("client_version", version);
        HTTPMa.I.SendHTTP("index/testversion", dataDic, OnJson);
    }
    public void InitUI()
    {
        if (mBtnCancel != null)
        {
            mBtnCancel.onClick.AddListener(() => { OnClickBtnCancel(mBtnCancel); });
        }

        if (mBtnUpdate != null)
        {
            mBtnUpdate.onClick.AddListener(() => { OnClickBtnUpdate(mBtnUpdate); });
        }

        InitCustom();
	}

    private void Start()
    {
        InitUI();
    }

    private void Update()
    {
    }

    private void OnJson(JsonData data)
    {
        // An empty down_link means no update, and nothing happens.
        var url = (data["down_link"]).ToString();
        if (!string.IsNullOrEmpty(url))
        {
            NextUpdateJson updateJson = new NextUpdateJson();
            updateJson.is_update = true;
            updateJson.down_link = url;
            // latest_version is re-read from the field when the response arrives, so it reflects
            // whatever is typed at that moment.
            updateJson.latest_version = mInputVersion.text.Trim();
            APKMa.I.nextUpdate = updateJson;
            UIMa.ShowUI<UICheckVersion>(EUI.UICheckVersion);
        }
    }
}
