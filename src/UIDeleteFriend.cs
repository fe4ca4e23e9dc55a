/*
 * Friend settings page for one contact, offering note editing, a blacklist toggle, reporting and
 * deletion. NormalRefresh takes the name and id from a DeleteDa argument, and toID then keys every
 * request and every screen opened from here. isBlack is a local flag flipped by the blacklist
 * button. Adding goes through FriendMa behind a wait spinner, while removing posts directly to the
 * server. The flag picks both the checkbox sprite and where Back leads. Delete and blacklist
 * replies show a pop message, drop the chat conversation and, on success, remove the friend
 * locally.
 */
using Ma;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 删除好友/加入黑名单
/// </summary>
public class UIDeleteFriend : BaseILUI
{
	#region Constants
	#endregion

	#region PublicField
	[SerializeField] public Button mBtnBack;
	[SerializeField] public Button mBtnUpdNote;
	[SerializeField] public Text mTextNoteName;
	[SerializeField] public Button mBtnAddBlackList;
	[SerializeField] public Image mImgSelect;
	[SerializeField] public Button mBtnTipsOff;
	[SerializeField] public Button mBtnDeleteFriend;
	#endregion
	#region PrivateField
	/// <summary>
	/// Id of the contact shown; it is set on each refresh and used by every action.
	/// </summary>
	string toID;
	/// <summary>
	/// Index 0 is the unchecked and index 1 the checked blacklist sprite.
	/// </summary>
	public Sprite[] sprtes;
	bool isBlack = false;
	/// <summary>
	/// Reused form body for the remove-from-blacklist request; it is cleared before each fill
	/// because Dictionary.Add throws on a key that is already present.
	/// </summary>
	Dictionary<string, string> dic = new Dictionary<string, string>();
	#endregion

	#region BtnEvent

	/// <summary>
	/// 返回
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnBack(Button go)
	{
		// Hides this page before opening the next one; a blacklisted contact leads back to the
		// message list instead of the card.
		TorroNia.UIMa.DisplayUI(EUI.UIDeleteFriend, false);
		if (isBlack)
		{
			TorroNia.UIMa.ShowUI(EUI.UIMainMessage);
		}
		else
		{
			// The card is reopened by id alone, with both button types set to 3.
			PersonCardArgs arg = new PersonCardArgs();
			arg.user = null;
			arg.toID = toID;
			arg.addBtnType = 3;
			arg.setBtnType = 3;
			TorroNia.UIMa.ShowUI(EUI.UIPersonCard, arg);
		}
		isBlack = false;
	}

	/// <summary>
	/// 设置备注
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnUpdNote(Button go)
	{
		TorroNia.UIMa.ShowUI(EUI.UIUpdateNote, toID);
	}

	/// <summary>
	/// 加入黑名单
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnAddBlackList(Button go)
	{
		// isBlack flips before any reply arrives, so the checkbox shows the new state whatever the
		// request's outcome.
		if (isBlack)
		{
			isBlack = false;
			mImgSelect.sprite = sprtes[0];
			dic.Clear();
			dic.Add("user_id", TorroNia.Singleton<PlayerMa>.I.userId);
			dic.Add("friend_id", toID);
            TorroNia.SingletonMono<Ma.HTTPMa>.I.SendHTTP("/api/moveBlockFriend", dic, OnRemoveBlackList, BestHTTP.HTTPMethods.Post, false);
		}
		else
		{
			isBlack = true;
			mImgSelect.sprite = sprtes[1];
			TorroNia.Singleton<FriendMa>.I.PostBlockUserFriend(toID, OnAddBlackList);
			// The spinner shown here is hidden again in OnAddBlackList.
			TorroNia.UIMa.ShowUI<UIWaitCircle>(EUI.UIWaitCircle);
		}
	}

	/// <summary>
	/// 举报
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnTipsOff(Button go)
	{
		TipsOffInfos arg = new TipsOffInfos();
		arg.selectUserID = toID;
		arg.isReportUser = true;
		TorroNia.UIMa.ShowUI(EUI.UICTipsOffPanel, arg);
	}

	/// <summary>
	/// 删除好友
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnDeleteFriend(Button go)
	{
		TorroNia.Singleton<FriendMa>.I.PostDeleteFriend(toID, OnDeleteFriend);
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


		if (mBtnUpdNote != null)
		{
			mBtnUpdNote.onClick.AddListener(() =>
			{
				OnClickBtnUpdNote(mBtnUpdNote);
			});
		}


		if (mBtnAddBlackList != null)
		{
			mBtnAddBlackList.onClick.AddListener(() =>
			{
				OnClickBtnAddBlackList(mBtnAddBlackList);
			});
		}


		if (mBtnTipsOff != null)
		{
			mBtnTipsOff.onClick.AddListener(() =>
			{
				OnClickBtnTipsOff(mBtnTipsOff);
			});
		}


		if (mBtnDeleteFriend != null)
		{
			mBtnDeleteFriend.onClick.AddListener(() =>
			{
				OnClickBtnDeleteFriend(mBtnDeleteFriend);
			});
		}
	}
	#endregion

	#region Event Code


    public override void NormalInit()
	{
		InitUI();
	}
	
	public override void NormalRefresh()
	{
		// Precondition: arg must be a DeleteDa; any other type makes the cast throw.
		DeleteDa data = (DeleteDa)arg;
		mTextNoteName.text = data.name;
		toID = data.toID;

		// Keeps the checkbox in step with isBlack, which is false after every close.
		if (isBlack == false)
		{
			mImgSelect.sprite = sprtes[0]; 
		}
		else
		{
			mImgSelect.sprite = sprtes[1];
		}
	}

	public override void NormalClose()
	{
		isBlack = false;
	}

	void OnDeleteFriend(BestHTTP.JSON.LitJson.JsonData json)
	{
		// Status "1" means success; the pop text is compared below to decide whether to remove the
		// friend locally.
		string s = json["status"].ToString() == "1" ? "删除好友成功" : "删除好友失败";
		TorroNia.UIPopTool.ShowPop(s);
		TorroNia.UIMa.ShowUI(EUI.UIMainMessage);
		TorroNia.Singleton<TIMMa>.I.DeleteConversation(toID);
        if (s == "删除好友成功")
        {
            TorroNia.Singleton<FriendMa>.I.DeleteFriend(toID);
        }
    }

	void OnAddBlackList(BestHTTP.JSON.LitJson.JsonData json)
	{
        string s = json["status"].ToString() == "1" ? "加入黑名单成功" : "加入黑名单失败";
        TorroNia.UIPopTool.ShowPop(s);
        // The conversation is removed whatever the status.
        TorroNia.Singleton<TIMMa>.I.DeleteConversation(toID);
		if (s == "加入黑名单成功")
		{
			TorroNia.Singleton<FriendMa>.I.DeleteFriend(toID);
		}
		TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);
	}

	void OnRemoveBlackList(BestHTTP.JSON.LitJson.JsonData json)
	{
		// No local state changes here, since isBlack was already cleared on click.
		TorroNia.UIPopTool.ShowPop(json["status"].ToString() == "1" ? "移出黑名单成功" : "移出黑名单失败");
    }

	#endregion
}
