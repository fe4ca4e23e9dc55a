/*
 * A list row for one of the user's stores. Clicking it copies the MyStore into a MapShopJson and
 * asks MapFileMa to download the model. When the download-complete event arrives, it hides the
 * UIMapMyStore panel, centres the build and loads the MapBuild scene. Start registers for the
 * event and OnDestroy unregisters. Every row receives the event, and isCenterStore makes only the
 * clicked row react, and only once.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using TorroNia;
using TorroNia.AutoQuote;

[AAutoQuote]
public class UICMyStoreRow : MonoBehaviour
{
	[SerializeField]
	public Text mTitle;
    public MyStore myStore;
    public Button btnRow;
    private bool isCenterStore;//避免触发多次
    public void InitUI(){
	}
    // Use this for initialization
    void Start()
    {
        btnRow = this.GetComponent<Button>();
        btnRow.onClick.AddListener(OnClickRow);
        EventMa.Register<MapFileMa.ModelHTTPPack>(DownCompleteModelArgs.EventId, OnDownModel);
    }

    public void OnDestroy()
    {
        EventMa.Unregister<MapFileMa.ModelHTTPPack>(DownCompleteModelArgs.EventId, OnDownModel);
    }

    private void OnClickRow()
    {
        // Until Refresh has assigned a store, a click only shows a popup.
        if (myStore == null)
        {
            UIPopTool.ShowPop("没有商铺数据");
            return;
        }
        MapShopJson shopData = new MapShopJson();
        shopData.id = myStore.id;
        shopData.county_id = myStore.county_id;
        shopData.store_name = myStore.store_name;
        shopData.shopowner = myStore.shopowner;
        shopData.plate = myStore.plate;
        shopData.mobile = myStore.mobile;
        shopData.address = myStore.address;
        shopData.mch = myStore.mch;
        shopData.lnglatAry = null;
        // lnglat is built as "longitude,latitude"; for example 120.1 and 30.2 give "120.1,30.2".
        shopData.lnglat = myStore.longitude + "," + myStore.latitude;
        shopData.mapModelInfo = new MapModelInfo();
        shopData.mapModelInfo.ab_file = myStore.android_ab_file;
        shopData.mapModelInfo.android_ab_file = myStore.android_ab_file;
        shopData.mapModelInfo.ios_ab_file = myStore.ios_ab_file;
        shopData.mapModelInfo.mo_type = myStore.mo_type;
        shopData.mapModelInfo.SetABFile();

        // The flag is set before DownloadModel, so a completion event raised during that call is
        // still handled.
        isCenterStore = true;
        Singleton<MapFileMa>.I.DownloadModel(shopData);
    }

    private void OnDownModel(MapFileMa.ModelHTTPPack pack)
    {
        if (isCenterStore)
        {
            // The flag is cleared before anything else, so a second event does not hide the panel
            // or load the scene again.
            isCenterStore = false;
            UIMa.DisplayUI(EUI.UIMapMyStore, false);
            CenterBuild(pack);
        }
    }

    public void CenterBuild(MapFileMa.ModelHTTPPack pack)
    {
        MapInteraction.I.CenterBuildReleaseOp(pack);
        SceneMa.I.LoadScene("MapBuild");
        UIMa.ShowUI(EUI.UIWaitCircle);
    }

    public void Refresh(MyStore store)
    {
        myStore = store;
        // Clears the flag so a reused row does not react to a download requested for its previous
        // store.
        isCenterStore = false;
        mTitle.text = store.store_name + "(" + StringTool.SubstringMaxLen(store.address, 10, "...") + ")";
        Debug.Log(store.android_ab_file);
    }
}
