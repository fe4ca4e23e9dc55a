using System;
using System.IO;
using System.Linq;
using Common;
using Ma;
using Player;
using TorroNia;
using TorroNia.QuadTree;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestWorld;

namespace Game.Tests
{
    /// <summary>Developer and test entries, samples, device calls, unused helpers (JOBS.md X1–X4, X6–X11,
    /// X17–X21, D1, D5).</summary>
    [Collection("engine")]
    public class DeveloperTests : ServerTest
    {
        /// <summary>
        /// Each call swaps in a fresh StringWriter as Debug.output and returns it, so a test sees
        /// only what was logged after that call. The cast holds because the assignment's value is
        /// the new writer.
        /// </summary>
        static StringWriter Log() => (StringWriter)(Debug.output = new StringWriter());

        [Fact]
        public void X1_X21_TheTestBenchShowsTheDemoScreenAndTheRuntimeScreenShowsInTheGame()
        {
            // The capture starts before the scene loads, so the OnInit line written during loading
            // is caught.
            var log = Log();
            SceneManager.LoadScene("TestInit");
            Engine.Run(2);
            Assert.Equal(new[] { "UITestDemo(Clone)" }, ConsoleView.Screens().Select(s => s.name));
            Assert.NotNull(UIMa.GetUI<UITestDemo1>());
            Assert.Contains("OnInit", log.ToString());

            // The second half needs a fresh world with no demo screen left over, so the test
            // resets before the login flow.
            TestWorld.Reset();
            Start();
            UIMa.ShowUI<UITestRuntime>();
            Engine.Run(1);
            Click("UITestRuntime/mBtn1");
            Assert.True(Shows("UITestRuntime"));
        }

        [Fact]
        public void X2_TheMapSceneStartedFirstBootsItselfWithTheTestLoginAndLeavesAnotherStartAlone()
        {
            SceneManager.LoadScene("BaseMap");
            // The failure message is the console dump, so a timeout shows which screens were up.
            Assert.True(Engine.RunUntil(() => Shows("UIMap") && Text("UIMap/mAddress") == "北京市朝阳区(城市门牌3个)", 10), ConsoleView.Show());
            // The recorded requests are read only while holding the lock on server.State, as in
            // every test here.
            lock (server.State) Assert.Contains(server.Requests, r => r.Path == "/index/Testlogin" && r.Get("openid") == "123");

            TestWorld.Reset();
            var log = Log();
            // A start in another scene where a manager wakes (as TestMap3DInit in 3DMapPerson), then the map.
            SceneManager.LoadScene("TestMinQuick");
            // The manager is made by hand in the first scene, as a manager that wakes outside
            // BaseMap would be.
            new GameObject("HTTPMa").AddComponent<HTTPMa>();
            SceneManager.LoadScene("BaseMap");
            Engine.Run(2);
            // With another scene started first, no TestMapInit is left in BaseMap. The warning
            // below names TestMinQuick as that first scene.
            Assert.Null(UnityEngine.Object.FindObjectOfType<TestMapInit>());
            Assert.Contains("我只能在BaseMap初始化,程序初始化第一个场景: TestMinQuick", log.ToString());
            Assert.DoesNotContain("MissingReferenceException", log.ToString());
        }

        [Fact]
        public void X3_TheWalkStartedFirstShowsItsScreenAndTheJoystickMovesThePerson()
        {
            SceneManager.LoadScene("3DMapPerson");
            Assert.True(Engine.RunUntil(() => Shows("UIMap3D") && GameObject.FindGameObjectWithTag("Player") != null, 10), ConsoleView.Show());
            var person = GameObject.FindGameObjectWithTag("Player").transform;
            var before = person.position;
            ConsoleView.Execute("drag 200 300 200 450 1");
            Assert.NotEqual(before, person.position);
        }

