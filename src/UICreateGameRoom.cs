/*
 * Lists game rooms and offers entries to create or search for a room. NormalRefresh asks
 * GameModuleMa for the list and at once draws whatever roomList already holds. When the
 * RefreshRoomArgs event registered in NormalInit fires, OnRoomList redraws from that same list.
 * Both draws pass the room count to RefreshChild with a callback that fills one UICGameRoomRow per
 * index and deactivates any extra child.
 */
using Ma;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 房间界面
/// </summary>
public class UICreateGameRoom : BaseILUI
{
	#region Constants
	#endregion

	#region PublicField
	[SerializeField] public Button mBtnBack;
	[SerializeField] public Button mBtnCreate;
	[SerializeField] public Button mBtnSearch;
	[SerializeField] public Image mScrollView;
	[SerializeField] public GameObject mContent;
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
	/// 创建房间
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnCreate(Button go)
	{
		TorroNia.UIMa.ShowUI(EUI.UICreateGameRoomOption);
	}

	/// <summary>
	/// 查找房间
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnSearch(Button go)
	{
		TorroNia.UIMa.ShowUI(EUI.UISearchRoom);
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


		if (mBtnCreate != null)
		{
			mBtnCreate.onClick.AddListener(() =>
			{
				OnClickBtnCreate(mBtnCreate);
			});
		}


		if (mBtnSearch != null)
		{
			mBtnSearch.onClick.AddListener(() =>
			{
				OnClickBtnSearch(mBtnSearch);
			});
		}
	}
	#endregion

	#region Event Code

	public override void NormalInit()
	{
		InitUI();

		TorroNia.EventMa.Register<RefreshRoomArgs>(RefreshRoomArgs.EventId, OnRoomList);
	}

	public override void NormalRefresh()
	{
		TorroNia.Singleton<GameModuleMa>.I.GetRoomList();

		List<Ma.RoomJson> rooms = TorroNia.Singleton<GameModuleMa>.I.roomList.rooms;

		TorroNia.UGUITool.RefreshChild(rooms.Count, mContent.transform, (go, index) =>
		{
			// Children past the room count, e.g. index 5 when there are 5 rooms, are deactivated
			// instead of filled.
			if (index >= rooms.Count)
			{
				go.gameObject.SetActive(false);
				return;
			}
			go.GetComponent<UICGameRoomRow>().OnRefresh(rooms[index]);
		}, null);
	}

	/// <summary>
	/// Ignores the event payload and reads the module's roomList directly.
	/// </summary>
	void OnRoomList(RefreshRoomArgs rooms)
	{
		GameModuleMa module = TorroNia.Singleton<GameModuleMa>.I;

		List<Ma.RoomJson> list = module.roomList.rooms;

		TorroNia.UGUITool.RefreshChild(list.Count, mContent.transform, (go, index) =>
		{
			if (index >= list.Count)
			{
				go.gameObject.SetActive(false);
				return;
			}
			go.GetComponent<UICGameRoomRow>().OnRefresh(list[index]);
		}, null);

	}

	#endregion
}
