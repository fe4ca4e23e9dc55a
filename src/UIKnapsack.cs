/*
 * Backpack page that lists the player's items from CuponsMa. NormalRefresh hides every existing
 * row and requests the items. When the KnapsackArgs event registered in NormalInit fires,
 * OnRefreshKnapsack shows the empty image or fills one row per item. It reuses hidden rows before
 * creating new ones from knapsackItem.
 */
using Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背包界面
/// </summary>
public class UIKnapsack : BaseILUI
{
	#region Constants
	#endregion

	#region PublicField
	[SerializeField] public Button mBtnBack;
	public GameObject knapsackItem;
	public Transform tfContent;
	public GameObject imgEmpty;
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
	}
	#endregion

	#region Event Code

	public override void NormalInit()
	{
		InitUI();
		TorroNia.EventMa.Register(CuponsMa.KnapsackArgs.EventId, OnRefreshKnapsack);
	}

	public override void NormalRefresh()
	{
		// Rows are hidden rather than destroyed, so GetChild can reuse them for the next reply.
		int childCount = tfContent.childCount;

		for (int i = 0; i < childCount; i++)
		{
			tfContent.GetChild(i).gameObject.SetActive(false);
		}

		TorroNia.Singleton<CuponsMa>.I.GetKnapsack(TorroNia.Singleton<PlayerMa>.I.user.szr, "1");
	}

	void OnRefreshKnapsack()
	{
		List<KnapsackItemJson> list = TorroNia.Singleton<CuponsMa>.I.kanpsackData;
		imgEmpty.SetActive(list.Count == 0);
		for (int i = 0; i < list.Count; i++)
		{
			GameObject go = GetChild();
			go.GetComponent<UICKnapscakItem>().RefreshItem(list[i]);
		}
	}

	/// <summary>
	/// Returns the first inactive child after activating it, or a new instance under tfContent when
	/// all are in use; e.g. with 3 hidden rows and 5 items, 3 rows are reused and 2 created.
	/// </summary>
	GameObject GetChild()
	{
		int childCount = tfContent.childCount;
		if (childCount != 0)
		{
			for (int i = 0; i < childCount; i++)
			{
				var go = tfContent.GetChild(i).gameObject;
				if (go.activeSelf == false)
				{
					go.SetActive(true);
					return go;	
				}
			}
		}
		return GameObject.Instantiate(knapsackItem, tfContent);
	}


	public override void NormalClose()
	{
		
	}

	#endregion
}
