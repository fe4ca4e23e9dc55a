/*
 * Drives the client's profile, friend, album, QR code, recommendation and chat screens end to end
 * by clicking UI paths through ConsoleView and running the engine. It checks both the text the
 * console screen shows and what the test server recorded in its State and Requests. Each test
 * starts the app and logs in with WeChat under a seeded account, then moves around with the
 * helpers Friends, FriendCard and Settings, which expect the main tab bar to be reachable. Waits
 * go through Until, and every read of server.State or server.Requests is taken under
 * lock(server.State). The "engine" collection keeps these tests from running in parallel with
 * others that share the engine.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Player;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ServerStub.Server;
using static Game.Tests.TestWorld;

namespace Game.Tests
{
    /// <summary>Profile card, profile editing, album, QR code, friends and chat, through the server stand-in
    /// (JOBS.md P1–P3, P5–P7, R1–R12).</summary>
    [Collection("engine")]
    public class ProfileFriendsTests : ServerTest
    {
        /// <summary>
        /// Path of the cloned friend-list row; with seed-1 logged in, the row holds Hong (ID 2), as
        /// the first test checks.
        /// </summary>
        const string Row = "UIMainMessage/plFriend/content/addressItem(Clone)";

        /// <summary>
        /// Clears any QR image fed to the camera, so a frame set by one test does not reach the
        /// next test that shares the engine; the base cleanup runs after.
        /// </summary>
        public override void Dispose()
        {
            WebCamTexture.frame = null;
            base.Dispose();
        }

        /// <summary>
        /// Runs the engine until the condition holds, with a limit of 10, and returns whether it
        /// came true, so callers wrap it in Assert.True.
        /// </summary>
        static bool Until(Func<bool> condition) => Engine.RunUntil(condition, 10);

        /// <summary>
        /// Matches the console's popup line, == POP "text", with the quotes included, so the whole
        /// popup text must equal text and a longer message does not match.
        /// </summary>
        static bool Pops(string text) => Until(() => ConsoleView.Show().Contains("== POP \"" + text + "\""));

        /// <summary>
        /// Opens the Message tab, then the message pane, then the friend pane, and returns only
        /// once the friend data has been filled again.
        /// </summary>
        static void Friends()
        {
            Click("UIMainBottom/mBottom/mBtnMessage");
            Click("UIMainMessage/mBtnMessage");
            // The list drawn from the server's answer, not the one kept from before.
            Singleton<Ma.FriendMa>.I.friendData = null;
            Click("UIMainMessage/mBtnFriend");
            Assert.True(Until(() => Singleton<Ma.FriendMa>.I.friendData != null));
        }

        /// <summary>
        /// Opens the friend list, taps the detail button of the friend in Row, and waits until the
        /// person card is shown.
        /// </summary>
        static void FriendCard()
        {
            Friends();
            Click(Row + "/btnDetail");
            Assert.True(Until(() => Shows("UIPersonCard")));
        }

        /// <summary>
        /// Opens the Me tab and its settings row; callers then click rows under UISet and click
        /// Back out through each screen they opened.
        /// </summary>
        static void Settings()
        {
            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainMe/settings/btnRow");
        }

        /// <summary>
        /// True when the server holds a friend entry from user a to user b; a friendship needs both
        /// directions, which is why callers check Friends(x, y) together with Friends(y, x).
        /// </summary>
        bool Friends(string a, string b)
        {
            lock (server.State) return server.State["friends"].AsArray().Any(f => S(f["user_id"]) == a && S(f["friend_id"]) == b);
        }

        [Fact]
        public void R1_R2_P1_R10_FriendListCardRemarkAndChat()
        {
            Start();
            WeChat("seed-1", "Ming");
            Friends();
            Assert.Equal("Hong", Text(Row + "/textName"));
            // The pause lets any second friend-list request reach the server before the count, so
            // Assert.Single can catch the list being fetched twice.
            System.Threading.Thread.Sleep(300);
            lock (server.State) Assert.Single(server.Requests, r => r.Path == "/api/getMyFriend");
            // Typing "x" into the filter matches no friend and hides the row; clearing the filter
            // brings it back.
            ConsoleView.Type(ConsoleView.Find("UIMainMessage/plFriend/inputField"), "x");
            Engine.Run(2);
            Assert.DoesNotContain(Row, ConsoleView.Show());
            ConsoleView.Type(ConsoleView.Find("UIMainMessage/plFriend/inputField"), "");
            Engine.Run(2);
            Assert.Contains(Row, ConsoleView.Show());
            // The list is drawn again only when the filter changes, not every frame (each drawing fetches the heads).
            int Heads() { lock (server.State) return server.Requests.Count(r => r.Path == "/head/2.png"); }
            System.Threading.Thread.Sleep(300);
            // Both counts are taken after a pause, so requests still on their way land on the same
            // side of the 30 frames; any head fetch during those frames would change the count.
            int heads = Heads();
            Engine.Run(30);
            System.Threading.Thread.Sleep(300);
            Assert.Equal(heads, Heads());

            Click(Row + "/btnDetail");
            Assert.True(Until(() => Shows("UIPersonCard")));
            // The card is filled from the server's user 2: name, the "ID: " prefix with the id,
            // and the constellation label.
            Assert.Equal(("Hong", "ID: 2", "星座: Leo"), (Text("UIPersonCard/mName"), Text("UIPersonCard/mID"), Text("UIPersonCard/mBasicNode/mConstellation")));
            Assert.Contains("UIPersonCard/mBtnDetailFriend", ConsoleView.Show());
            // Send Message on the card sets the IM's chat target, whose name is then the friend's.
            Click("UIPersonCard/sendBtn/mBtnSendMsg");
            Assert.Equal("Hong", Singleton<TIMMa>.I.GetName());

            Click("UIPersonCard/mBtnDetailFriend");
            Click("UIDeleteFriend/mBtnUpdNote");
            ConsoleView.Type(ConsoleView.Find("UIUpdateNote/mInputField"), "Honey");
            Click("UIUpdateNote/mBtnDecide");
            Assert.True(Pops("修改昵称成功"));
            // The note is stored on the entry whose user_id is "1" (Ming's side), and the
            // friend-list row is redrawn with it.
            lock (server.State) Assert.Equal("Honey", S(server.State["friends"].AsArray().First(f => S(f["user_id"]) == "1")["note_name"]));
            Assert.True(Until(() => Text(Row + "/textName") == "Honey"));
            Assert.Equal("Honey", Text("UIDeleteFriend/mTextNoteName"));

            // Back from the friend's settings opens the card again by the friend's id.
            Click("UIDeleteFriend/mBtnBack");
            Assert.True(Until(() => Text("UIPersonCard/mName") == "Honey"));
            Assert.Equal("ID: 2", Text("UIPersonCard/mID"));
        }

        [Fact]
        public void R4_R5_R3_BlockUnblockInTheBlacklistThenDeleteTheFriend()
        {
            // Blocking adds one entry to blocks. After the card has had a second to close, a fresh
            // friend list leaves the blocked friend out.
            Start();
            WeChat("seed-1", "Ming");
            FriendCard();
            Click("UIPersonCard/mBtnDetailFriend");
            Click("UIDeleteFriend/mBtnAddBlackList");
            Assert.True(Pops("加入黑名单成功"));
            lock (server.State) Assert.Single(server.State["blocks"].AsArray());
            Click("UIDeleteFriend/mBtnBack");
            Click("UIPersonCard/mBtnBack");
            // Gives the card's delayed close time to finish, so it cannot close the screens opened
            // next.
            Engine.RunSeconds(1);
            Friends();
            Assert.DoesNotContain(Row, ConsoleView.Show());

            // Unblocks from Settings, then Privacy, then the blacklist, waits until the server's
            // blocks are empty, and backs out through the three screens.
            Settings();
            Click("UISet/mBtnRows/privacy");
            Click("UISetPrivacy/mBtnArrow");
            Assert.True(Until(() => ConsoleView.Show().Contains("UISetBlacklist/content/itemTemplate(Clone)/mText \"Hong\"")));
            Click("UISetBlacklist/content/itemTemplate(Clone)/mBtnRemove");
            Assert.True(Until(() => { lock (server.State) return server.State["blocks"].AsArray().Count == 0; }));
            Click("UISetBlacklist/mBtnBack");
            Click("UISetPrivacy/mBtnBack");
            Click("UISet/mBtnBack");

            FriendCard();
            Click("UIPersonCard/mBtnDetailFriend");
            Click("UIDeleteFriend/mBtnDeleteFriend");
            Assert.True(Pops("删除好友成功"));
            // After deletion neither direction of the friendship is left on the server.
            Assert.False(Friends("1", "2") || Friends("2", "1"));
        }

        [Fact]
        public void R7_P6_P7_AddByIdThenByScanningTheOthersQRCodeOnce()
        {
            // Hong (seed-2) opens her own QR code, which is kept as a 400 by 400 texture for
            // scanning later, and then logs out.
            Start();
            WeChat("seed-2", "Hong");
            Click("UIMain/mBtnSelfQR");
            Assert.True(Until(() => ConsoleView.Find("UISelfQRCode/mQR").GetComponent<RawImage>().texture != null));
            var code = (Texture2D)ConsoleView.Find("UISelfQRCode/mQR").GetComponent<RawImage>().texture;
            Assert.Equal((400, 400), (code.width, code.height));
            Click("UISelfQRCode/mBtnBack");
            Settings();
            Click("UISet/mBtnRows/logout");

            WeChat("wx-a", "Ann");
            // Ann's user id is given at login, so it is read here rather than written into the
            // test.
            var me = Singleton<PlayerMa>.I.userId;
            Friends();
            Click("UIMainMessage/plFriend/btnSearch");
            // Searching for id 2 adds Hong as a friend in both directions. A second search with
            // the same text pops its own message instead.
            ConsoleView.Type(ConsoleView.Find("UISeachFriend/mInputField"), "2");
            Click("UISeachFriend/mBtnSearch");
            Assert.True(Pops("Friend added"));
            Assert.True(Friends(me, "2") && Friends("2", me));
            Click("UISeachFriend/mBtnSearch");
            Assert.True(Pops("搜索信息是空的"));
            // The friendship is cleared, so that scanning the same user can add her again.
            lock (server.State) server.State["friends"].AsArray().Clear();

            // The camera now returns Hong's QR image, so the scanner decodes user 2 and asks for
            // confirmation in UIMessage.
            WebCamTexture.frame = code;
            Click("UISeachFriend/mBtnScan");
            Assert.True(Until(() => Shows("UIMessage")));
            Assert.Equal("是否添加好友:", Text("UIMessage/mTitle"));
            // One decode asks once: the camera stays stopped while the question is open.
            Engine.RunSeconds(5);
            // After five seconds with the question open, exactly one /api/userFriendIs request has
            // been made.
            lock (server.State) Assert.Single(server.Requests, r => r.Path == "/api/userFriendIs");
            Click("UIMessage/mBtnConfirm");
            Assert.True(Pops("添加成功"));
            Assert.True(Friends(me, "2") && Friends("2", me));
            // Back on the scanner, which starts again: the same code is now a friend's.
            Assert.True(Pops("已经是好友，无法再次添加！"));
        }

        [Fact]
        public void P3_EditNicknameSexBirthdaySignatureAndSocialValue()
        {
            // Ann edits her nickname, sex, birthday, signature and social value on the
            // self-settings screen. The card and the server's user record both reflect the
            // changes.
            Start();
            WeChat("wx-a", "Ann");
            var me = Singleton<PlayerMa>.I.userId;
            // The card holds the user of the last answer of the login; let every answer arrive first.
            Engine.RunSeconds(1, pace: true);
            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainMe/card/btnRow");
            Click("UIPersonCard/mBtnDetail");
            Click("UISelfSet/mBtnNickName");
            ConsoleView.Type(ConsoleView.Find("UIUpdateNote/mInputField"), "Annie");
            Click("UIUpdateNote/mBtnDecide");
            // The new nickname is shown on the settings row at once, without waiting for the
            // server.
            Assert.Equal("Annie", Text("UISelfSet/mBtnNickName/mTextNickname"));
            Click("UISelfSet/mBtnSex");
            Click("UISelfSet/mSelectSex/mBtnFemale");

            Click("UISelfSet/mBtnBirthday");
            ConsoleView.Type(ConsoleView.Find("UISelfSet/mSeletDate/mInputYear"), "1998");
            // Typing 13 leaves "1" in the month field, because a month past 12 is not kept; the
            // next lines enter a valid 11.
            ConsoleView.Type(ConsoleView.Find("UISelfSet/mSeletDate/mInputMonth"), "13");
            Assert.Equal("1", ConsoleView.Find("UISelfSet/mSeletDate/mInputMonth").GetComponent<InputField>().text);
            ConsoleView.Type(ConsoleView.Find("UISelfSet/mSeletDate/mInputMonth"), "11");
            ConsoleView.Type(ConsoleView.Find("UISelfSet/mSeletDate/mInputDay"), "25");
            Click("UISelfSet/mSeletDate/mBtnConfirm");
            // Confirming shows the date as yyyy-MM-dd with its star sign label, and the day and
            // month fields keep the values typed.
            Assert.Equal(("1998-11-25", "射手座", "11", "25"), (Text("UISelfSet/mBtnBirthday/mTextDate"), Text("UISelfSet/mTextStar"),
                ConsoleView.Find("UISelfSet/mSeletDate/mInputMonth").GetComponent<InputField>().text,
                ConsoleView.Find("UISelfSet/mSeletDate/mInputDay").GetComponent<InputField>().text));

            Click("UISelfSet/mBtnSignatrue");
            ConsoleView.Type(ConsoleView.Find("UISignatrue/mInputField"), "Out walking");
            Click("UISignatrue/mBtnConfirm");
            Click("UISelfSet/mBtnValue");
            ConsoleView.Type(ConsoleView.Find("UISocialStatus/mInputStatus"), "500");
            Click("UISocialStatus/mBtnConfirm");
            // The server's answers: the age it worked out, the social value and the signature taken.
            int age = DateTime.Today.Year - 1998 - (new DateTime(DateTime.Today.Year, 11, 25) > DateTime.Today ? 1 : 0);
            // While the edit screen is open, the card's age label uses a full-width colon. After
            // Back the card writes the label with an ASCII colon and a space, and both forms are
            // checked.
            Assert.True(Until(() => Text("UIPersonCard/mBasicNode/mAge") == "年龄：" + age && Text("UISelfSet/mBtnValue/mTextValue") == "500"
                && Singleton<PlayerMa>.I.user.signature == "Out walking"));
            Click("UISelfSet/mBtnBack");
            Assert.Equal("年龄: " + age, Text("UIPersonCard/mBasicNode/mAge"));
            Assert.Equal(("Annie", "身价: 500", "Out walking"), (Text("UIPersonCard/mName"), Text("UIPersonCard/mBasicNode/mSocialStatus"),
                Text("UIPersonCard/mBasicNode/mSignText")));
            lock (server.State)
            {
                // The server's user record must match field by field: sex female is stored as "2",
                // and the constellation is stored as its English name.
                var user = server.User(me);
                Assert.Equal(new[] { "Annie", "2", "1998-11-25", "Sagittarius", "Out walking", "500" },
                    new[] { "nickname", "sex", "birthday", "constellation", "signature", "social_value" }.Select(k => S(user[k])));
            }
        }

        [Fact]
        public void P2_P5_MomentsAndAlbumOnTheCard()
        {
            // Path of a cloned row in the card's moments list.
            const string Moment = "UIPersonCard/mDynamicNode/scroll/contentTf/mMomment(Clone)";
            Start();
            WeChat("seed-1", "Ming");
            // Own card, with no pictures: the moment is deleted from the list and the server.
            Click("UIMain/mHead");
            // Clicking the own head opens the own card, which has no album strip.
            Assert.DoesNotContain("mQuickAlbumContent", ConsoleView.Show());
            Click("UIPersonCard/mBtnDynamic");
            Assert.True(Until(() => ConsoleView.Show().Contains(Moment + "/mTextInput \"First day here\"")));
            Click(Moment + "/mBtnOther");
            Click("UIPersonCard/panDelete/btnDelete");
            Assert.True(Until(() => !ConsoleView.Show().Contains(Moment)));
            // One moment remains on the server after the deletion: the friend's.
            lock (server.State) Assert.Single(server.State["moments"].AsArray());
            Click("UIPersonCard/mBtnBack");
            Engine.RunSeconds(1);

            // A friend's card: the album strip and the album, the moments and a like taken back.
            Friends();
            Click(Row + "/btnDetail");
            // A friend's card shows the album strip with an image button, and the album lists a
            // row titled with the picture's time.
            Assert.True(Until(() => ConsoleView.Show().Contains("mQuickAlbumContent/photo/mRawImage [button] [image")));
            Click("UIPersonCard/mBasicNode/mBtnOpenAlbum");
            Assert.True(Until(() => ConsoleView.Show().Contains("UISelfAlbum/mContent/row/mTitle \"2026-12-02 09:30:00\"")));
            Click("UISelfAlbum/mContent/row/mImgContent/photo");
            Assert.True(Shows("UIImgPanel"));
            Click("UIImgPanel/backBtn");
            Click("UISelfAlbum/mBtnBack");
            Click("UIPersonCard/mBtnDynamic");
            Assert.True(Until(() => ConsoleView.Show().Contains(Moment + "/mTextInput \"View from the hill\"")));
            // The friend's moment starts with one like. Tapping the like takes it back, and the
            // server's likes become empty.
            Assert.Equal("1", Text(Moment + "/mBtnLike/mLikeNum"));
            Click(Moment + "/mBtnLike");
            Assert.True(Until(() => Text(Moment + "/mBtnLike/mLikeNum") == "0"));
            lock (server.State) Assert.Empty(server.State["likes"].AsArray());

            // 20 more moments: the list pulled past the end of its first page by drags up loads the second.
            lock (server.State)
                for (int i = 3; i <= 22; i++)
                    server.State["moments"].AsArray().Add(new JsonObject
                    {
                        ["dynamic_id"] = i, ["user_id"] = "2", ["content"] = "Moment " + i, ["create_time"] = "2026-12-03 10:00:00",
                        ["picture_text"] = new JsonArray(), ["video_text"] = ""
                    });
            // Switching to the basic info and back to moments reloads the list, so the 20 moments
            // added above are fetched.
            Click("UIPersonCard/mBtnBasicInfo");
            Click("UIPersonCard/mBtnDynamic");
            var list = ConsoleView.Find("UIPersonCard/mDynamicNode/scroll/contentTf").transform;
            // Counts only the active rows under the list, reading the text of each; inactive
            // children are not counted.
            string[] Shown() => list.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.Find("mTextInput").GetComponent<Text>().text).ToArray();
            // User 2 now has 21 moments. The first page shows 20, and the drags load the second
            // page, which holds only the older "View from the hill" as the 21st row.
            Assert.True(Until(() => Shown().Length == 20));
            for (int i = 0; i < 3; i++) ConsoleView.Execute("drag 540 400 540 1500");
            Assert.True(Until(() => Shown().Length == 21 && Shown()[20] == "View from the hill"));
        }

        [Fact]
        public void R6_R9_RecommendationsBySexAndReportingAUser()
        {
            // Ming's recommendations list Hong. Sorting by male pops the nobody-nearby message and
            // empties the list, and sorting by female brings the row back.
            Start();
            WeChat("seed-1", "Ming");
            Click("UIMainBottom/mBottom/mBtnMessage");
            Click("UIMainMessage/mBtnRecommend");
            const string Item = "UIMainMessage/plRecommend/content/nearbyItem(Clone)";
            Assert.True(Until(() => ConsoleView.Show().Contains(Item + " [button] \"Hong")));
            Click("UIMainMessage/plRecommend/btnSort");
            Click("UIMainMessage/plRecommend/plSort/btnMale");
            Assert.True(Pops("附近5km是无人区哦"));
            Assert.DoesNotContain(Item, ConsoleView.Show());
            Click("UIMainMessage/plRecommend/btnSort");
            Click("UIMainMessage/plRecommend/plSort/btnFemale");
            Assert.True(Until(() => ConsoleView.Show().Contains(Item)));

            Click(Item);
            Assert.True(Until(() => Shows("UIPersonCard")));
            Click("UIPersonCard/mBtnReport");
            // The report panel's toggle named 2 is labelled "Offensive content"; that name is the
            // report_type the server stores.
            Assert.True(Until(() => ConsoleView.Show().Contains("UICTipsOffPanel/mTogGroup/2 [toggle off] \"Offensive content\"")));
            Click("UICTipsOffPanel/mTogGroup/2");
            ConsoleView.Type(ConsoleView.Find("UICTipsOffPanel/mInputFiled"), "rude");
            Click("UICTipsOffPanel/mSubmitBtn");
            Assert.True(Pops("Report received"));
            lock (server.State)
            {
                // The first stored report records the request path, reporter 1, reported user 2,
                // type 2 and the typed text.
                var report = server.State["reports"][0];
                Assert.Equal(new[] { "/api/reportUser", "1", "2", "2", "rude" },
                    new[] { "path", "user_id", "be_report_user_id", "report_type", "report_content" }.Select(k => S(report[k])));
            }
        }

        [Fact]
        public void R9_WithNobodyNearbyTheRecommendationsPopAndTheWaitCircleCloses()
        {
            Start();
            WeChat("seed-1", "Ming");
            // With user 2 removed from the server there is nobody to recommend. The popup must
            // appear and the wait circle must be closed.
            lock (server.State) server.State["users"].AsObject().Remove("2");
            Click("UIMainBottom/mBottom/mBtnMessage");
            Click("UIMainMessage/mBtnRecommend");
            Assert.True(Pops("附近5km是无人区哦"));
            Assert.False(Shows("UIWaitCircle"));
        }

        [Fact]
        public void R8_R9_NearbyPeopleAreListedWhileNearbyIsOnInPrivacy()
        {
            // Ann sorts the message pane by nearby people; the entry with the "#2" suffix is Hong,
            // and tapping her image opens the card of ID 2.
            Start();
            WeChat("wx-a", "Ann");
            Click("UIMainBottom/mBottom/mBtnMessage");
            Click("UIMainMessage/plMessage/btnNearbySort");
            const string Person = "UIMainMessage/plMessage/scrollView/nearbyContent/personItem(Clone)#2/texts";
            Assert.True(Until(() => ConsoleView.Find(Person + "/name1") != null));
            Assert.Equal("Hong", Text(Person + "/name1"));
            Click(Person + "/btnImage");
            Assert.True(Until(() => Shows("UIPersonCard") && Text("UIPersonCard/mID") == "ID: 2"));
            Click("UIPersonCard/mBtnBack");
            Assert.True(Until(() => !Shows("UIPersonCard"))); // it closes 0.2 s later, and would close the next card then

            // A friend added from a recommendation's card leaves the recommendations listed.
            Click("UIMainMessage/mBtnRecommend");
            const string Item = "UIMainMessage/plRecommend/content/nearbyItem(Clone)#2";
            Assert.True(Until(() => ConsoleView.Show().Contains(Item + " [button] \"Hong")));
            Engine.Run(1); // a new row takes clicks from its Start, the frame after it is drawn
            Click(Item);
            Assert.True(Until(() => Shows("UIPersonCard")));
            Click("UIPersonCard/addBtn/mBtnAddFriend");
            Assert.True(Pops("添加好友成功"));
            // After adding Hong from her recommendation card, the recommendations still list her.
            // The location-off popup checked at the end of this test is not shown here.
            Assert.True(Until(() => ConsoleView.Show().Contains(Item + " [button] \"Hong")));
            Assert.DoesNotContain("未开启定位", ConsoleView.Show());
            Click("UIPersonCard/mBtnBack");

            Settings();
            Click("UISet/mBtnRows/privacy");
            // With Nearby switched off in Privacy, the nearby sort pops the location-off message
            // instead of listing people.
            ConsoleView.Toggle(ConsoleView.Find("UISetPrivacy/mNearbyToggle"), false);
            Click("UISetPrivacy/mBtnBack");
            Click("UISet/mBtnBack");
            Click("UIMainBottom/mBottom/mBtnMessage");
            Click("UIMainMessage/mBtnMessage");
            Click("UIMainMessage/plMessage/btnNearbySort");
            Assert.True(Pops("未开启定位"));
        }

        [Fact]
        public void R10_R11_R12_TheIMOpensTheTappedUsersCardAndChatsAreCleared()
        {
            Start();
            WeChat("seed-1", "Ming");
            // Waits until the IM has logged in as user 1 before opening a chat.
            Assert.True(Until(() => Singleton<TIMMa>.I.GetID() == "1"));
            FriendCard();
            Click("UIPersonCard/sendBtn/mBtnSendMsg");
            Click("UIPersonCard/mBtnBack");
            Engine.RunSeconds(1);

            // Fires the IM SDK's native OnShowDetials callback for user 2, which opens that user's
            // card; a card opened this way has no send-message button.
            ConsoleView.Execute("native ImSDK OnShowDetials 2");
            Assert.True(Until(() => Shows("UIPersonCard") && Text("UIPersonCard/mID") == "ID: 2"));
            Assert.DoesNotContain("mBtnSendMsg", ConsoleView.Show());

            Settings();
            Click("UISet/mBtnRows/chat");
            Click("UIMessage/mBtnConfirm");
            // Clearing chats from Settings sends /api/cleanImMessage as user 1.
            Assert.True(Until(() => { lock (server.State) return server.Requests.Any(r => r.Path == "/api/cleanImMessage" && r.Me == "1"); }));
        }
    }
}
