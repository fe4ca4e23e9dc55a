/*
 * Runs login flows end to end: each test starts the world itself, signs in through the login
 * screen and checks the home screen, saved prefs, PlayerData and what the server recorded.
 * Platform, Apple account and location are chosen through environment variables before Start.
 * TestWorld.Reset(keepPrefs: true) followed by a new start models a relaunch with saved prefs,
 * used to check silent login, revoked sign-in and kept tokens. Server state and requests are read
 * under a lock on server.State.
 */
using System;
using System.Linq;
using Player;
using TorroNia;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ServerStub.Server;
using static Game.Tests.TestWorld;

namespace Game.Tests
{
    /// <summary>From the login screen to the home screen, through the server stand-in (JOBS.md L3–L8, S6, R11, D4, D7).</summary>
    [Collection("engine")]
    public class LoginTests : ServerTest
    {
        [Fact]
        public void L3_S6_R11_TestAccountLoginShowsTheHomeScreenFromTheServer()
        {
            Start();
            // The developer's test login: its field and button are hidden in the release build.
            ConsoleView.Find("UILogin/mPCInputField").SetActive(true);
            ConsoleView.Find("UILogin/mBtnPCLogin").SetActive(true);
            ConsoleView.Type(ConsoleView.Find("UILogin/mPCInputField"), "seed-1");
            Click("UILogin/mBtnPCLogin");
            Home("Ming");
            // Waits for both at once: the carousel's two pages and the id 1 reported by TIMMa.
            Assert.True(Engine.RunUntil(() => ConsoleView.Find("UIMain/scrollView/content").transform.childCount == 2
                && Singleton<TIMMa>.I.GetID() == "1", 10));

            // The level text and 100 coins come from the seeded account signed in with seed-1.
            Assert.Equal("2级", Text("UIMain/mLevel"));
            Assert.Equal("100", Text("UIMain/mCoin"));
            Assert.NotNull(ConsoleView.Find("UIMain/mHead").GetComponent<RawImage>().texture);
            Assert.All(ConsoleView.Find("UIMain/scrollView/content").GetComponentsInChildren<RawImage>(), page => Assert.NotNull(page.texture));
            Assert.Equal("usersig-1", Singleton<TIMMa>.I.userSig);
            Assert.True(Shows("UIMainBottom"));
            // The login, wait circle and version screens must all be gone once home shows.
            Assert.False(Shows("UILogin") || Shows("UIWaitCircle") || Shows("UICheckVersion"));
        }

        [Fact]
        public void L4_L7_WeChatLoginThenLogoutInSettingsAndAnotherAccount()
        {
            Start();
            WeChat("wx-a", "小明");
            // The first account's id is kept for comparison after logging in as a different
            // account.
            var first = Singleton<PlayerMa>.I.userId;
            Assert.Equal("weixin", PlayerPrefs.GetString("loginType"));
            lock (server.State)
            {
                Assert.Equal("wx-a", S(server.User(first)["openid"]));
                Assert.Equal("小明", S(server.User(first)["nickname"]));
            }

            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainMe/settings/btnRow");
            Click("UISet/mBtnRows/logout");
            Assert.True(Shows("UILogin"));
            Assert.False(Shows("UIMainBottom"));
            // Logout is expected to zero both token expiries, checked through their sum.
            Assert.Equal(0, PlayerData.I.AccessTokenExpiresIn + PlayerData.I.RefreshTokenExpiresIn);

            WeChat("wx-b", "小红");
            Assert.NotEqual(first, Singleton<PlayerMa>.I.userId);
            Assert.Equal("wx-b", PlayerData.I.OpenId);
            Assert.True(Shows("UIMainBottom"));
        }

        [Fact]
        public void L5_L6_AppleLoginOnTheIPhoneThenSilentLoginUntilTheSignInIsRevoked()
        {
            // These variables select the iPhone player and the Apple identity before Start.
            Environment.SetEnvironmentVariable("PLAYER_PLATFORM", "IPhonePlayer");
            Environment.SetEnvironmentVariable("APPLE_USER", "apple-1");
            Environment.SetEnvironmentVariable("APPLE_NICKNAME", "Lily");
            Start();
            // On that platform the WeChat button must not appear.
            Assert.DoesNotContain("mBtnWeiXin", ConsoleView.Show());
            Click("UILogin/mBtnApple");
            Home("Lily");
            var id = Singleton<PlayerMa>.I.userId;
            Assert.Equal("apple", PlayerPrefs.GetString("loginType"));
            Assert.Equal("apple-1", PlayerPrefs.GetString("AppleUserId"));

            // A relaunch with saved prefs must log the same user in without any tap.
            TestWorld.Reset(keepPrefs: true);
            Start();
            Home("Lily");
            Assert.Equal(id, Singleton<PlayerMa>.I.userId);

            // A different Apple user at the next start must remove the saved AppleUserId, and
            // after Engine.Run(30) the login screen stays without reaching home.
            Environment.SetEnvironmentVariable("APPLE_USER", "apple-2");
            TestWorld.Reset(keepPrefs: true);
            Start();
            Assert.True(Engine.RunUntil(() => !PlayerPrefs.HasKey("AppleUserId"), 5));
            Engine.Run(30);
            Assert.True(Shows("UILogin"));
            Assert.False(Shows("UIMain"));
        }

