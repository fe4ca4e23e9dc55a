/*
 * Startup screen that prepares resources and then hands over to the privacy or login screen.
 * OnUIRefresh makes sure the framework singleton exists and starts Run. Run loads the download
 * config and picks the asset bundle folder, either the downloaded path or the streaming folder. It
 * loads each listed bundle unless the load type is Resource, then either waits for ILRuntimeMa's
 * version check or goes straight on. ForwardComplete shows login when the privacy policy has been
 * accepted and the privacy screen otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 启动界面
/// </summary>
public class UILaunch : BaseILUI
{
	#region PublicField
	[SerializeField] public Text mHit;
	#endregion

	#region Init
	public void InitUI()
	{
	}
	#endregion

	// Start is called before the first frame update
	void Start()
	{
		InitUI();
	}

	#region Event Code
	public override void OnUIRefresh(object arg)
	{
		// The value is discarded; the read only makes the framework instance exist before Run uses
		// it.
		_ = TorroNia.SingletonMono<TorroNia.GameFrameWorkMa>.I;

		mHit.text = "正在下载资源";

		StartCoroutine(Run());
	}

	IEnumerator Run()
	{
		yield return new WaitForFixedUpdate();

		// The framework instance is expected to be a GameInit; the as cast gives null otherwise.
		GameInit gameInit = TorroNia.SingletonMono<TorroNia.GameFrameWorkMa>.I as GameInit;
		//初始化下载检查工具
		DownloadMa.InitPath();

		//加载配置文件
		yield return DownloadMa.LoadConfig();

		if (gameInit.isDownloadABB)
		{
			mHit.text = "正在检查资源更新";

			yield return DownloadMa.Launch();

			TorroNia.ResourcesMa.ABIndirectPath = DownloadMa.selectPath;
		}
		else
		{
			TorroNia.ResourcesMa.ABIndirectPath = DownloadMa.streamingDir;
		}

		if (GameInit.Game.loadType != TorroNia.PD.ELoadType.Resource)
		{
			mHit.text = "正在加载资源";

			for (int i = 0; i < DownloadMa.abNames.Count; i++)
			{
				string s = DownloadMa.abNames[i];
				Debug.Log("加载AB包: " + s);
				TorroNia.ResourcesMa.LoadAB(s);
			}
		}

		yield return new WaitForFixedUpdate();

		if (gameInit.isDownloadDLL)
		{
			// The handler is added before CheckVersion starts, so a check that finishes at once
			// still reaches OnComplete.
			TorroNia.SingletonMono<Ma.ILRuntimeMa>.I.onComplete += OnComplete;
			TorroNia.SingletonMono<Ma.ILRuntimeMa>.I.CheckVersion();
		}
		else
		{
			ForwardComplete();
		}
	}

	/// <summary>
	/// 初始化完成
	/// </summary>
	void OnComplete()
	{
		mHit.text = "加载完成";
		ForwardComplete();
	}

	void ForwardComplete()
	{
		// PrivacyPolicy above 0 marks acceptance; otherwise this screen is not closed and the
		// privacy screen opens over it.
		if(PlayerData.I.PrivacyPolicy > 0)
		{
			ShowLogin();
			UIClose();
		}
		else
		{
			TorroNia.UIMa.ShowUI(EUI.UIPrivacyPolicy);
		}
	}

	/// <summary>
	/// 显示登陆页面
	/// </summary>
	public void ShowLogin()
	{
		TorroNia.UIMa.ShowUI(EUI.UILogin);
		TorroNia.UIMa.ShowUI(EUI.UIPop);
		UIClose();
	}

	#endregion

}
