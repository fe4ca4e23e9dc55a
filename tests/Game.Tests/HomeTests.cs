/*
 * Drives the home screen through UI clicks and checks what the console view shows and what the
 * server records. The constructor runs Start and then WeChat with a seeded account before every
 * fact, so each test begins from the state those two calls leave. Dispose clears TZ and the cached
 * zone data before the base cleanup, because H4 changes the time zone through the console. Pops
 * and Until re-run the engine until a popup or a visible text appears, and SignIn chains the
 * sign-in screen steps so H4 and H5 can reuse them. Reads of server.State and server.Requests are
 * taken under a lock on server.State.
 */
using System;
using System.Linq;
using Player;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ServerStub.Server;
using static Game.Tests.TestWorld;

namespace Game.Tests
{
    /// <summary>The home screen, its tabs, sign-in, tasks, level and the Me page (JOBS.md H1–H9, H12).</summary>
    [Collection("engine")]
    public class HomeTests : ServerTest
    {
        public HomeTests()
        {
            Start();
            WeChat("seed-1", "Ming");
        }

        public override void Dispose()
        {
            // Clearing these in Dispose runs even when an assertion fails, so a zone picked by the
            // timezone commands in H4 does not carry into the next test;
            // TimeZoneInfo.ClearCachedData makes .NET work out the local zone again.
            Environment.SetEnvironmentVariable("TZ", null);
            TimeZoneInfo.ClearCachedData();
            base.Dispose();
        }

        /// <summary>
        /// Matches the console's == POP line whose quoted text equals the argument exactly,
        /// re-running the engine up to the limit of 10; on time-out it returns false instead of
        /// throwing, which is why callers wrap it in Assert.True.
        /// </summary>
        static bool Pops(string text) => Engine.RunUntil(() => ConsoleView.Show().Contains($"== POP \"{text}\""), 10);

        /// <summary>
        /// True once the object at path exists and is active in the hierarchy (an inactive parent
        /// also fails it) and some Text on it or under it reads exactly text;
        /// GetComponentsInChildren skips inactive children by default, and a null from Find fails
        /// the pattern instead of throwing.
        /// </summary>
        static bool Until(string path, string text) => Engine.RunUntil(() => ConsoleView.Find(path) is GameObject go && go.activeInHierarchy
            && go.GetComponentsInChildren<Text>().Any(t => t.text == text), 10);

        /// <summary>Home → sign-in → Sign, until the calendar counts the days signed.</summary>
        static void SignIn(int signedDays)
        {
            Click("UIMain/top/sign");
            // Waits on activeSelf of the sign button, so the click below only happens once the
            // screen shows it.
            Assert.True(Engine.RunUntil(() => ConsoleView.Find("UISign/mBtnSign").activeSelf, 10));
            Click("UISign/mBtnSign");
            // signedDays is the total the calendar should report after this sign, e.g. 2 on the
            // second day in H4, not the number added by this call.
            Assert.True(Until("UISign/months/month/mSignDay", $"已签到{signedDays}天"));
            Click("UISign/mBtnBack");
        }

        [Fact]
        public void H1_TheTopButtonsOpenTheirScreensAndThePlaceholdersPop()
        {
            // The fourth circle button is expected to do nothing but pop a text; the three top
            // buttons are then clicked back to back and checked together, so opening one screen
            // must not hide the other two.
            Click("UIMain/mBtnCircle4");
            Assert.True(Pops("功能未开放"));
            Click("UIMain/top/task");
            Click("UIMain/top/room");
            Click("UIMain/top/sign");
            Assert.True(Shows("UITaskCenter") && Shows("UISearchRoom") && Shows("UISign"));
        }

        [Fact]
        public void H3_EachTabShowsItsScreenAndHidesTheOthers()
        {
            // Each tab is checked from both sides: its own screen shown and the one before it
            // hidden.
            Click("UIMainBottom/mBottom/mBtnMessage");
            Assert.True(Shows("UIMainMessage") && !Shows("UIMain"));
            Click("UIMainBottom/mBottom/mBtnDiscover");
            Assert.True(Shows("UIMommentsPage") && !Shows("UIMainMessage"));
            Click("UIMainBottom/mBottom/mBtnMe");
            Assert.True(Shows("UIMainMe"));
            Assert.False(Shows("UIMain"));
            // The discover page is checked through the activeSelf of the instance UIMa holds
            // rather than through Shows.
            Assert.False(UIMa.GetUI<UIMommentsPage>(EUI.UIMommentsPage).gameObject.activeSelf);
            // The Me button must render with the sprite named iconSpr3 once it is the current tab.
            Assert.Contains("mBtnMe [button] [sprite iconSpr3]", ConsoleView.Show());

            Click("UIMainBottom/mBottom/mBtnMain");
            Assert.True(Shows("UIMain"));
            Assert.False(Shows("UIMainMe"));
        }