        [Fact]
        public void L8_TheVersionCheckSaysLatestOrOpensTheUpdate()
        {
            Start();
            WeChat("wx-a", "Ann");
            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainMe/settings/btnRow");
            Click("UISet/mBtnRows/about");
            Click("UIAboutAPK/mBtnCheckVersionUpdate");
            // With the server's version unchanged, the check pops the latest-version text and
            // opens no update screen.
            Assert.True(Engine.RunUntil(() => ConsoleView.Show().Contains("== POP \"目前是最新版本!\""), 10));
            Assert.False(Shows("UICheckVersion"));

            lock (server.State)
            {
                // Raising latest_version to 1.2.0 and marking it required makes the next check
                // open the update screen with the 1.0.0 and 1.2.0 lines; Cancel still closes it.
                server.State["version"]["latest_version"] = "1.2.0";
                server.State["version"]["is_required"] = true;
            }
            Click("UIAboutAPK/mBtnCheckVersionUpdate");
            Assert.True(Engine.RunUntil(() => Shows("UICheckVersion"), 10));
            Assert.Equal("当前版本: 1.0.0", Text("UICheckVersion/mHintContent/mTitle"));
            Assert.Equal("版本: 1.2.0", Text("UICheckVersion/mHintContent/mVersions"));
            Click("UICheckVersion/mHintContent/mBtnCancel");
            Assert.False(Shows("UICheckVersion"));
        }

        [Theory]
        [InlineData("30.65,104.06,Chengdu,2001,1 Wuhou Road", "104.06", "30.65", "1 Wuhou Road")]
        [InlineData(null, "116.601144", "39.948574", "北京市朝阳区")]
        public void D4_TheLocationReportReachesTheServerForTheSignedInUser(string setting, string longitude, string latitude, string address)
        {
            Environment.SetEnvironmentVariable("PLAYER_LOCATION", setting);
            Start();
            // Five seconds run before login, so the place is known before a user exists; the
            // stored report must still name the signed-in user.
            Engine.RunSeconds(5);
            WeChat("wx-a", "Ann");
            var me = Singleton<PlayerMa>.I.userId;
            Assert.True(Engine.RunUntil(() => { lock (server.State) return server.State["locations"].AsArray().Count > 0; }, 10));
            lock (server.State)
            {
                var report = server.State["locations"][0];
                Assert.Equal(new[] { me, longitude, latitude, address },
                    new[] { "user_id", "longitude", "latitude", "address" }.Select(k => S(report[k])));
                // Every userLocation request must be made as that user.
                Assert.All(server.Requests.Where(r => r.Path == "/api/userLocation"), r => Assert.Equal(me, r.Me));
            }
        }

        [Fact]
        public void D7_TheSignInAndTheTermsAreKeptForTheNextStart()
        {
            Start();
            WeChat("wx-a", "Ann");
            var token = PlayerData.I.AccessToken;

            TestWorld.Reset(keepPrefs: true);
            // Loading the Boot scene restarts from the first scene with the kept prefs.
            SceneManager.LoadScene("Boot");
            Assert.True(Engine.RunUntil(() => Shows("UILogin"), 10));
            Engine.Run(3);
            Assert.Equal(("wx-a", token), (PlayerData.I.OpenId, PlayerData.I.AccessToken));
            // The kept expiry must lie between 7000 and 7200 seconds (two hours) after now.
            Assert.InRange(PlayerData.I.AccessTokenExpiresIn - DateTool.GetCurUnixTime(), 7000, 7200);
            // The terms toggle must come back on.
            Assert.Contains("UILogin/mComments [toggle on]", ConsoleView.Show());
        }

        [Fact]
        public void WeChatWithoutAnAccountFailsAndNothingIsSent()
        {
            Start();
            // The wechat command with no arguments before the tap is expected to make the login
            // fail: after Engine.Run(30) the login screen stays, OpenId is empty and no request
            // path contains login.
            ConsoleView.Execute("wechat");
            Click("UILogin/mBtnWeiXin");
            Engine.Run(30);
            Assert.True(Shows("UILogin"));
            Assert.False(Shows("UIMain"));
            Assert.Equal("", PlayerData.I.OpenId);
            lock (server.State) Assert.DoesNotContain(server.Requests, r => r.Path.Contains("login"));
        }
    }
}
