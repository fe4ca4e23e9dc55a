/*
 * Shows the update prompt built from the version data held by APKMa and drives the package
 * download. NormalRefresh fills the hint panel from GameInit and nextUpdate, hides the download
 * panel, and starts the download itself when the update is not required and the UI was opened with
 * no argument. OnClickBtnOK shows the download panel and sets isDown. Update polls isDown each
 * frame and, while it is set, mirrors the APKMa request's progress. Cancelling the download stops
 * it through APKMa and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICheckVersion : BaseILUI
{
	#region Constants
	#endregion

	#region PublicField
	[SerializeField] public Image mHintContent;
	[SerializeField] public Text mTitle;
	[SerializeField] public Text mVersions;
	[SerializeField] public Text mPackage;
	[SerializeField] public Text mTime;
	[SerializeField] public Text mExplain;
	[SerializeField] public Button mBtnCancel;
	[SerializeField] public Button mBtnOK;
	[SerializeField] public Image mDownContent;
	[SerializeField] public Image mDownloadProgress;
	[SerializeField] public Text mDownTitle;
	[SerializeField] public Button mBtnCancelDownload;
	#endregion
	#region PrivateField
	/// <summary>
	/// Set only by OnClickBtnOK and cleared on every refresh; while true, Update reads the download
	/// request each frame.
	/// </summary>
	bool isDown = false;
	#endregion

	#region BtnEvent

	/// <summary>
	/// 取消
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnCancel(Button go)
	{
		UIClose();
	}

	/// <summary>
	/// 确认
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnOK(Button go)
	{
		mDownContent.gameObject.SetActive(true);
		isDown = true;
		TorroNia.Singleton<APKMa>.I.DownloadAPK();

	}

	/// <summary>
	/// 取消下载
	/// </summary>
	/// <param name="go"></param>
	void OnClickBtnCancelDownload(Button go)
	{
		// Deactivating the object also stops Unity from calling Update, so progress polling ends
		// together with the stop request.
		gameObject.SetActive(false);
		TorroNia.Singleton<APKMa>.I.StopAPK();
		UIClose();
	}

	#endregion

	#region PublicMethod
	public void InitUI()
	{
		if (mBtnCancel != null)
		{
			mBtnCancel.onClick.AddListener(() =>
			{
				OnClickBtnCancel(mBtnCancel);
			});
		}


		if (mBtnOK != null)
		{
			mBtnOK.onClick.AddListener(() =>
			{
				OnClickBtnOK(mBtnOK);
			});
		}


		if (mBtnCancelDownload != null)
		{
			mBtnCancelDownload.onClick.AddListener(() =>
			{
				OnClickBtnCancelDownload(mBtnCancelDownload);
			});
		}
		
	}
	#endregion

	#region Event Code

	public override void NormalInit()
	{
		InitUI();
		isBackAutoRefresh = false;
	}

	public override void NormalRefresh()
	{
		isDown = false;
		
		GameInit gameInit = GameInit.Game;
		
		mTitle.text = "当前版本: " + gameInit.hotVersion;

		mHintContent.gameObject.SetActive(true);

		Data.NextUpdateJson json = TorroNia.Singleton<APKMa>.I.nextUpdate;

		mVersions.text = "版本: " + json.latest_version;
		// The size text is fixed and is not read from the update data.
		mPackage.text = "包体大小: 50MB";
		mTime.text = "更新时间: " + json.time;
		mExplain.text = "更新说明: \n" + json.update_note;

		mDownContent.gameObject.SetActive(false);

		// An optional update opened without an argument skips the prompt and downloads at once; a
		// non-null arg keeps the prompt up for the user to choose.
		if (json.is_required == false && arg == null) {
			OnClickBtnOK(null);
		}

	}

	public override void NormalClose()
	{
		
	}

	public void Update()
	{
		if (isDown)
		{
			// The request may still be null right after DownloadAPK, so the bar keeps its last
			// value until one exists.
			if(TorroNia.Singleton<APKMa>.I.request!=null)
			{ 
				float progress = TorroNia.Singleton<APKMa>.I.request.downloadProgress;
				// downloadProgress runs from 0 to 1 and the int cast truncates, e.g. 0.457 gives
				// "45%" while the bar fill takes the raw 0.457.
				mDownTitle.text = "下载进度: " + (int)(progress * 100) + "%";
				mDownloadProgress.fillAmount = progress;
			}
		}
	}



	#endregion
}