        [Fact]
        public void H4_SignInOnTwoDaysAndTheSecondTryOnOneDayIsRefused()
        {
            // Etc/GMT+12 is twelve hours behind UTC (the sign is inverted in these zone names) and
            // Etc/GMT-14 fourteen hours ahead, 26 hours apart, so the same moment falls on two
            // different local dates and the second sign-in counts as a new day.
            ConsoleView.Execute("timezone Etc/GMT+12");
            SignIn(1);
            Click("UIMain/top/sign");
            // Engine.Run(30) lets the screen settle before checking that the sign button stayed
            // hidden for a day already signed.
            Engine.Run(30);
            Assert.False(ConsoleView.Find("UISign/mBtnSign").activeSelf);
            Click("UISign/mBtnAlreadySign");
            Assert.True(Pops("已签到"));
            Click("UISign/mBtnBack");

            ConsoleView.Execute("timezone Etc/GMT-14");
            SignIn(2);
            Click("UIMain/top/sign");
            // Skip(1) drops the first Image found, which GetComponentsInChildren returns for
            // mDayList itself when it has one, so only day cells are counted; exactly two of them
            // must use signIcon2.
            var days = ConsoleView.Find("UISign/months/month/mDayList").GetComponentsInChildren<Image>().Skip(1).Select(i => i.sprite.name).ToList();
            Assert.Equal(2, days.Count(d => d == "signIcon2"));
            // The server must hold exactly two sign records, one for each local date.
            lock (server.State) Assert.Equal(2, server.State["signs"].AsArray().Count);
        }

        [Fact]
        public void H5_TwoTaskRewardsReachTheAccountAndTheRowsTurnDone()
        {
            // The wait below expects this sign-in to have turned the first row into the claimable
            // state.
            SignIn(1);
            Click("UIMain/top/task");
            Assert.True(Until("UITaskCenter/mContent/row/mState", "可领取"));
            Click("UITaskCenter/mContent/row");
            // The claim pops the reward text and the row turns done at once, so its state is read
            // with Text without waiting.
            Assert.True(Pops("+10 gold, +5 exp"));
            Assert.Equal("已完成", Text("UITaskCenter/mContent/row/mState"));
            Click("UITaskCenter/mBtnGrowthTask");
            Assert.True(Until("UITaskCenter/mContent/row/mTitle", "Add a friend"));
            Click("UITaskCenter/mContent/row");
            Assert.True(Until("UITaskCenter/mContent/row/mState", "已完成"));
            // After the growth task is claimed, the cloned second row is expected to be hidden.
            Assert.False(ConsoleView.Find("UITaskCenter/mContent/row(Clone)").activeSelf);

            Click("UITaskCenter/mBtnBack");
            Click("UIMainBottom/mBottom/mBtnMain");
            // The home screen must show 140 coins, up from the 100 seen at login in LoginTests,
            // after the sign-in and both claims; exp is read on the server's user record.
            Assert.True(Until("UIMain/mCoin", "140"));
            lock (server.State) Assert.Equal("175", S(server.User("1")["exp"]));
        }

        [Fact]
        public void H5_ATaskRowThatIsNotDoneOpensItsScreen()
        {
            Click("UIMain/top/task");
            // Without a sign-in the cloned row is still a task to do, and tapping it must open the
            // publish screen rather than claim anything.
            Assert.True(Until("UITaskCenter/mContent/row(Clone)/mState", "做任务"));
            Click("UITaskCenter/mContent/row(Clone)");
            Assert.True(Shows("UIPublish"));
            // No gold/exp request may have been sent, showing the tap did not claim.
            lock (server.State) Assert.DoesNotContain(server.Requests, r => r.Path == "/api/getUserGoldExp");
        }

        [Fact]
        public void H6_H7_H8_TheMePageShowsLevelCharmAndTheNewSocialValue()
        {
            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainMe/mBtnLevel");
            Assert.True(Until("UIMeLevel/mScore", "差50积分升级"));
            Assert.Equal("Lv. 2", Text("UIMeLevel/mLevel"));
            // Waits until TaskMa has a task list, then nulls it and sends the refresh event, so
            // the level screen's handler runs with no list; the row template must still be active
            // after it.
            Assert.True(Engine.RunUntil(() => Singleton<TaskMa>.I.taskList != null, 10));
            Singleton<TaskMa>.I.taskList = null;
            EventMa.Notify(TaskMa.RefreshTaskArgs.EventId);
            Assert.True(ConsoleView.Find("UIMeLevel/mContent/row").activeSelf);
            Click("UIMeLevel/mBtnBack");
            Click("UIMainMe/mBtnCharmValue");
            Assert.Equal("10", Text("UICharmValue/mCharmValue"));
            Click("UICharmValue/mBtnConfirm");

            Click("UIMainMe/mBtnSelf");
            // 5x is not an integer, so confirm is refused with the range message and the page is
            // reopened for the valid value 520, which must show on the Me page and reach the
            // server's social_value.
            ConsoleView.Type(ConsoleView.Find("UISocialStatus/mInputStatus"), "5x");
            Click("UISocialStatus/mBtnConfirm");
            Assert.True(Pops("身价只能是不超过9999的整数"));
            Click("UIMainMe/mBtnSelf");
            ConsoleView.Type(ConsoleView.Find("UISocialStatus/mInputStatus"), "520");
            Click("UISocialStatus/mBtnConfirm");
            Assert.True(Pops("修改成功"));
            Assert.Equal("520", Text("UIMainMe/mSocialStatus"));
            lock (server.State) Assert.Equal("520", S(server.User("1")["social_value"]));
        }

