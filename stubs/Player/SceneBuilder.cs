// Stand-in for the Unity player's scenes: builds each scene's root objects in code (scenes are not written as
// files), the way the boot scene and the "Game" scene hold them on the phone.
using System;
using System.IO;
using TorroNia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class SceneBuilder
    {
        /// <summary>Points the engine at the project's Assets folder and registers the scenes of the build.</summary>
        public static void Setup(string projectRoot)
        {
            Application.dataPath = Path.Combine(projectRoot, "Assets");
            SceneManager.builders["Boot"] = () => BuildBoot();
            SceneManager.builders["Game"] = () => { };
            // Developer scenes, started by naming one in PLAYER_SCENE: the UI test bench and the samples.
            SceneManager.builders["TestInit"] = () => UICanvas().AddComponent<TestInit>();
            SceneManager.builders["TestDragUI"] = () => new GameObject("TestDragUI", typeof(RectTransform), typeof(Image), typeof(TestDragUI)).transform.SetParent(UICanvas().transform, false);
            SceneManager.builders["TestConvertScreenPos"] = () => BuildTestConvertScreenPos();
            SceneManager.builders["TestMinQuick"] = () => new GameObject("TestMinQuick").AddComponent<TestMinQuick>();
        }

        /// <summary>The boot scene: GameInit with the UI canvas and the objects the flow finds by type or by
        /// name (the phone's plug-ins address them by GameObject name).</summary>
        public static GameInit BuildBoot()
        {
            var canvas = UICanvas();
            new GameObject("Reporter", typeof(Reporter));

            var root = new GameObject("GameInit");
            root.SetActive(false);
            var game = root.AddComponent<GameInit>();
            game.type = ESocialType.Release;
            game.hotVersion = "1.0.0";
            // The boot scene's switches for the code and asset downloads: the setting PLAYER_DOWNLOAD ("ab,dll").
            var download = (Environment.GetEnvironmentVariable("PLAYER_DOWNLOAD") ?? "").Split(',');
            game.isDownloadDLL = Array.IndexOf(download, "dll") >= 0;
            game.isDownloadABB = Array.IndexOf(download, "ab") >= 0;
            game.uiCanvas = canvas;
            Add<Ma.HTTPMa>(root);
            Add<Ma.ILRuntimeMa>(root);
            Add<WeiXinSDK>(root);
            Add<LocationSDK>(root);
            Add<IOSSDK>(root);
            Add<AndroidCommonSDK>(root);
            Add<PermissionSDK>(root);
            Add<ImSDK>(root);
            Add<LogMa>(root);
            Add<DownloadMa>(root);
            Add<VersionCheckMa>(root);
            Add<MapDelayMa>(root);
            Add<AverageInstance>(root);
            root.SetActive(true);
            // The iPhone's native side tells the game that it runs iOS 13 or later (Apple sign-in).
            if (Application.platform == RuntimePlatform.IPhonePlayer) com.unity3d.player.UnityPlayer.UnitySendMessage("IOSSDK", "OnIOSSystem13", "true");
            return game;
        }

        static void Add<T>(GameObject parent) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<T>();
        }

        /// <summary>The UI canvas that a scene's screens sit on, and the event system that takes the touches.</summary>
        static GameObject UICanvas()
        {
            var canvas = new GameObject("UICanvas");
            canvas.tag = "UIRoot";
            ((RectTransform)canvas.AddComponent<RectTransform>()).sizeDelta = new Vector2(Screen.width, Screen.height);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>();
            canvas.AddComponent<GraphicRaycaster>();
            new GameObject("EventSystem", typeof(EventSystem));
            return canvas;
        }

        /// <summary>The screen position sample: the main camera, and a cube beside its view that the sample watches.</summary>
        static void BuildTestConvertScreenPos()
        {
            new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
            var cube = new GameObject("Cube");
            cube.transform.position = new Vector3(-20, 0, 10);
            new GameObject("TestConvertScreenPos").AddComponent<TestConvertScreenPos>().go = cube;
        }
    }
}
