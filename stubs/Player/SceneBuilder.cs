// Stand-in for the Unity player's scenes: builds each scene's root objects in code (scenes are not written as
// files), the way the boot scene and the "Game" scene hold them on the phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DigitalRubyShared;
using TencentMap.API;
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
            SceneManager.builders["BaseMap"] = () => BuildBaseMap();
            SceneManager.builders["MapBuild"] = () => BuildMapBuild();
            SceneManager.builders["3DMapPerson"] = () => Build3DMapPerson();
            SceneManager.builders["CameraMovement"] = () => BuildCameraMovement();
            SceneManager.builders["TestVideo"] = () => BuildTestVideo();
            SceneManager.builders["TestMapDir"] = () => new GameObject("TestMapDir").AddComponent<TestMapDir>().map = SampleMap();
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
            AddMapManagers(root);
            root.SetActive(true);
            // The iPhone's native side tells the game that it runs iOS 13 or later (Apple sign-in).
            if (Application.platform == RuntimePlatform.IPhonePlayer) com.unity3d.player.UnityPlayer.UnitySendMessage("IOSSDK", "OnIOSSystem13", "true");
            return game;
        }

        /// <summary>The map scene "BaseMap" (JOBS.md S7): the Tencent map and the rig of its camera, the map's
        /// interaction objects with their inspector values (zoom levels and the detail shown at each), the gestures,
        /// the ground (layer Floor) and the map's scene references.</summary>
        public static MapInteraction BuildBaseMap()
        {
            BuildTestMapInit();
            var map = MapView();
            map.mapCamera.gameObject.AddComponent<IMapCamera>();
            var floor = new GameObject("Floor") { layer = LayerMask.NameToLayer("Floor") }.AddComponent<BoxCollider>();
            floor.size = new Vector3(4e7f, 1, 4e7f);
            floor.center = new Vector3(0, -0.5f, 0);
            var info = new GameObject("MapInfo").AddComponent<MapInfo>();
            info.recycleShopPos = new GameObject("RecycleShopPos").transform;
            info.recycleShopPos.position = new Vector3(0, -100000, 0);
            info.mapModifyLogo = new GameObject("MapModifyLogo");
            info.mapModifyLogo.SetActive(false);
            info.mapModifyLogo.AddComponent<MapModifyLogo>();
            new GameObject("MapSceneInfo").AddComponent<MapSceneInfo>();
            var fingers = new GameObject("Fingers");
            fingers.SetActive(false);
            fingers.AddComponent<FingersScript>();

            var root = new GameObject("MapInteraction");
            root.SetActive(false);
            var main = root.AddComponent<MapInteraction>();
            main.gestureGO = fingers;
            main.scaleSpeed = 12;
            main.mapTreeInter = root.AddComponent<MapRectInteraction>();
            main.mapTreeInter.mapController = map;
            main.mapTreeInter.mainCamera = map.mapCamera;
            main.mapTreeInter.pointParent = root.transform;
            main.mapTreeInter.isScreenAutoSplit = true;
            main.mapTreeInter.curMapInfo = new MapLevelInfo();
            main.mapTreeInter.infos.Add(new MapLevelInfo { levelType = EMapLevel.None, minLevel = 0, maxLevel = 12, size = 1000000 });
            main.mapTreeInter.infos.Add(new MapLevelInfo { levelType = EMapLevel.Street, minLevel = 13, maxLevel = 15, size = 100000 });
            main.mapTreeInter.infos.Add(new MapLevelInfo { levelType = EMapLevel.Point, minLevel = 16, maxLevel = 20, size = 10000 });
            (main.pcOperation = root.AddComponent<MapInteractionPC>()).main = main;
            (main.phoneOperation = root.AddComponent<MapInteractionPhone>()).main = main;
            (main.supermanOperation = root.AddComponent<MapInteractionSuperman>()).main = main;
            root.SetActive(true);
            return main;
        }

        /// <summary>The map scene's own boot for a start in it (JOBS.md X2): TestMapInit with the UI canvas prefab and,
        /// under it, the managers that the map reaches by type. Woken after a start in another scene, it removes itself.</summary>
        static void BuildTestMapInit()
        {
            var root = new GameObject("TestMapInit");
            root.SetActive(false);
            root.AddComponent<TestMapInit>().uiCanvasPrefab = Engine.BuildAsset(UICanvas);
            new GameObject("EventSystem", typeof(EventSystem));
            Add<Ma.HTTPMa>(root);
            Add<LocationSDK>(root);
            Add<Ma.ILRuntimeMa>(root);
            AddMapManagers(root);
            root.SetActive(true);
        }

        /// <summary>The shop scene "MapBuild" (JOBS.md S8): MapBuild with the ground, the camera that looks at the
        /// place where the shop's model is set, and the material the model gets.</summary>
        public static MapBuild BuildMapBuild()
        {
            var root = new GameObject("MapBuild");
            root.SetActive(false);
            var build = root.AddComponent<MapBuild>();
            build.floor = new GameObject("Floor").transform;
            build.buildSetPos = new GameObject("BuildSetPos").transform;
            var camera = new GameObject("BuildCamera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 2, -6);
            camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, -1.5f, 6));
            build.buildCamera = camera.AddComponent<Camera>();
            build.mat = new Material(Shader.Find("Custom/map_building_surface_shader"));
            root.SetActive(true);
            return build;
        }

        /// <summary>The 3D walk "3DMapPerson" (JOBS.md S9): Map3DInit with the map (its content as the SDK draws it:
        /// tile, grid, region, vector, line, text, label), the person (Invector's controller, tagged Player) with its
        /// camera behind it, and the operations UI (joysticks, jump, sprint, camera swipe area), all off until
        /// Map3DInit turns them on; Map3DLoad; its boot TestMap3DInit; and what else the scene holds: a pickup ahead of the person, the ground
        /// that follows the person, a ball and a walker on the variable joystick.</summary>
        public static Map3DInit Build3DMapPerson()
        {
            // The scene's own boot for a start in it (JOBS.md X3), with its UI canvas; woken after a start in another
            // scene, it removes itself.
            var boot = new GameObject("TestMap3DInit");
            boot.SetActive(false);
            var test = boot.AddComponent<TestMap3DInit>();
            test.uiCanvas = Engine.BuildAsset(UICanvas);
            // The scene's "PC测试加载类型" loads the screens as the editor does, as BaseMap's boot; its managers sit under it.
            test.loadType = TorroNia.PD.ELoadType.Editor;
            new GameObject("EventSystem", typeof(EventSystem));
            Add<Ma.HTTPMa>(boot);
            Add<Ma.ILRuntimeMa>(boot);
            boot.SetActive(true);
            var root = new GameObject("Map3DInit");
            root.SetActive(false);
            var init = root.AddComponent<Map3DInit>();
            var load = root.AddComponent<Map3DLoad>();
            var mat = new Material(Shader.Find("Universal Render Pipeline/Unlit"));
            init.mapCon = new GameObject("Map");
            init.mapCon.SetActive(false);
            load.map = init.mapCon.AddComponent<MapController>();
            load.parent = init.mapCon.transform;
            MapPart<Map3DTilePrefab>(load.map).map3DMat = mat;
            MapPart<Map3DGridTilePrefab>(load.map);
            MapPart<Map3DRegionPrefab>(load.map).map3DMat = mat;
            MapPart<Map3DVectorPrefab>(load.map).map3DMat = mat;
            MapPart<Map3DLinePrefab>(load.map).map3DMat = mat;
            MapPart<Map3DTextPrefab>(load.map).map3DMat = mat;
            MapPart<Map3DLabelPrefab>(load.map);

            var player = init.thirdPersonController = new GameObject("Player", typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer)) { tag = "Player" };
            player.SetActive(false);
            player.AddComponent<Invector.vCharacterController.vThirdPersonController>();
            player.AddComponent<Invector.vCharacterController.vThirdPersonInput>();
            player.AddComponent<Map3DJoystick>();
            player.AddComponent<Map3DMoveMap>();
            load.player = player.transform;
            init.personCamera = new GameObject("PersonCamera") { tag = "MainCamera" }.AddComponent<Camera>();
            init.personCamera.gameObject.SetActive(false);
            init.personCamera.transform.SetParent(player.transform, false);
            init.personCamera.transform.localPosition = new Vector3(0, 3, -6);
            init.personCamera.transform.localRotation = Quaternion.LookRotation(new Vector3(0, -2, 6));
            init.personCamera.gameObject.AddComponent<CameraControl>().target = player.transform;
            init.easyTouch = UnityEngine.Object.Instantiate(Views.Load(Views.AssetFile("Assets/SollalorAsset/Prefab/Map3D/EasyTouch.prefab")));
            init.easyTouch.SetActive(false);
            init.easyTouch.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);

            var pickup = new GameObject("Pickup", typeof(BoxCollider), typeof(MeshRenderer), typeof(AudioSource));
            pickup.transform.position = new Vector3(0, 0, 2);
            pickup.AddComponent<vPickupItem>()._audioClip = AudioClip.Create("pickup", 22050, 1, 44100, false);
            new GameObject("Ground").AddComponent<FollowPlane>().follow = player.transform;
            var stick = init.easyTouch.GetComponentInChildren<VariableJoystick>(true);
            var ball = new GameObject("Ball", typeof(BoxCollider), typeof(MeshRenderer)).AddComponent<JoystickPlayerExample>();
            ball.transform.position = new Vector3(3, 0, 6);
            (ball.variableJoystick, ball.rb, ball.speed) = (stick, ball.gameObject.AddComponent<Rigidbody>(), 5);
            var walker = new GameObject("Walker", typeof(BoxCollider), typeof(MeshRenderer)).AddComponent<MapPersonController>();
            walker.transform.position = new Vector3(-3, 0, 6);
            (walker.joystick, walker.body, walker.animator) = (stick, walker.gameObject.AddComponent<Rigidbody>(), walker.gameObject.AddComponent<Animator>());
            root.SetActive(true);
            return init;
        }

        /// <summary>A piece of the map's content, drawn with the map's own material until its script switches it.</summary>
        static T MapPart<T>(MapController map) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(map.transform, false);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            if (typeof(T) == typeof(Map3DTextPrefab)) go.AddComponent<TextMesh>();
            return go.AddComponent<T>();
        }

        /// <summary>The Tencent map view and the rig of its camera (the main camera).</summary>
        static MapController MapView()
        {
            var map = new GameObject("Map").AddComponent<MapController>();
            var camera = new GameObject("MapCamera");
            camera.tag = "MainCamera";
            camera.transform.SetParent(new GameObject("MapCameraRig").transform, false);
            map.mapCamera = camera.AddComponent<Camera>();
            return map;
        }

        /// <summary>The map of the map samples, centred where they look.</summary>
        static MapController SampleMap()
        {
            var map = MapView();
            map.SetCoordinate(new TencentMap.CoordinateSystem.Coordinate(39.984150, 116.307500));
            return map;
        }

        /// <summary>The Tencent map sample (JOBS.md X7): the map and the house model that its button sets on the map.</summary>
        static void BuildCameraMovement()
        {
            var sample = new GameObject("CameraMovement").AddComponent<CameraMovement>();
            typeof(CameraMovement).GetField("map", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sample, SampleMap());
            sample.houseGameObject = new GameObject("House", typeof(MeshRenderer), typeof(BoxCollider));
            sample.houseGameObject.SetActive(false);
        }

        /// <summary>The video sample (JOBS.md X8) on the UI canvas: the video player, which plays the file or URL of the
        /// setting PLAYER_VIDEO, and the picture it plays into.</summary>
        static void BuildTestVideo()
        {
            var screen = new GameObject("TestVideo", typeof(RectTransform));
            screen.transform.SetParent(UICanvas().transform, false);
            var sample = screen.AddComponent<TestVideo>();
            sample.video = new GameObject("video").AddComponent<UnityEngine.Video.VideoPlayer>();
            sample.video.url = Environment.GetEnvironmentVariable("PLAYER_VIDEO");
            sample.video.transform.SetParent(screen.transform, false);
            sample.raw = new GameObject("raw", typeof(RectTransform)).AddComponent<RawImage>();
            sample.raw.transform.SetParent(screen.transform, false);
        }

        /// <summary>The managers that the map reaches by type: the queue of its model downloads, the spreader of work
        /// over frames and the pool of its prefabs.</summary>
        static void AddMapManagers(GameObject root)
        {
            Add<MapDelayMa>(root);
            Add<AverageInstance>(root);
            // The map's pooled prefabs: the shop logo (on layer BuildLogo, where the map's taps look) and the area point.
            var logo = Views.Load(Views.AssetFile("Assets/SollalorAsset/Prefab/Map/MapBuildLogo.prefab"));
            logo.layer = LayerMask.NameToLayer("BuildLogo");
            Add<PoolMonoMa>(root).prepare = new List<PoolMonoMa.PoolDic>
            {
                new PoolMonoMa.PoolDic { name = Data.WuConstant.MapBuildLogo, go = logo },
                new PoolMonoMa.PoolDic { name = Data.WuConstant.UICAreaPoint, go = Views.Load(Views.AssetFile("Assets/SollalorAsset/Prefab/Map/UICAreaPoint.prefab")) },
            };
        }

        static T Add<T>(GameObject parent) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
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