        [Fact]
        public void H9_TheManorGameOpensInTheWebViewAndItsMessageClosesIt()
        {
            Click("UIMain/mBtnCircle3");
            // The web view must be opened on a URL carrying the user's id, city, head image and
            // nickname as query parameters.
            Assert.Contains("== UniWebView \"http://manor.example/?userid=1&cityname=Chengdu&headImg=http://img.social.example/head/1.png&nickname=Ming\"",
                ConsoleView.Show());
            // The web move command passes the web view a message; after Engine.Run(2) no web view
            // is left and the placeholder object is hidden.
            ConsoleView.Execute("web move");
            Engine.Run(2);
            Assert.Empty(ConsoleView.WebViews());
            Assert.False(ConsoleView.Find("UIMain/mWebView").activeSelf);
            // The next tap's web view replaces the one hidden before.
            Click("UIMain/mBtnCircle3");
            var first = Assert.Single(ConsoleView.WebViews());
            ConsoleView.Execute("web move");
            Click("UIMain/mBtnCircle3");
            // first is compared to null with UnityEngine.Object's ==, which is true for a
            // destroyed object, so the view from the earlier tap must be gone and exactly one view
            // remain.
            Assert.True(first == null && ConsoleView.WebViews().Count() == 1);
        }

        [Fact]
        public void H2_TheCarouselShowsItsPagesAgainAfterARefreshAndTheMarkerFollowsThePage()
        {
            var view = UIMa.GetUI<UIMain>(EUI.UIMain).scrollView;
            // The carousel starts with two pages from the seeded server state.
            Assert.True(Engine.RunUntil(() => view.content.childCount == 2, 10));
            var urls = new[] { "http://img.social.example/carousel/2.png", "", "http://img.social.example/carousel/1.png" };
            // Three slides, the middle with an empty URL, are written as JSON objects with
            // slideshow_url and second 3.
            lock (server.State) server.State["carousel"] = System.Text.Json.Nodes.JsonNode.Parse("[" + string.Join(",", urls.Select(u => $"{{\"slideshow_url\":\"{u}\",\"second\":3}}")) + "]");
            // Leaving for the Me tab and coming back makes the home screen load the carousel
            // again, after which three pages must exist.
            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainBottom/mBottom/mBtnMain");
            Assert.True(Engine.RunUntil(() => view.content.childCount == 3, 10));
            var cache = SingletonMono<Ma.HTTPMa>.I.textureDic;
            // Page textures must match, in order, the HTTP manager's texture cache entry for each
            // URL, and the page with the empty URL must have no texture.
            Assert.Equal(urls.Select(u => u == "" ? null : cache[u]), Enumerable.Range(0, 3).Select(i => view.content.GetChild(i).GetComponent<RawImage>().texture));
            // First waits for the timer to fall below 1 with the carousel past page 0, then for it
            // to reach 1 again, so the page has settled before the marker is checked.
            Assert.True(Engine.RunUntil(() => view.timer < 1 && view.currentIndex > 0, 15) && Engine.RunUntil(() => view.timer >= 1, 10));
            // The focus marker must sit under the page-marker child at currentIndex.
            Assert.Equal(view.row.transform.parent.GetChild(view.currentIndex), view.bottomFocus.transform.parent);
        }

        [Fact]
        public void H12_TheCoverPhotosAreKept()
        {
            Singleton<Ma.HomeMa>.I.GetCoverPhoton();
            Assert.True(Engine.RunUntil(() => Singleton<Ma.HomeMa>.I.coverImg != null, 10));
            // The second cover, index 1, must keep its URL after GetCoverPhoton has filled
            // coverImg.
            Assert.Equal("http://img.social.example/cover/2.png", Singleton<Ma.HomeMa>.I.coverImg.result[1].cover_url);
        }

        [Fact]
        public void ANewAvatarReachesTheHomeAndTheMePage()
        {
            Click("UIMainBottom/mBottom/mBtnMe");
            // Collects the RawImage of the Me page's head and of the home screen's head, with
            // their textures before the change.
            var heads = new[] { ConsoleView.Find("UIMainMe/mHead"), UIMa.GetUI<UIMain>(EUI.UIMain).mHead.gameObject }.Select(h => h.GetComponent<RawImage>()).ToList();
            var old = heads.Select(h => h.texture).ToList();
            ObserverMa.I.Notify("headImgUpd", "http://img.social.example/head/new.png");
            // Both heads must get a texture different from before after the headImgUpd
            // notification.
            Assert.True(Engine.RunUntil(() => heads[0].texture != old[0] && heads[1].texture != old[1], 10));
        }
    }
}
