/*
 * Fills a list panel with at most eight nearby-person items, reusing item objects hidden by the
 * previous call, and closes the wait circle when done.
 */
using BestHTTP.JSON.LitJson;
using Data;
using Ma;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TorroNia;


public class NearbyMa : BaseLogicMa<NearbyMa>
{
	private NearbyMa()
	{

	}

	public GameObject personItem;

	public Transform content;

	List<NearbyJson> nearbyData = new List<NearbyJson>();

	Stack<GameObject> childrenList = new Stack<GameObject>();

	public void GetData(List<NearbyJson> data)
	{
		if (data == null)
		{
			return;
		}
		this.nearbyData.Clear();
		nearbyData = data;
		//先回收之前的节点
		for (int i = 0; i < content.childCount; i++)
		{
			// Only active children are pooled, so items that are already hidden and stacked are
			// not pushed twice.
			var child = content.GetChild(i).gameObject;
			if (child.activeSelf)
			{
				childrenList.Push(child);
				child.SetActive(false);
			}
		}
		// E.g. with 12 entries, the first 8 are shown and the rest are dropped.
		int sCount = data.Count;
		if(sCount > 8)
            sCount = 8;
        for (int i = 0;i < sCount;i++)
		{
			var child = GetChild();
			child.SetActive(true);
			var pItem = child.GetComponent<UICPersonItem>();
			pItem.RefreshItem(data[i]);
		}
		UIMa.DisplayUI(EUI.UIWaitCircle, false);
	}

	/// <summary>
	/// 获得item的子节点
	/// </summary>
	/// <returns></returns>
	private GameObject GetChild()
	{
		if (childrenList.Count > 0)
		{
			return childrenList.Pop();
		}
		return GameObject.Instantiate(personItem, content);
	}
}
