/*
 * Nearby shop entry that shows a MapLogo's store name and the icon for its model type. Clicking it
 * asks the scene's UIMapDetail to center on the shop's pack.
 */
using UnityEngine;
using Data;
using Ma;
using UnityEngine.UI;
using TencentMap;

public class UICNearShop : MonoBehaviour
{
	Button btnShop;
	public Text mText;
	int id;
	MapShopJson shopJson;
	MapLogo shop;
	public Image icon;
	void Start()
	{
		btnShop = this.GetComponent<Button>();
		btnShop.onClick.AddListener(OnBtnShop);
	}
	public void Refresh(MapLogo obj)
	{
		shop = obj;
		shopJson = obj.pack.shopInfo;
		mText.text = shopJson.store_name;
		id = shopJson.id;
		icon.sprite = MapLogo.GetShopIcon(shopJson.mapModelInfo.mo_type);
	}
	private void OnBtnShop()
	{
		Debug.Log(shopJson.id);
		// Searches the scene for UIMapDetail on every click; a null result would throw here.
		Object.FindObjectOfType<UIMapDetail>().CenterCity(shop.pack);
	}
}
