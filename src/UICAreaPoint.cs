/*
 * Wraps one pooled map area label. Load binds it once to a GameObject, Refresh fills it from a
 * MapAreaLogo, places it over the cell and pops it in, and Clear parks it at the recycle point.
 * Clicking recenters the map on the label and zooms in.
 */
using DG.Tweening;
using TencentMap;
using TencentMap.CoordinateSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICAreaPoint
{
	public Text mTitle;
	public MapAreaLogo logo;
	public int index;
	public Transform tran;

	public void Load(GameObject go)
	{
		tran = go.transform;
		mTitle = go.GetComponentInChildren<Text>();
		go.GetComponent<Button>().onClick.AddListener(() =>
		{
			double zoom = MapInteraction.I.map.GetZoomLevel();
			// Zooms in two levels, capped at 17; e.g. level 16 becomes 18 and is clamped to 17.
			zoom += 2;
			if (zoom >= 17)
			{
				zoom = 17;
			}

			//更改地图坐标
			try
			{
				// The label's current screen position becomes the new map center; conversion or
				// map errors are only logged.
				TencentMap.CoordinateSystem.Coordinate world = MapInteraction.I.map.ConvertScreenToCoordinate(tran.position);
				MapInteraction.I.map.SetCoordinate(world);
				UIMap.I.SetLevel((int)zoom);
			}
			catch(System.Exception e)
			{
				Debug.LogError("地图坐标转换错误 " + e.Message);
			}
		});
	}

	public void Refresh(MapAreaLogo logoData)
	{
		logo = logoData;
		mTitle.text = "区域数量\n" + logo.Cell.count.ToString() + "个";
		UpdatePos();
		UIAnimation();
	}

	public void UpdatePos()
	{
		if (logo == null) return;
		if (logo.Cell == null) return;
		Vector3 pos = logo.Cell.position;
		Vector3 screenPos = MapInteraction.I.camera.WorldToScreenPoint(pos);
		// Depth is dropped so only screen x and y place the label.
		screenPos.z = 0;
		tran.position = screenPos;
	}
	public void UIAnimation()
	{
		float scale = Random.Range(0.7f, 1.2f);
		// Starts at zero scale and grows with overshoot to a random size between 0.7 and 1.2 over
		// 0.8 seconds.
		tran.localScale = new Vector3(0, 0, 0);
		tran.DOScale(new Vector3(scale, scale, scale), 0.8f).SetEase(Ease.OutBack);
	}
	public void Log()
	{
		Debug.Log(logo.Cell.x.ToString() + " " + logo.Cell.y.ToString());
	}
	public void Clear()
	{
		logo = null;
		tran.position = UIMap.I.recyclePoint.position;
	}
}
