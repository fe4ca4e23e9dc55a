/*
 * Feedback form with a live character counter. NormalRefresh caps the input at maxNumber, Update
 * writes the count each frame, and NormalClose empties the field so each opening starts blank.
 * Confirm only closes the form and shows a pop message.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 意见反馈
/// </summary>
public class UIFeedback : BaseILUI
{
	#region Constants
	#endregion

	#region PublicField
	[SerializeField] public Button mBtnBack;
	[SerializeField] public Button mBtnConfirm;
	[SerializeField] public InputField mInputField;
	[SerializeField] public Text mNum;
	public int maxNumber = 160;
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

	/// <summary>
	/// 确认
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnConfirm(Button go)
	{
		UIClose();
		TorroNia.UIPopTool.ShowPop("反馈成功");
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


		if (mBtnConfirm != null)
		{
			mBtnConfirm.onClick.AddListener(() =>
			{
				OnClickBtnConfirm(mBtnConfirm);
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
		mInputField.characterLimit = maxNumber;
	}

	public override void NormalClose()
	{
		mInputField.text = string.Empty;
	}

	public void Update()
	{
		// With the default cap, 37 characters give "37/160"; characterLimit keeps typing from
		// going past maxNumber.
		mNum.text = mInputField.text.Length +"/"+ maxNumber;
	}
	#endregion
}