        [Fact]
        public void X4_AnActiveHTTPConfigEntryIsAnsweredByItsHookAndAnInactiveOneByTheServer()
        {
            // A resource file that exists only for this test. The finally block deletes it so
            // other tests read no hook table.
            var file = Path.Combine(Application.dataPath, "Resources", "HTTPConfig.asset");
            bool Sent() { lock (server.State) return server.Requests.Any(r => r.Path.Contains("api/getUserAlbum")); }
            try
            {
                Start();
                WeChat("wx-a", "Ann");
                // The first line names the type and the JSON maps the album URL to a hook method.
                // isActive set to true makes the hook answer instead of the server.
                File.WriteAllText(file, "Ma.HTTPMethodSer\n{\"hps\":[{\"url\":\"api/getUserAlbum\",\"method\":\"HTTPRedirect.HTTPHook.Login22\",\"isActive\":true}]}");
                var log = Log();
                Singleton<PlayerMa>.I.GetUserAlbum();
                // This is checked before any engine run, so the active hook answers within the
                // call itself.
                Assert.Contains("OnGetUserAlbum: {\"xxx\":\"nick\"}", log.ToString());
                Engine.Run(5);
                Assert.False(Sent());

                // The loaded table is changed in memory. The inactive entry now lets the same call
                // reach the server without rereading the file.
                HTTPMethodSer.I.hps[0].isActive = false;
                Singleton<PlayerMa>.I.GetUserAlbum();
                Assert.True(Engine.RunUntil(Sent, 5));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void X6_TheReflectionTestObjectAnswersTheConsoleAndMessages()
        {
            SceneManager.LoadScene("TestMinQuick");
            Engine.Run(1);
            var log = Log();
            var go = GameObject.Find("TestMinQuick");
            MinCSRef.RunCode(go, "Quick(7)");
            MinCSRef.RunCode(go, "Quick(1,2)");
            MinCSRef.RunCode(go, "Quick(\"s\",3)");
            ConsoleView.Execute("native TestMinQuick DDDD 你好");
            ConsoleView.Execute("native TestMinQuick A1");
            Engine.Run(1);
            // Each line names the parameter list of the overload that ran, so RunCode chose by
            // argument count and type. Lines starting with the method prefix are dropped before
            // comparing.
            Assert.Equal(new[] { "int a", "int a,int b", "string str,int a", "DDDD 你好", "A1" }, Lines(log).Where(l => !l.StartsWith("方法")));

            log = Log();
            ConsoleView.Execute("native TestMinQuick Quick 5");
            Engine.Run(1);
            // The console passes "5" as text, which fits no int parameter, so an ArgumentException
            // is logged.
            Assert.Contains("ArgumentException", log.ToString());
            MinCSRef.RunCode(go, "Quick(true)");
            // No overload takes a bool, so none of the Quick bodies prints.
            Assert.DoesNotContain(Lines(log), l => l.StartsWith("int") || l.StartsWith("string"));
        }

        /// <summary>
        /// Trim also removes a trailing '\r', so CRLF output compares equal.
        /// </summary>
        static string[] Lines(StringWriter log) => log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();

        [Fact]
        public void X7_TheMapSampleLogsTheNearestPlaceAndMovesByKeysAndButtonsButLogsNoPlaceWhereNoneIsNear()
        {
            var log = Log();
            SceneManager.LoadScene("CameraMovement");
            Assert.True(Engine.RunUntil(() => log.ToString().Contains("poiInfo"), 5));
            Assert.Contains("0, message: query ok, address: 66 North Fourth Ring West Road, Haidian, Beijing, poiInfo: 66 North Fourth Ring West Road, Haidian, Beijing", log.ToString());
            Assert.Contains("[map] 39.98415,116.30750 zoom 16 rotation 30 overlook 30", ConsoleView.Show());
            ConsoleView.Execute("key Slash");
            ConsoleView.Execute("key D 0.5");
            // Slash and D change zoom 16 to 17 and longitude 116.30750 to 116.30885 (+0.00135),
            // with latitude unchanged.
            Assert.Contains("[map] 39.98415,116.30885 zoom 17", ConsoleView.Show());
            ConsoleView.Execute("tap 130 610");
            Assert.Contains("[map] 39.99133,116.20480 zoom 17 rotation 0 overlook 37", ConsoleView.Show());
            Assert.Contains("[touch 540 960] House", ConsoleView.Show());

            TestWorld.Reset();
            lock (server.State) server.State["places"] = new System.Text.Json.Nodes.JsonArray();
            log = Log();
            SceneManager.LoadScene("CameraMovement");
            // The test waits for exactly two geocoder requests, then runs five more so a late
            // poiInfo line would still show.
            bool Asked() { lock (server.State) return server.Requests.Count(r => r.Path == "/ws/geocoder/v1/") == 2; }
            Assert.True(Engine.RunUntil(Asked, 5));
            Engine.Run(5);
            Assert.DoesNotContain("poiInfo", log.ToString());
        }

        [Fact]
        public void X8_TheVideoSamplePlaysTheVideoOfTheSettingButNotAFileThatIsNoVideo()
        {
            try
            {
                // The sample reads its path from PLAYER_VIDEO. A 3-second MP4 at the stub's 30
                // frames a second gives the 90 frames checked below.
                Environment.SetEnvironmentVariable("PLAYER_VIDEO", MomentsTests.File("clip.mp4", MomentsTests.Mp4(3)));
                var log = Log();
                SceneManager.LoadScene("TestVideo");
                Assert.True(Engine.RunUntil(() => ConsoleView.Show().Contains("TestVideo/video [video 90 frames, playing]"), 5), ConsoleView.Show());
                Assert.Contains("等待结束", log.ToString());

                // A text file with an .mp4 name: its first four bytes, read as a box size, run
                // past the eight-byte file. The walk stops and throws, errorReceived fires, and
                // the player never prepares.
                Environment.SetEnvironmentVariable("PLAYER_VIDEO", MomentsTests.File("notes.mp4", System.Text.Encoding.UTF8.GetBytes("no video")));
                SceneManager.LoadScene("TestVideo");
                Engine.RunSeconds(1);
                Assert.DoesNotContain("[video", ConsoleView.Show());
            }
            finally
            {
                // The setting is cleared even on failure, since other scenes would pick it up.
                Environment.SetEnvironmentVariable("PLAYER_VIDEO", null);
            }
        }

        [Fact]
        public void X9_TheDragSampleLogsTheClickAndEachPhaseOfADragButNoClickAfterIt()
        {
            SceneManager.LoadScene("TestDragUI");
            Engine.Run(1);
            var log = Log();
            ConsoleView.Execute("tap 540 960");
            // The finger moves 5 pixels a frame: the drag begins on its second move, past the threshold.
            ConsoleView.Execute("drag 540 960 540 1000 0.27");
            // The single tap gives the click line. The drag gives one begin line, six drag lines
            // and one end line, and no click line follows it.
            Assert.Equal(new[] { "点击成功", "开始点击", "TestDragUI s", "TestDragUI s", "TestDragUI s", "TestDragUI s", "TestDragUI s", "TestDragUI s", "结束点击" }, Lines(log));
        }

        [Fact]
        public void X10_TheScreenPositionSampleLogsWhileItsObjectIsOffTheScreen()
        {
            SceneManager.LoadScene("TestConvertScreenPos");
            var log = Log();
            Engine.Run(3);
            // One off-screen line appears for each of the three runs.
            Assert.Equal(3, Lines(log).Count(l => l == "在屏幕外"));

            // At this position the cube is in view, so the sample stays silent.
            GameObject.Find("Cube").transform.position = new Vector3(1, -1, 10);
            log = Log();
            Engine.Run(3);
            Assert.Empty(log.ToString());
        }

        [Fact]
        public void X11_TheMapMovesWhileTheMouseIsHeldOnly()
        {
            SceneManager.LoadScene("TestMapDir");
            Engine.Run(5);
            Assert.Contains("[map] 39.98415,116.30750 zoom 16", ConsoleView.Show());
            ConsoleView.Execute("press 540 960 1");
            // Holding the mouse for one second moves the map by +0.00021 latitude and +0.00027
            // longitude, with the zoom kept.
            Assert.Contains("[map] 39.98436,116.30777 zoom 16", ConsoleView.Show());
        }

        [Fact]
        public void X17_ArraysAreSortedFilteredAndMapped()
        {
            var words = new[] { "pear", "fig", "banana", "kiwi" };
            // Sorting happens in the array itself, which is why words is checked afterwards with
            // nothing returned.
            CollectionHelper.OrderBy(words, w => w.Length);
            Assert.Equal(new[] { 3, 4, 4, 6 }, CollectionHelper.Select(words, w => w.Length));
            CollectionHelper.OrderByDescending(words, w => w);
            // Descending by the string: pear, kiwi, fig, banana.
            Assert.Equal(new[] { "pear", "kiwi", "fig", "banana" }, words);
            Assert.Equal("kiwi", CollectionHelper.Find(words, w => w.StartsWith("k")));
            Assert.Equal(new[] { "pear", "banana" }, CollectionHelper.FindAll(words, w => w.Contains('a')));
            // Find gives null and FindAll an empty result when nothing matches, rather than
            // throwing.
            Assert.Null(CollectionHelper.Find(words, w => w.Length > 9));
            Assert.Empty(CollectionHelper.FindAll(words, w => w.Length > 9));
            Assert.Throws<NullReferenceException>(() => CollectionHelper.OrderBy<string, int>(null, w => w.Length));
        }

        [Fact]
        public void X18_AnObjFileGivesItsVerticesAndFacesAndAnMtlFileItsColour()
        {
            // The comment line ends in CRLF and one face uses a tab between points, so both
            // separators must parse.
            var obj = ObjModelTool.Analyze("# two faces\r\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvt 0 0\nvt 1 0\nvn 0 0 1\nf 1/1/1\t2/2/1 3//1 4//1\nf 1 2/2 3\n");
            Assert.Equal(4, obj.vertexArr.Length);
            Assert.Equal(1f, obj.vertexArr[2].Y);
            Assert.Equal(2, obj.vertexTextureArr.Length);
            Assert.Single(obj.vertexNormalArr);
            Assert.True(obj.faceArr[0].isQuad);
            // Indices keep the file's numbers. An empty slot such as the texture in 3//1 reads as
            // 0.
            Assert.Equal((3, 0, 1), (obj.faceArr[0].points[2].vertexIndex, obj.faceArr[0].points[2].textureIndex, obj.faceArr[0].points[2].normalIndex));
            Assert.False(obj.faceArr[1].isQuad);
            Assert.Equal((1, 0, 0), (obj.faceArr[1].points[0].vertexIndex, obj.faceArr[1].points[0].textureIndex, obj.faceArr[1].points[0].normalIndex));
            Assert.Equal((2, 2, 0), (obj.faceArr[1].points[1].vertexIndex, obj.faceArr[1].points[1].textureIndex, obj.faceArr[1].points[1].normalIndex));
            // A non-numeric coordinate throws rather than being skipped.
            Assert.Throws<FormatException>(() => ObjModelTool.Analyze("v 1 x 2"));

            var mat = ObjModelTool.AnalyzeMat("newmtl wall\nKa 0.1 0.1 0.1\nKd 0.8 0.2 0.4\n");
            Assert.Equal("Custom/map_building_surface_shader", mat.shader.name);
            Assert.Equal(new Color(0.8f, 0.2f, 0.4f), mat.color);
            // The colour stays that of the first Kd, so neither the bad Ka line nor the later Kd
            // changes it.
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f), ObjModelTool.AnalyzeMat("Kd 0.5 0.5 0.5\nKa x 0 0\nKd 1 1 1").color);
            // On a phone whose numbers use a decimal comma the files read the same.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // In de-DE, "0.5" would not parse under the current culture. The reads below pass only
            // if the parser ignores it, and the finally block restores the culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(0.5f, ObjModelTool.Analyze("v 0.5 1 2").vertexArr[0].X);
                Assert.Equal(new Color(0.5f, 0.5f, 0.5f), ObjModelTool.AnalyzeMat("Kd 0.5 0.5 0.5").color);
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void X19_ABoxIsInTheCameraUnlessWhollyOutsideOnePlaneWithTheViewRatioWidening()
        {
            // A null camera is not checked and ends in a NullReferenceException.
            Assert.Throws<NullReferenceException>(() => Expand.CheckBoundIsInCamera(new Bounds(Vector3.zero, Vector3.one), null));
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            Assert.True(Expand.CheckBoundIsInCamera(new Bounds(new Vector3(0, 0, 10), Vector3.one), camera));
            Assert.True(Expand.CheckBoundIsInCamera(new Bounds(new Vector3(0, 5.5f, 10), Vector3.one), camera));
            // A box behind the camera lies wholly outside a plane, so it is out.
            Assert.False(Expand.CheckBoundIsInCamera(new Bounds(new Vector3(0, 0, -10), Vector3.one), camera));
            Assert.False(Expand.CheckBoundIsInCamera(new Bounds(new Vector3(0, 9, 10), Vector3.one), camera));
            // The third argument widens the view enough to take in the box at y = 9.
            Assert.True(Expand.CheckBoundIsInCamera(new Bounds(new Vector3(0, 9, 10), Vector3.one), camera, 0.5f));
        }

        [Fact]
        public void X20_TextReadInTheWrongCharsetIsRepaired()
        {
            // This produces the text UTF-8 bytes give when read as Latin-1, which both repair
            // calls must undo.
            var garbled = System.Text.Encoding.Latin1.GetString(System.Text.Encoding.UTF8.GetBytes("小明 Ming"));
            Assert.Equal("小明 Ming", EncodingTool.GetUFT8(garbled));
            Assert.Equal("小明 Ming", EncodingTool.GetUFT82(garbled, "ISO-8859-1", "UTF-8"));
            Assert.Equal("Ming", EncodingTool.GetUFT8("Ming"));
            // An unknown charset name throws ArgumentException from the encoding lookup.
            Assert.Throws<ArgumentException>(() => EncodingTool.GetUFT82(garbled, "ISO-8859-1", "no-such-charset"));
        }

        [Fact]
        public void D1_D5_CallsNavigationAndAnalyticsReachThePhone()
        {
            var output = Console.Out;
            var phone = new StringWriter();
            // The phone and analytics calls write to standard output, so it is captured here and
            // restored in finally.
            Console.SetOut(phone);
            try
            {
                Start();
                Singleton<PhonePlatformTool>.I.CalPhone("13800001111");
                Singleton<PhonePlatformTool>.I.CalMap(30.65, 104.06, "1 Wuhou Road");
                Singleton<UMMa>.I.InitUM();
                Singleton<UMMa>.I.OnUMEvent("share", "moment");
            }
            finally
            {
                Console.SetOut(output);
            }
            // Only lines with the phone or analytics prefix are compared, so other console output
            // does not matter.
            Assert.Equal(new[] { "[phone] calling 13800001111", "[phone] navigation to 30.65,104.06 1 Wuhou Road", "[analytics] started", "[analytics] event share = moment" },
                phone.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).Where(l => l.StartsWith("[phone]") || l.StartsWith("[analytics]")));
        }
    }
}
