/*
 * Checks start-up downloads of asset bundles and of hot-update code against files each test writes
 * into a fresh temporary folder served as the server's file root. Put writes text under that
 * root's Android/1.0.0 folder, PutCode adds a code version file and built HotFix files and selects
 * the code download, and Fetched filters the server's request log by a path fragment. Files and
 * PLAYER_DOWNLOAD are set before TestWorld.Start, and most tests start again with
 * TestWorld.Reset(keepPrefs: true) to see what a later launch does with what the earlier one kept.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using TorroNia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Hot update at the start: asset-bundle download (JOBS.md L12) and hot-update code (L11), with the boot
    /// scene's download switches on and the asset and code hosts served from files.</summary>
    [Collection("engine")]
    public class HotUpdateTests : ServerTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every fact gets its own GUID folder and no
        /// downloaded files are shared.
        /// </summary>
        readonly string files = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        public HotUpdateTests() => server.FileRoot = files;

        public override void Dispose()
        {
            base.Dispose();
            // PLAYER_DOWNLOAD is cleared so the next test in the engine collection starts without
            // a download switch.
            Environment.SetEnvironmentVariable("PLAYER_DOWNLOAD", null);
        }

        void Put(string path, string text)
        {
            // Paths are relative to Android/1.0.0, e.g. Put("AB/Server.txt", ...) writes
            // files/Android/1.0.0/AB/Server.txt, with parent folders created first.
            var file = Path.Combine(files, "Android/1.0.0", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        string[] Fetched(string part) => server.Requests.Select(r => r.Path).Where(p => p.Contains(part)).ToArray();

        [Fact]
        public void L12_NewerBundlesAreDownloadedAndUsedAndNothingIsFetchedWhenNoneIsNewer()
        {
            // Version 1.1 is announced with two bundles: ui, copied from the shipped bundle minus
            // its UILogin lines, and login, holding only a UILogin prefab whose notice reads v1.1.
            Put("AB/Server.txt", "Version=1.1");
            Put("AB/1.1/Name.txt", "ui,login");
            Put("AB/1.1/Version.txt", "ui:changed:4\nlogin:new:1");
            Put("AB/1.1/ui", string.Join("\n", File.ReadAllLines(Path.Combine(TestWorld.Root, "Assets/StreamingAssets/AB/ui")).Where(l => !l.Contains("UILogin"))));
            Put("AB/1.1/login", "Assets/SollalorAsset/Prefab/UI/UILogin.prefab\n  UILogin\n    mNotice: Text \"v1.1\"");
            Environment.SetEnvironmentVariable("PLAYER_DOWNLOAD", "ab");
            TestWorld.Start();
            // The v1.1 notice shows that the downloaded login bundle replaced the shipped UILogin.
            Assert.Equal("v1.1", TestWorld.Text("UILogin/mNotice"));
            // Exactly the two bundle files, ui then login, must be fetched once the .txt index
            // files are filtered out.
            Assert.Equal(new[] { "ui", "login" }, Fetched("/AB/1.1/").Select(Path.GetFileName).Where(f => !f.EndsWith(".txt")));
            Assert.Equal(Application.persistentDataPath + "/AB/", ResourcesMa.ABIndirectPath);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "AB", "login")));

            // With the log cleared and prefs kept, the next start must still show v1.1 yet request
            // no 1.1 file, so the saved version and files are used.
            server.Requests.Clear();
            TestWorld.Reset(keepPrefs: true);
            TestWorld.Start();
            Assert.Equal("v1.1", TestWorld.Text("UILogin/mNotice"));
            Assert.Empty(Fetched("/AB/1.1/"));
        }

        [Fact]
        public void L12_AFailedDownloadIsFetchedAgainAtTheNextStart()
        {
            Put("AB/Server.txt", "Version=1.1");
            // Version.txt names an extra bundle that is not on the host, and Name.txt is absent
            // during the first start.
            Put("AB/1.1/Version.txt", "ui:changed:4\nextra:new:1");
            Put("AB/1.1/ui", File.ReadAllText(Path.Combine(TestWorld.Root, "Assets/StreamingAssets/AB/ui")).Replace("UILogin.prefab", "UILogin.prefab\n  UILogin\n    mNotice: Text \"v1.1\""));
            Environment.SetEnvironmentVariable("PLAYER_DOWNLOAD", "ab");
            TestWorld.Start();
            // Name.txt is served only from the second start on.
            Put("AB/1.1/Name.txt", "ui");
            TestWorld.Reset(keepPrefs: true);
            TestWorld.Start();
            Assert.Equal("v1.1", TestWorld.Text("UILogin/mNotice"));

            // Once extra exists, a third start fetches it; the request log, never cleared in this
            // test, must hold exactly two requests for it.
            Put("AB/1.1/extra", "");
            TestWorld.Reset(keepPrefs: true);
            var done = new System.Collections.Generic.List<string>();
            // The handler is added just before the third start, so done holds what that start
            // completes: ui, then extra, each with a non-null bundle.
            DownloadMa.OnFileComplete += (name, bundle) => done.Add(name + (bundle != null));
            TestWorld.Start();
            Assert.Equal(2, Fetched("/AB/1.1/extra").Length);
            Assert.Equal(new[] { "uiTrue", "extraTrue" }, done);
        }

        void PutCode(params string[] names)
        {
            // Put creates the Code folder, which File.Copy needs, so the version file must be
            // written before the copies; the named files come from the built HotFix output.
            Put("Code/CodeVersion.txt", "{\"version\":1}");
            foreach (var name in names)
                File.Copy(Path.Combine(TestWorld.Root, "tests/HotFix/bin", name), Path.Combine(files, "Android/1.0.0/Code", name));
            Environment.SetEnvironmentVariable("PLAYER_DOWNLOAD", "dll");
        }

        [Fact]
        public void L11_HotUpdateCodeIsDownloadedLoadedAndCalledByTheScreens()
        {
            PutCode("HotFix_Project.dll", "HotFix_Project.pdb");
            TestWorld.Start();
            // The loaded code must pop its text and write UILoginHot.Init into a marker on the
            // login screen.
            Assert.Contains("== POP \"hot update loaded\"", ConsoleView.Show());
            Assert.Equal("UILoginHot.Init", TestWorld.Text("UILogin/mHotMark"));
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Code", "HotFix_Project.dll")));
        }

        [Fact]
        public void L11_WithoutAUsableDllOnTheCodeHostTheLoginStillOpens()
        {
            // With no code files served, the login still opens and no marker object exists.
            Environment.SetEnvironmentVariable("PLAYER_DOWNLOAD", "dll");
            TestWorld.Start();
            Assert.Null(ConsoleView.Find("UILogin/mHotMark"));

            // Then only the pdb is served, with no dll, and a restart still gives no marker.
            PutCode("HotFix_Project.pdb");
            TestWorld.Reset(keepPrefs: true);
            TestWorld.Start();
            Assert.Null(ConsoleView.Find("UILogin/mHotMark"));
        }
    }
}
