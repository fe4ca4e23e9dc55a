/*
 * Tests for the Me tab's settings, feedback, app update and install, developer mode with the log
 * viewer, and the backpack. Console output is captured in phone for each test and restored in
 * Dispose; the app's phone, IM and WeChat actions are read from its "[phone]", "[IM]" and
 * "[WeChat]" lines. The server serves files from Assets/Server, so update downloads find real
 * packages there. Open starts the app, logs in and opens one Me row. TestWorld.Reset(keepPrefs:
 * true) starts the app again with saved preferences, to check what carries over to the next start.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Player;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestWorld;

namespace Game.Tests
{
    /// <summary>The Me tab's settings, feedback, update and install, developer mode, log viewer and backpack
    /// (JOBS.md H10, H11, L9, L10, D6, C1).</summary>
    [Collection("engine")]
    public class SettingsTests : ServerTest
    {
        /// <summary>
        /// Collects everything written to Console during the test; console keeps the previous
        /// writer so Dispose can put it back.
        /// </summary>
        readonly StringWriter phone = new StringWriter();
        readonly TextWriter console = Console.Out;

        public SettingsTests()
        {
            Console.SetOut(phone);
            // Update packages are downloaded from files under Assets/Server, so a link to a file
            // missing there fails to download.
            server.FileRoot = Path.Combine(Root, "Assets", "Server");
        }

        public override void Dispose()
        {
            Console.SetOut(console);
            base.Dispose();
        }

        /// <summary>
        /// Starts the app, logs in (Ann by default) and opens the given row of the Me tab.
        /// </summary>
        void Open(string row, string account = "wx-a", string nickname = "Ann")
        {
            Start();
            WeChat(account, nickname);
            Click("UIMainBottom/mBottom/mBtnMe");
            Click(row);
        }

        [Fact]
        public void H10_SettingsAreKeptForTheNextStartAndTheChatIsCleared()
        {
            Open("UIMainMe/settings/btnRow");
            Click("UISet/mBtnRows/message");
            ConsoleView.Execute("toggle UISetMessage/mVoiceToggle off");
            Click("UISetMessage/mBtnBack");
            Click("UISet/mBtnRows/privacy");
            ConsoleView.Execute("toggle UISetPrivacy/mNearbyToggle off");
            Click("UISetPrivacy/mBtnBack");
            Click("UISet/mBtnRows/chat");
            Assert.Equal("确定清除所有聊天记录吗?", Text("UIMessage/mTitle"));
            Click("UIMessage/mBtnConfirm");
            Assert.True(Engine.RunUntil(() => { lock (server.State) return server.Requests.Any(r => r.Path == "/api/cleanImMessage"); }));
            // Clearing chats both calls the server and deletes the IM's conversations, as the
            // captured output shows.
            Assert.Contains("[IM] all conversations deleted", phone.ToString());

            // After the restart the voice toggle and the nearby toggle stay off, and the shake
            // toggle, left alone, is still on.
            TestWorld.Reset(keepPrefs: true);
            Open("UIMainMe/settings/btnRow");
            Click("UISet/mBtnRows/message");
            Click("UISet/mBtnRows/privacy");
            var screen = ConsoleView.Show();
            Assert.Contains("UISetMessage/mVoiceToggle [toggle off]", screen);
            Assert.Contains("UISetMessage/mShakeToggle [toggle on]", screen);
            Assert.Contains("UISetPrivacy/mNearbyToggle [toggle off]", screen);
        }

        [Fact]
        public void H11_FeedbackCountsTheTextAndClosesWithAThankYou()
        {
            Open("UIMainMe/settings/btnRow");
            Click("UISet/mBtnRows/feedback");
            ConsoleView.Execute("type UIFeedback/mInputField The map is slow");
            // One frame updates the counter: "The map is slow" is 15 characters out of 160.
            Engine.Run(1);
            Assert.Equal("15/160", Text("UIFeedback/mNum"));
            Click("UIFeedback/mBtnConfirm");
            Assert.True(Engine.RunUntil(() => ConsoleView.Show().Contains("== POP \"反馈成功\"")));
            Assert.False(Shows("UIFeedback"));
        }

        [Fact]
        public void L9_TheDownloadShowsProgressCanBeCancelledAndInstallsOnlyAWholePackage()
        {
            lock (server.State)
            {
                // A required newer version makes the check-version screen appear right after
                // login.
                server.State["version"]["latest_version"] = "1.2.0";
                server.State["version"]["is_required"] = true;
            }
            // Sets the download rate so that the transfer is still running when progress is read,
            // and can be cancelled.
            WebRedirect.rate = 20000;
            Start();
            WeChat("wx-a", "Ann");
            Assert.True(Engine.RunUntil(() => Shows("UICheckVersion")));
            Click("UICheckVersion/mHintContent/mBtnOK");
            // Waits for a progress text that is neither 0% nor 100%, so the cancel happens
            // mid-download.
            Assert.True(Engine.RunUntil(() => Text("UICheckVersion/mDownContent/mDownTitle") is var t && t != "下载进度: 0%" && t != "下载进度: 100%"));
            Click("UICheckVersion/mDownContent/mBtnCancelDownload");
            Engine.RunSeconds(2);
            Assert.False(Shows("UICheckVersion"));
            var apk = Path.Combine(Application.persistentDataPath, "install.apk");
            // A cancelled download leaves no install.apk behind.
            Assert.False(File.Exists(apk));

            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainMe/settings/btnRow");
            Click("UISet/mBtnRows/about");
            Click("UIAboutAPK/mBtnCheckVersionUpdate");
            Assert.True(Engine.RunUntil(() => Shows("UICheckVersion")));
            Click("UICheckVersion/mHintContent/mBtnOK");
            // The second attempt from About finishes, and the phone is asked to install the saved
            // package.
            Assert.True(Engine.RunUntil(() => phone.ToString().Contains("[phone] installing " + apk)), phone.ToString());

            // A package the server does not have is not installed.
            lock (server.State) server.State["version"]["down_link"] = "https://assets.social.example/Android/none.apk";
            Click("UIAboutAPK/mBtnCheckVersionUpdate");
            // Waits until APKMa has taken the new link before confirming, so the download is tried
            // with the missing file.
            Assert.True(Engine.RunUntil(() => TorroNia.Singleton<APKMa>.I.nextUpdate.down_link.EndsWith("none.apk")));
            Click("UICheckVersion/mHintContent/mBtnOK");
            Engine.RunSeconds(2);
            // Only the earlier install line exists, so the failed download installed nothing.
            Assert.Single(phone.ToString().Split('\n'), l => l.StartsWith("[phone] "));
        }

        [Fact]
        public void L9_D3_WithoutTheInstallPermissionThePhoneAsksForIt()
        {
            // The permission list lacks the install permission, so the phone asks for it instead
            // of installing.
            Environment.SetEnvironmentVariable("PLAYER_PERMISSIONS", "location,storage");
            Open("UIMainMe/settings/btnRow");
            Click("UISet/mBtnRows/about");
            lock (server.State) server.State["version"]["latest_version"] = "1.2.0";
            Click("UIAboutAPK/mBtnCheckVersionUpdate");
            Assert.True(Engine.RunUntil(() => Shows("UIMessage")));
            Assert.Equal("请打开未知源安装权限", Text("UIMessage/mTitle"));
            Assert.DoesNotContain("[phone]", phone.ToString());
            // Back on the optional update, the package is not downloaded again.
            var download = TorroNia.Singleton<APKMa>.I.request;
            Click("UIMessage/mBtnConfirm");
            Assert.True(Shows("UICheckVersion"));
            // Confirming returns to the optional update screen with the same request object, so
            // the package is not fetched again.
            Assert.Same(download, TorroNia.Singleton<APKMa>.I.request);
        }

        [Fact]
        public void L10_D6_EightTapsOnReportOpenTheLogAndTheTestUpdateForThisAndTheNextStart()
        {
            Open("UIMainMe/settings/btnRow");
            Click("UISet/mBtnRows/about");
            Assert.Equal("the log viewer is closed\n", ConsoleView.Execute("log"));
            // Seven taps on the report button show nothing; the eighth opens the Reporter log
            // viewer.
            for (int i = 0; i < 7; i++) Click("UIAboutAPK/mBtnReport");
            Assert.DoesNotContain("mBtnTestUpdate", ConsoleView.Show());
            Click("UIAboutAPK/mBtnReport");
            Assert.Contains("== Reporter", ConsoleView.Show());
            Debug.Log("seen by the viewer");
            // A line logged with Debug.Log reaches the viewer and ends the output of "log 1".
            Assert.EndsWith("seen by the viewer\n", ConsoleView.Execute("log 1"));

            TestWorld.Reset(keepPrefs: true);
            Open("UIMainMe/settings/btnRow");
            Click("UISet/mBtnRows/about");
            // Developer mode survives the restart, and the test-update panel asks the server for
            // the version typed in.
            Assert.Contains("== Reporter", ConsoleView.Show());
            Click("UIAboutAPK/mBtnTestUpdate");
            ConsoleView.Execute("type UIAboutAPK/mPanelTestUpdate/mInputVersion 1.3.0");
            Click("UIAboutAPK/mPanelTestUpdate/mBtnUpdate");
            Assert.True(Engine.RunUntil(() => Shows("UICheckVersion")));
            Assert.Equal("版本: 1.3.0", Text("UICheckVersion/mHintContent/mVersions"));
            lock (server.State) Assert.Contains(server.Requests, r => r.Path == "/index/testversion" && r.Get("client_version") == "1.3.0");
        }

        [Fact]
        public void C1_TheBackpackListsTheCouponsOrShowsItIsEmptyAndUseOpensWeChat()
        {
            lock (server.State)
                server.State["knapsack"] = JsonNode.Parse("[{\"id\":1,\"user_id\":\"1\",\"wq_id\":\"1\"},{\"id\":2,\"user_id\":\"1\",\"wq_id\":\"2\"}]");
            Open("UIMainMe/knapsack/btnRow", "seed-1", "Ming");
            Assert.True(Engine.RunUntil(() => ConsoleView.Show().Contains("knapsackItem(Clone)/mTextName \"Free tea\"")));
            Assert.Equal("5 off coffee", Text("UIKnapsack/tfContent/knapsackItem/mTextName"));
            Assert.False(ConsoleView.Find("UIKnapsack/imgEmpty").activeSelf);
            Click("UIKnapsack/tfContent/knapsackItem(Clone)/btnUse");
            // Use on the cloned row opens WeChat with coupon 2.
            Assert.Contains("[WeChat] coupon 2 opened", phone.ToString());

            Click("UIKnapsack/mBtnBack");
            Click("UIMainMe/settings/btnRow");
            Click("UISet/mBtnRows/logout");
            // Bo (wx-b) has no coupons, so the empty image is shown and no item rows are listed.
            WeChat("wx-b", "Bo");
            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainMe/knapsack/btnRow");
            Assert.True(Engine.RunUntil(() => ConsoleView.Find("UIKnapsack/imgEmpty").activeSelf));
            Assert.DoesNotContain("knapsackItem", ConsoleView.Show());
        }
    }
}
