/*
 * Boots the framework for the map scene: creates a UI canvas kept across scene loads, loads player
 * data, sets editor resource loading, registers UI and audio, then starts loading the common
 * assets.
 */
using TorroNia;
using UnityEngine;

[DesignateSceneInit("BaseMap", true)]
public class TestMapInit : GameFrameWorkMa
{
	public GameObject uiCanvasPrefab;

	protected override void OnTorroNiaInit()
	{
		var uiCanvas = GameObject.Instantiate(uiCanvasPrefab);
		GameObject.DontDestroyOnLoad(uiCanvas);

		PlayerData.I.Load();
		ResourcesMa.loadType = TorroNia.PD.ELoadType.Editor;
		UIMa.Init(uiCanvas);
		UIMa.AddUIExtend(new UIHierarchyCycle());
		UIRegisterCode.InitUIInfo();
		AudioMa.Init(null);
		AudioMa.AddAudioConfig(AudioSerObj.I);
		CoroutineTool.I.StartCoroutine(Singleton<Ma.LoginMa>.I.LoadALLCommonAssets()); 
    }
}
