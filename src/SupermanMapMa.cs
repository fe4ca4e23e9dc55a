/*
 * Holds the shop pack and logo being placed on the map, sends the map's current center as the
 * shop's new location, and on the server's reply moves the logo there and clears the placement UI.
 * PlaceBuild starts the request and GiveUpPlace cancels it; both paths end by destroying every
 * MapModifyLogo in the scene.
 */
using BestHTTP.JSON.LitJson;
using Data;
using Ma;
using TencentMap.API;
using TorroNia;
using UnityEngine;

/// <summary>
/// 平台创作者数据维护器
/// </summary>
public class SupermanMapMa : BaseLogicMa<SupermanMapMa>
{
	private SupermanMapMa() { }


	public MapFileMa.ModelHTTPPack pack;
	public MapLogo logo;
	public GameObject redLogo;


	TencentMap.CoordinateSystem.Coordinate coord;

	public void ModifyPos(MapFileMa.ModelHTTPPack pack, MapLogo logo = null)
    {
        MapController mapController = GameObject.FindObjectOfType<MapController>();
        // coord is kept in a field because OnShopLocationModify reads it to place the logo, so it
        // must not change before the reply arrives.
        coord = mapController.GetCoordinate();
        int shopID = pack.shopInfo.id;
        // Sent as "longitude,latitude".
        string pos = coord.lontitude.ToString() + "," + coord.latitude.ToString();
        Singleton<MapMa>.I.PostModifyLocation(shopID, pos , OnShopLocationModify);
    }




    //点击Upload以后，发送编辑店铺位置请求。更改地图数据; 修改完成以后经纬度生成新数据。

    public void PlaceBuild()
    {
        if (pack != null)
        {
            ModifyPos(pack, logo);
        }
        else
        {
            UIPopTool.ShowPop("没有可放置的内容");
        }
    }

    public void GiveUpPlace()
    {
		pack = null;
		// Requires logo to be non-null.
		logo.isLongPress = false;
        logo.counter = 0f;
        var uiMap = UIMa.GetUI<UIMap>(EUI.UIMap);
        uiMap.DisplayBtnMapIconSet(false);
        MapModifyLogo[] modifyLogos = GameObject.FindObjectsOfType<MapModifyLogo>();
        for (int i = 0; i < modifyLogos.Length; i++)
        {
            GameObject.Destroy(modifyLogos[i].gameObject);
        }
    }


    private void OnShopLocationModify(JsonData jsonData)
	{
        MapController mapController = GameObject.FindObjectOfType<MapController>();
        var worldPos = mapController.ConvertCoordinateToWorld(coord);
        this.logo.transform.position = worldPos;
        logo.isLongPress = false;
        logo.counter = 0f;
        UIPopTool.ShowPop("店铺坐标修改成功");
        EventMa.Notify(ModifyLogoPosArgs.EventId, jsonData);
		// Clearing pack makes a later PlaceBuild show its pop-up until a new pack is set.
		pack = null;
		logo = null;
        var uiMap = GameObject.FindObjectOfType<UIMap>();
        uiMap.DisplayBtnMapIconSet(false);
        MapModifyLogo[] modifyLogos = GameObject.FindObjectsOfType<MapModifyLogo>();
        for (int i = 0; i < modifyLogos.Length; i++)
        {
            GameObject.Destroy(modifyLogos[i].gameObject);
        }
    }
}
