/*
 * Drives the game's moments screens end to end against the stub server: each test clicks through
 * the UI with ConsoleView, steps the engine, and then checks both what is drawn and what the
 * server stored. Discover and Settle bring the seeded user to a loaded square feed. Publish and
 * Pick drive the publish screen and its pickers, and AddMoments seeds extra rows on the server.
 * Mp4, Box and Be build a bare MP4 header for the video picker. Every read or change of the stub's
 * state, requests or files happens under the lock on server.State. Some tests keep that lock while
 * they click, so that several requests are made before any reply.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Player;
using TorroNia;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static ServerStub.Server;
using static Game.Tests.TestWorld;

namespace Game.Tests
{
    /// <summary>Moments: feeds, publish with the phone's pickers, likes, comments, reports, delete, viewers (JOBS.md M1–M11, D2).</summary>
    [Collection("engine")]
    public class MomentsTests : ServerTest
    {
        /// <summary>
        /// The first row of the square feed. Later rows are the same path with a "#n" suffix, built
        /// by Row.
        /// </summary>
        const string Square = "UIMommentsPage/panelSquare/tfContent/itemPerfab(Clone)";
        /// <summary>
        /// The first row of the Dynamic tab on a person card. CardList is the parent that holds all
        /// such rows.
        /// </summary>
        const string Card = "UIPersonCard/mDynamicNode/scroll/contentTf/mMomment(Clone)";
        const string CardList = "UIPersonCard/mDynamicNode/scroll/contentTf";

        /// <summary>
        /// Rows count from 1, and the first clone has no suffix: Row(Square, 1) is Square itself,
        /// while Row(Square, 2) is Square + "#2".
        /// </summary>
        static string Row(string list, int n) => n == 1 ? list : list + "#" + n;

        /// <summary>
        /// Passes 10 as the limit to Engine.RunUntil and returns whether the condition became true,
        /// so callers must assert on the result for a timeout to fail the test.
        /// </summary>
        static bool Until(Func<bool> condition) => Engine.RunUntil(condition, 10);

        /// <summary>The texts of the rows shown in a list, in order.</summary>
        static string[] Rows(string list) => ConsoleView.Find(list).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.Find("mTextInput").GetComponent<Text>().text).ToArray();

        /// <summary>
        /// True once the stub has recorded any request to this path, whatever its reply. The list
        /// is read under the state lock like every other stub read here.
        /// </summary>
        bool Sent(string path)
        {
            lock (server.State) return server.Requests.Any(r => r.Path == path);
        }

        /// <summary>
        /// Returns the most recently added stored moment with exactly this content, or null.
        /// Deletion tests rely on the null, and Moment("") finds a moment published with no text.
        /// </summary>
        JsonNode Moment(string content)
        {
            lock (server.State) return server.State["moments"].AsArray().LastOrDefault(m => S(m["content"]) == content);
        }

        /// <summary>The seeded user 1 (Ming) on the Discover tab, the square feed loaded.</summary>
        void Discover()
        {
            // Starts the game and logs in as the seeded user 1 before opening the Discover tab.
            Start();
            WeChat("seed-1", "Ming");
            Click("UIMainBottom/mBottom/mBtnDiscover");
            // Waits for the first square row's text, and prints the console view as the failure
            // message if it never appears.
            Assert.True(Until(() => ConsoleView.Find(Square + "/mTextInput") != null), ConsoleView.Show());
            Settle();
        }

        /// <summary>The wait circle closes a second later, and closing it reloads the feed on top.</summary>
        void Settle()
        {
            // Runs 1.5 seconds of engine time, longer than the wait circle stays up. It then waits
            // for the first square row to be active again after the reload the closing circle
            // triggers.
            Engine.RunSeconds(1.5f);
            Assert.True(Until(() => ConsoleView.Find(Square).activeSelf));
        }

        /// <summary>A file on this machine for the phone's pickers.</summary>
        internal static string File(string name, byte[] data)
        {
            // The folder sits beside persistentDataPath, with "-media" added to the name.
            // CreateDirectory leaves an existing folder alone, and a second file with the same
            // name overwrites the first. The full path is what the "pick" console command expects.
            var dir = Directory.CreateDirectory(Application.persistentDataPath + "-media").FullName;
            System.IO.File.WriteAllBytes(Path.Combine(dir, name), data);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// Encodes a new texture of the given size, so a picked photo decodes back to this width
        /// and height. Tests use those sizes to tell the uploaded photos apart.
        /// </summary>
        static byte[] Png(int width, int height) => new Texture2D(width, height).EncodeToPNG();

        /// <summary>An MP4 header only: the movie header box with a timescale of 1000.</summary>
        internal static byte[] Mp4(int seconds) => Box("ftyp", Encoding.ASCII.GetBytes("isom"), new byte[4])
            .Concat(Box("moov", Box("mvhd", new byte[12], Be(1000), Be(seconds * 1000), new byte[80]))).ToArray();

        /// <summary>
        /// An MP4 box whose first four bytes are its big-endian total size: the 8 bytes of size and
        /// type plus the body. For example, Box("ftyp", "isom", four zero bytes) has a size of 16.
        /// In Mp4, the mvhd body is 12 bytes of version, flags and times, then the timescale 1000,
        /// then a duration of seconds × 1000, then 80 bytes of padding. Mp4(3) therefore describes
        /// 3000 / 1000 = 3 seconds.
        /// </summary>
        static byte[] Box(string type, params byte[][] body) =>
            Be(8 + body.Sum(b => b.Length)).Concat(Encoding.ASCII.GetBytes(type)).Concat(body.SelectMany(b => b)).ToArray();

        /// <summary>
        /// On a little-endian machine BitConverter puts the low byte first. Reversing the array
        /// gives the big-endian order that MP4 fields use, so 1000 becomes 00 00 03 E8.
        /// </summary>
        static byte[] Be(int v) => BitConverter.GetBytes(v).Reverse().ToArray();

        /// <summary>
        /// The picker panel must already be open through mBtnAdd, because a pick with no open
        /// picker throws. The three engine runs let the image load into its thumbnail before the
        /// next step.
        /// </summary>
        void Pick(string button, string name, int width, int height)
        {
            Click("UIPublish/mBottomContent/" + button);
            ConsoleView.Execute("pick " + File(name, Png(width, height)));
            Engine.Run(3);
        }

        /// <summary>Moments 3 to last by user 2 (Hong), or one moment of user 1 with a video.</summary>
        void AddMoments(int last, string video = null)
        {
            // Ids start at 3, just after the seeded moments. Without a video, each added moment
            // belongs to user 2 and reads "Moment i". With a video argument, even an empty one,
            // the call adds a single moment 3 for user 1 reading "My clip", so only AddMoments(3,
            // …) makes sense. The lock is held across the whole loop.
            lock (server.State)
                for (int i = 3; i <= last; i++)
                    server.State["moments"].AsArray().Add(new JsonObject
                    {
                        ["dynamic_id"] = i, ["user_id"] = video == null ? "2" : "1", ["content"] = video == null ? "Moment " + i : "My clip",
                        ["create_time"] = "2026-12-03 10:00:00", ["picture_text"] = new JsonArray(), ["video_text"] = video ?? ""
                    });
        }

        void Publish(Action pick)
        {
            // Opens the publish screen and its picker panel, runs the caller's picks, and
            // publishes. It waits until the screen closes, which means the server has answered,
            // and then lets the feed reload.
            Click("UIMommentsPage/btnPublish");
            Click("UIPublish/mDropContent/mChooseContent/mBtnAdd");
            pick();
            Click("UIPublish/mBtnPublish");
            Assert.True(Until(() => !Shows("UIPublish")), ConsoleView.Show());
            Settle();
        }

        [Fact]
        public void M5_D2_PublishTwoPhotosThenAVideoAndAnEmptyMomentIsRefused()
        {
            // Publishing with no text, photo or video shows the refusal popup and sends no release
            // request. A pick before the picker panel is opened throws.
            Discover();
            Click("UIMommentsPage/btnPublish");
            Click("UIPublish/mBtnPublish");
            Assert.Contains("== POP \"至少发布内容，照片，视频中的一条数据\"", ConsoleView.Show());
            Assert.False(Sent("/api/releaseDynamic"));
            Assert.Throws<InvalidOperationException>(() => ConsoleView.Execute("pick " + File("a.png", Png(4, 4))));

            ConsoleView.Type(ConsoleView.Find("UIPublish/mContentInput"), "Two photos");
            Click("UIPublish/mDropContent/mChooseContent/mBtnAdd");
            // Photos come from the album and the camera in turn. Thumbnails are named 0, 1, 2 in
            // pick order, with the add button last. The height of 48 shows that thumbnail 0 is the
            // 64×48 hill photo.
            Pick("mBtnOpenAlbum", "hill.png", 64, 48);
            Pick("mBtnCamera", "sea.png", 32, 32);
            Pick("mBtnOpenAlbum", "sky.png", 16, 16);
            Assert.Equal(new[] { "0", "1", "2", "mBtnAdd" }, ConsoleView.Find("UIPublish/mDropContent/mChooseContent").transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal(48, ConsoleView.Find("UIPublish/mDropContent/mChooseContent/0/img").GetComponent<RawImage>().texture.height);
            // A thumbnail's delete takes its own photo out of the draft.
            Click("UIPublish/mDropContent/mChooseContent/0");
            // Thumbnail 0 was removed, so only the 32-wide and 16-wide photos should be uploaded,
            // in pick order.
            Click("UIPublish/mBtnPublish");
            Assert.True(Until(() => !Shows("UIPublish")));
            // Each stored picture link's path keys the stub's uploaded files. Decoding those bytes
            // gives back the picked widths. The Select is lazy, so it runs inside Assert.Equal,
            // and each step takes the lock itself.
            var uploaded = Moment("Two photos")["picture_text"].AsArray().Select(p =>
            {
                var t = new Texture2D(2, 2);
                lock (server.State) Assert.True(t.LoadImage(server.Files[new Uri(S(p)).AbsolutePath]));
                return t.width;
            });
            Assert.Equal(new[] { 32, 16 }, uploaded);

            // A 3-second header, for which the preview player is expected to report 90 frames.
            var clip = File("clip.mp4", Mp4(3));
            Publish(() =>
            {
                Click("UIPublish/mBottomContent/mBtnVideo");
                ConsoleView.Execute("pick " + clip);
                Assert.True(Until(() => ConsoleView.Find("UIPublish/mDropContent/mChooseContent/0")?.GetComponent<VideoPlayer>().isPlaying == true));
                Assert.Equal(90ul, ConsoleView.Find("UIPublish/mDropContent/mChooseContent/0").GetComponent<VideoPlayer>().frameCount);
            });
            // The video moment has no text, so Moment("") finds it. Its uploaded bytes must equal
            // the picked file exactly.
            var video = new Uri(S(Moment("")["video_text"])).AbsolutePath;
            lock (server.State) Assert.Equal(System.IO.File.ReadAllBytes(clip), server.Files[video]);
            // After the reload, the new video moment of user 1 is on top and the photo moment is
            // second.
            Assert.True(Until(() => Text(Square + "/mUserName") == "Ming" && Text(Row(Square, 2) + "/mTextInput") == "Two photos"));
        }

        [Fact]
        public void M5_D2_PhotosAroundAVideoAndEachThumbnailRemovesItsOwnPick()
        {
            // Photo, video, photo makes thumbnails 0, 1 and 2. Tapping thumbnail 1 must drop the
            // video alone, leaving an empty video link and both photos.
            Discover();
            Publish(() =>
            {
                ConsoleView.Type(ConsoleView.Find("UIPublish/mContentInput"), "Mixed");
                Pick("mBtnOpenAlbum", "a.png", 20, 10);
                Click("UIPublish/mBottomContent/mBtnVideo");
                ConsoleView.Execute("pick " + File("clip.mp4", Mp4(2)));
                Engine.Run(3);
                Pick("mBtnOpenAlbum", "b.png", 30, 10);
                Click("UIPublish/mDropContent/mChooseContent/1");
            });
            Assert.Equal(("", 2), (S(Moment("Mixed")["video_text"]), Moment("Mixed")["picture_text"].AsArray().Count));
        }

        [Fact]
        public void P4_D2_TheAvatarIsUploadedAndShownAndAPickGoesOnlyToTheScreenThatShows()
        {
            // Opens the self-settings screen by way of the Me page and the own card, then picks an
            // 8×6 avatar.
            Start();
            WeChat("seed-1", "Ming");
            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainMe/card/btnRow");
            Click("UIPersonCard/mBtnDetail");
            Click("UISelfSet/mBtnHeadImg");
            ConsoleView.Execute("pick " + File("me.png", Png(8, 6)));
            Assert.True(Until(() => Sent("/api/userInfoUpd")));
            // The new avatar is kept by the server and shown on the Me page ("headImgUpd").
            Assert.True(Until(() => ConsoleView.Find("UIMainMe/mHead").GetComponent<RawImage>().texture?.width == 8));
            lock (server.State)
            {
                // The server's head image link must match the player's cached user record, and the
                // stored file must decode to the picked height of 6.
                var url = S(server.User("1")["headImg"]);
                Assert.Equal(url, Singleton<PlayerMa>.I.user.headImg);
                // If LoadImage fails, the expression yields 0, so a bad upload fails the assertion
                // instead of throwing.
                Assert.Equal(6, new Texture2D(2, 2) is var t && t.LoadImage(server.Files[new Uri(url).AbsolutePath]) ? t.height : 0);
            }
            Click("UISelfSet/mBtnBack");

            // A photo picked on the publish screen while the settings screen is closed must not
            // trigger a second avatar upload. After 30 extra runs, exactly one userInfoUpd request
            // with files may exist.
            Click("UIMainBottom/mBottom/mBtnDiscover");
            Click("UIMommentsPage/btnPublish");
            Click("UIPublish/mDropContent/mChooseContent/mBtnAdd");
            Click("UIPublish/mBottomContent/mBtnOpenAlbum");
            ConsoleView.Execute("pick " + File("post.png", Png(8, 8)));
            Assert.True(Until(() => ConsoleView.Find("UIPublish/mDropContent/mChooseContent/0") != null));
            Engine.Run(30);
            lock (server.State) Assert.Single(server.Requests, r => r.Path == "/api/userInfoUpd" && r.Files.Count > 0);
        }

        [Fact]
        public void M1_M4_TheFeedsShowNewestFirstAndALikeTogglesOnTheServer()
        {
            Discover();
            // The newest moment, from user 2 with one like, is first. The older seeded moment is
            // second, and the nearby feed shows no second row.
            Assert.Equal(("Hong", "View from the hill", "1"), (Text(Square + "/mUserName"), Text(Square + "/mTextInput"), Text(Square + "/mBtnLike/mLikeNum")));
            Assert.Equal("First day here", Text(Row(Square, 2) + "/mTextInput"));
            Assert.Null(ConsoleView.Find("UIMommentsPage/panelNearby/tfContent/itemPerfab(Clone)#2"));

            // Liking moment 1 as user 1 shows 1 and adds a like record. A second tap shows 0 and
            // removes every like on that moment.
            Click(Row(Square, 2) + "/mBtnLike");
            Assert.True(Until(() => Text(Row(Square, 2) + "/mBtnLike/mLikeNum") == "1"));
            lock (server.State) Assert.Contains(server.State["likes"].AsArray(), l => S(l["dynamic_id"]) == "1" && S(l["user_id"]) == "1");
            Click(Row(Square, 2) + "/mBtnLike");
            Assert.True(Until(() => Text(Row(Square, 2) + "/mBtnLike/mLikeNum") == "0"));
            lock (server.State) Assert.DoesNotContain(server.State["likes"].AsArray(), l => S(l["dynamic_id"]) == "1");
        }

        [Fact]
        public void M1_ADragUpAtTheBottomOfTheSquareLoadsTheNextPage()
        {
            // 23 added plus 2 seeded makes 25 moments. The first page draws 20 rows, ids 25 down
            // to 6, and the drag loads the last 5. Row 21 is therefore Moment 5 and row 25 is the
            // oldest seeded moment.
            AddMoments(25);
            Discover();
            Assert.Equal(20, ConsoleView.Find("UIMommentsPage/panelSquare/tfContent").transform.childCount);
            ConsoleView.Execute("drag 540 400 540 1500");
            Assert.True(Until(() => ConsoleView.Find("UIMommentsPage/panelSquare/tfContent").transform.childCount == 25));
            Assert.Equal(("Moment 25", "Moment 5", "First day here"), (Text(Square + "/mTextInput"), Text(Row(Square, 21) + "/mTextInput"), Text(Row(Square, 25) + "/mTextInput")));
        }

        [Fact]
        public void M1_TwoNextPagesAskedBeforeEitherReplyAreKeptUnderTheirOwnPages()
        {
            // 43 added plus 2 seeded makes 45 moments. Page 2 starts at Moment 25 and page 3 at
            // Moment 5. Both drags happen under the lock, so each reply must be filed under the
            // page that asked for it, whatever order the replies arrive in.
            AddMoments(45);
            Discover();
            lock (server.State)
            {
                ConsoleView.Execute("drag 540 400 540 1500");
                Engine.RunSeconds(3.5f);
                ConsoleView.Execute("drag 540 400 540 1500");
            }
            var pages = Singleton<MommentsMa>.I.squareData;
            Assert.True(Until(() => pages.ContainsKey(2) && pages.ContainsKey(3)));
            Assert.Equal(("Moment 25", "Moment 5"), (pages[2][0].content, pages[3][0].content));
        }

        [Fact]
        public void M1_TheFollowButtonOfAStrangersMomentOpensTheirCard()
        {
            // With no friends, the author of the top moment is a stranger, so the follow button
            // shows and leads to their card.
            lock (server.State) server.State["friends"].AsArray().Clear();
            Discover();
            Click(Square + "/mBtnConcern");
            Assert.True(Until(() => Shows("UIPersonCard")));
            Assert.Equal("Hong", Text("UIPersonCard/mName"));
        }

        [Fact]
        public void M1_AReusedRowShowsOnlyThePicturesOfItsNewMoment()
        {
            Discover();
            // Moment 3 with three photos, then moment 4 with two. Switching tabs reloads the
            // square, so each new moment takes over the first row.
            for (int n = 3; n >= 2; n--)
            {
                lock (server.State)
                    server.State["moments"].AsArray().Add(new JsonObject
                    {
                        ["dynamic_id"] = 6 - n, ["user_id"] = "2", ["content"] = n + " photos", ["create_time"] = "2026-12-03 10:00:00", ["video_text"] = "",
                        ["picture_text"] = new JsonArray(Enumerable.Range(1, n).Select(i => (JsonNode)("http://img.social.example/" + i + ".png")).ToArray())
                    });
                Click("UIMainBottom/mBottom/mBtnMe");
                Click("UIMainBottom/mBottom/mBtnDiscover");
                Assert.True(Until(() => Text(Square + "/mTextInput") == n + " photos"));
                Settle();
            }
            // The reused row must show the second picture and hide the third slot left over from
            // the three-photo moment.
            Assert.True(ConsoleView.Find(Square + "/mImgContent/img#2").activeSelf);
            Assert.False(ConsoleView.Find(Square + "/mImgContent/img#3").activeSelf);
        }

        [Fact]
        public void M2_M3_ACommentFromTheCardAndOneFromTheDetailReachTheServerAndTheList()
        {
            Discover();
            Click(Square + "/mBtnComment");
            Click("UIMainBottom/goComment/mSendBtn");
            // Sending an empty comment shows a popup. The popup text is quoted because the popup
            // marker is left out of the check.
            Assert.Contains("\"评论内容不能为空！\"", ConsoleView.Show());
            ConsoleView.Type(ConsoleView.Find("UIMainBottom/goComment/mInputField"), "Great view");
            // The field is emptied at once, so a second tap before the reply sends nothing.
            lock (server.State)
            {
                Click("UIMainBottom/goComment/mSendBtn");
                Click("UIMainBottom/goComment/mSendBtn");
            }
            // The seeded comment plus one new comment makes 2. The second tap therefore sent
            // nothing, and the comment bar closes.
            Assert.True(Until(() => Text(Square + "/mBtnComment/mCommentNum") == "2"));
            Assert.False(Shows("UIMainBottom/goComment"));

            // The detail lists the two existing comments, then a third after sending. The newest
            // is drawn first.
            Click(Square + "/mBtnDetail1");
            Assert.True(Until(() => ConsoleView.Find("UIDetailMomment/commentScroll/content/scrollItemGo(Clone)#2") != null));
            ConsoleView.Type(ConsoleView.Find("UIDetailMomment/inputF"), "Where is it?");
            Click("UIDetailMomment/sendBtn");
            Assert.True(Until(() => ConsoleView.Find("UIDetailMomment/commentScroll/content/scrollItemGo(Clone)#3") != null));
            Assert.Equal("Where is it?", Text("UIDetailMomment/commentScroll/content/scrollItemGo(Clone)/contentTxt"));
            Assert.Equal("View from the hill", Text("UIDetailMomment/perMoment/mTextInput"));
            lock (server.State)
            {
                // The server keeps the comments on moment 2 in arrival order, and every comment
                // request carries user 1's id.
                Assert.Equal(new[] { "Nice view", "Great view", "Where is it?" }, server.State["comments"].AsArray()
                    .Where(c => S(c["dynamic_id"]) == "2").Select(c => S(c["content"])));
                Assert.All(server.Requests.Where(r => r.Path == "/api/dynamicComment"), r => Assert.Equal("1", r.First("user_id")));
            }
        }

        [Fact]
        public void M6_AMomentIsReportedToDynamicReportAndAUserToReportUser()
        {
            Discover();
            // A moment report picks reason toggle 2, adds text and goes through the moment's menu.
            // A user report from the card submits with no choice and no text.
            Click(Square + "/mBtnOther");
            Click("UIMainBottom/goTipsOff/tipsOffBtn");
            Assert.True(Until(() => ConsoleView.Find("UICTipsOffPanel/mTogGroup/2") != null));
            Click("UICTipsOffPanel/mTogGroup/2");
            ConsoleView.Type(ConsoleView.Find("UICTipsOffPanel/mInputFiled"), "Rude");
            Click("UICTipsOffPanel/mSubmitBtn");
            Assert.True(Until(() => ConsoleView.Show().Contains("== POP \"Report received\"")));
            Settle();

            Click(Square + "/mBtnHead");
            Assert.True(Until(() => Shows("UIPersonCard")));
            Click("UIPersonCard/mBtnReport");
            Click("UICTipsOffPanel/mSubmitBtn");
            Assert.True(Until(() => { lock (server.State) return server.State["reports"].AsArray().Count == 2; }));
            // Each stored report is joined as path, reported user, report type and content. Both
            // should name user 2 with type 2, and only the moment report should carry the text.
            lock (server.State)
                Assert.Equal(new[] { "/api/dynamicReport 2 2 Rude", "/api/reportUser 2 2 " }, server.State["reports"].AsArray()
                    .Select(r => string.Join(" ", new[] { "path", "be_report_user_id", "report_type", "report_content" }.Select(k => S(r[k])))));
        }

        /// <summary>Own card, Dynamic tab.</summary>
        void MyMoments()
        {
            // Opens the player's own card from the Me page and waits for the first Dynamic row.
            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainMe/card/btnRow");
            Click("UIPersonCard/mBtnDynamic");
            Assert.True(Until(() => ConsoleView.Find(Card + "/mTextInput") != null));
        }

        [Fact]
        public void M7_DeletingAnOwnMomentOnTheCardRemovesItFromTheServerAndTheList()
        {
            Discover();
            // A text-only moment from user 1 shows first on the own card and can be deleted from
            // its menu.
            Publish(() => ConsoleView.Type(ConsoleView.Find("UIPublish/mContentInput"), "Delete me"));
            MyMoments();
            Assert.Equal("Delete me", Rows(CardList)[0]);
            Click(Card + "/mBtnOther");
            Click("UIPersonCard/panDelete/btnDelete");
            // The reply shows the card again, on its basic tab.
            Assert.True(Until(() => Moment("Delete me") == null && !ConsoleView.Find("UIPersonCard/mDynamicNode").activeSelf));
            Click("UIPersonCard/mBtnDynamic");
            // Once the deletion is done, the card lists only the seeded moment of user 1, and the
            // square is back to the two seeded moments.
            Assert.True(Until(() => Rows(CardList).SequenceEqual(new[] { "First day here" })));
            Click("UIMainBottom/mBottom/mBtnDiscover");
            Assert.True(Until(() => Rows("UIMommentsPage/panelSquare/tfContent").SequenceEqual(new[] { "View from the hill", "First day here" })));
        }

        [Fact]
        public void M7_M9_TheLegacyDetailDeletesItsOwnMomentWhicheverCardOpenedIt()
        {
            // Adds "My clip" as moment 3 of user 1 with an empty video link. It becomes the own
            // card's first row, ahead of "First day here".
            AddMoments(3, "");
            Discover();
            MyMoments();
            // The detail of "First day here" from the own card, then that of "My clip" from the legacy square.
            Click(Row(Card, 2) + "/mBtnDetail");
            Click("UIMomentDetail/returnBtn");
            Click("UIMainDiscover/mBtnSquare");
            const string Legacy = "UIMainDiscover/mPanels/mSquarePanel/squareScro/mSquareContent/scrollItemGo(Clone)";
            Assert.True(Until(() => ConsoleView.Find(Legacy + "/mTextInput")?.GetComponent<Text>().text == "My clip"));
            Click(Legacy + "/mBtnDetail");
            Click("UIMomentDetail/perMoment/mBtnOther");
            // The sheet object is kept before the delete, so its later closing can be observed.
            var sheet = ConsoleView.Find("UIMomentDetail/deletePan");
            Click("UIMomentDetail/deletePan/btnDelete");
            // The sheet closes on the server's answer.
            Assert.True(Until(() => !sheet.activeSelf));
            // Only the moment whose detail was open is removed. The card's list must also drop it.
            Assert.Null(Moment("My clip"));
            Assert.NotNull(Moment("First day here"));
            Click("UIPersonCard/mBtnDynamic");
            Assert.True(Until(() => Rows(CardList).SequenceEqual(new[] { "First day here" })));
        }

        [Fact]
        public void M9_M10_TheCardsDetailOpensTheImageViewerAtTheTappedPicture()
        {
            Discover();
            Publish(() =>
            {
                // Two photos are published, 30×20 and 10×40, and their heights tell them apart in
                // the viewer.
                Pick("mBtnOpenAlbum", "a.png", 30, 20);
                Pick("mBtnOpenAlbum", "b.png", 10, 40);
            });
            MyMoments();
            // The detail is opened only after the card's second picture has loaded.
            Assert.True(Until(() => ConsoleView.Find(Card + "/mTextInput/imgContent(Clone)/mImgPic(Clone)#2").GetComponent<RawImage>().texture != null));
            Click(Card + "/mBtnDetail");
            Click("UIMomentDetail/perMoment/mTextInput/imgContent(Clone)/mImgPic(Clone)#2");
            Assert.True(Shows("UIImgPanel"));
            // The viewer holds both pictures in order. The content's x offset is checked against
            // the position expected for the tapped second picture.
            Assert.Equal(new[] { 20, 40 }, new[] { "", "#2" }.Select(n => ConsoleView.Find("UIImgPanel/scrollR/content/imgObj(Clone)" + n + "/img").GetComponent<RawImage>().texture.height));
            Assert.Equal(-750, ConsoleView.Find("UIImgPanel/scrollR/content").transform.localPosition.x);
            Click("UIImgPanel/backBtn");
            Assert.False(Shows("UIImgPanel"));
        }

        [Fact]
        public void M11_AVideoMomentPlaysInThePlayerForItsLength()
        {
            // Serves a 2-second header at the path the video moment links to.
            lock (server.State) server.Files["/upload/v.mp4"] = Mp4(2);
            Discover();
            MyMoments();
            // The row that showed the text-only moment shows the new video one at 175 + 300 + a line of 25.
            AddMoments(3, "http://assets.social.example/upload/v.mp4");
            // Switching to basic info and back reloads the Dynamic tab, so the reused first row
            // now shows the video moment.
            Click("UIPersonCard/mBtnBasicInfo");
            Click("UIPersonCard/mBtnDynamic");
            Assert.True(Until(() => Text(Card + "/mTextInput") == "My clip"));
            Assert.Equal(500, ConsoleView.Find(Card).GetComponent<RectTransform>().sizeDelta.y);
            // A detail seen before leaves its children to be destroyed at the end of the frame.
            Click(Row(Card, 2) + "/mBtnDetail");
            Click("UIMomentDetail/returnBtn");
            Click(Card + "/mBtnDetail");
            Assert.Equal("My clip", Text("UIMomentDetail/perMoment/mTextInput"));
            // Two runs let the previous detail's destroyed children go before the video thumbnail
            // is tapped.
            Engine.Run(2);
            Click("UIMomentDetail/perMoment/mTextInput/mImgPic(Clone)");
            Assert.True(Shows("videoPanel"));
            var player = ConsoleView.Find("videoPanel/videoPlay").GetComponent<VideoPlayer>();
            Assert.True(Until(() => player.isPlaying));
            // 2 seconds of header gives 60 frames. After one second the slider sits near the
            // middle. After 2.5 seconds in total the clip has ended.
            Assert.Equal(60ul, player.frameCount);
            Engine.RunSeconds(1);
            Assert.InRange(ConsoleView.Find("videoPanel/playSlider").GetComponent<Slider>().value, 0.3f, 0.7f);
            Engine.RunSeconds(1.5f);
            Assert.False(player.isPlaying);
            Click("videoPanel/backBtn");
            Assert.False(Shows("videoPanel"));
        }

        [Fact]
        public void M8_M10_TheLegacyFeedBehindTheDetailLoadsItsTabsAndPagesAndOpensAPhoto()
        {
            Discover();
            MyMoments();
            Click(Card + "/mBtnDetail");
            Click("UIMomentDetail/returnBtn");
            // Returning from a detail opened on the card lands on the legacy Discover screen.
            Assert.True(Shows("UIMainDiscover"));
            const string Legacy = "UIMainDiscover/mPanels/mFriendPanel/friendScro/mFriendContent/scrollItemGo(Clone)";
            Click("UIMainDiscover/mBtnFriend");
            Assert.True(Until(() => ConsoleView.Find(Row(Legacy, 2)) != null));
            Assert.Equal(("View from the hill", "First day here"), (Text(Legacy + "/mTextInput"), Text(Row(Legacy, 2) + "/mTextInput")));
            // A legacy card's photo opens the viewer on that photo.
            var photo = ConsoleView.Find(Legacy + "/mTextInput/mImgPic(Clone)").GetComponent<RawImage>();
            Assert.True(Until(() => photo.texture != null));
            Click(Legacy + "/mTextInput/mImgPic(Clone)");
            // The viewer must reuse the row's loaded texture object, not a new download.
            Assert.Same(photo.texture, ConsoleView.Find("UIImgPanel/scrollR/content/imgObj(Clone)/img").GetComponent<RawImage>().texture);
            Click("UIImgPanel/backBtn");
            Assert.False(Shows("UIImgPanel"));

            // 20 added plus 2 seeded makes 22. The legacy square draws 20, and three drags load
            // the last 2, the final row being the oldest seeded moment.
            AddMoments(22);
            Click("UIMainDiscover/mBtnSquare");
            const string Squares = "UIMainDiscover/mPanels/mSquarePanel/squareScro/mSquareContent";
            Assert.True(Until(() => ConsoleView.Find(Squares).transform.childCount == 20));
            // Three drags up reach the end of its 20 rows and pull the list past it.
            for (int i = 0; i < 3; i++) ConsoleView.Execute("drag 540 400 540 1500");
            Assert.True(Until(() => ConsoleView.Find(Squares).transform.childCount == 22));
            Assert.Equal("First day here", Text(Squares + "/scrollItemGo(Clone)#22/mTextInput"));
            // Another feed starts again from its first page.
            Click("UIMainDiscover/mBtnFriend");
            // Reopening the friend tab draws its first page again, so the newest added moment is
            // on top.
            Assert.True(Until(() => Rows("UIMainDiscover/mPanels/mFriendPanel/friendScro/mFriendContent").Length == 20));
            Assert.Equal("Moment 22", Text(Legacy + "/mTextInput"));
            // A next page still on its way when another feed is chosen goes to its own feed.
            lock (server.State)
            {
                for (int i = 0; i < 3; i++) ConsoleView.Execute("drag 540 400 540 1500");
                Click("UIMainDiscover/mBtnSquare");
            }
            Assert.True(Until(() => DiscoverMa.I.friendData.allDatas.Count == 22 && Rows(Squares).Length == 20));

            // A comment in the legacy detail goes out under the player's own id.
            Click(Squares + "/scrollItemGo(Clone)/mBtnDetail");
            ConsoleView.Type(ConsoleView.Find("UIMomentDetail/inputF"), "Where?");
            Click("UIMomentDetail/sendBtn");
            Assert.True(Until(() => Sent("/api/dynamicComment")));
            // Exactly one comment request was sent, and it carries user 1's id.
            lock (server.State) Assert.Equal("1", server.Requests.Single(r => r.Path == "/api/dynamicComment").First("user_id"));

            // A bottom tab closes the legacy feed too.
            Click("UIMomentDetail/returnBtn");
            Click("UIMainBottom/mBottom/mBtnMain");
            Assert.False(Shows("UIMainDiscover"));
        }

        [Fact]
        public void M8_ALegacyRowShowingAnotherPhotoIsNotOverwrittenByThePreviousPhotosLateDownload()
        {
            Discover();
            MyMoments();
            Click(Card + "/mBtnDetail");
            Click("UIMomentDetail/returnBtn");
            const string Legacy = "UIMainDiscover/mPanels/mFriendPanel/friendScro/mFriendContent/scrollItemGo(Clone)";
            lock (server.State) server.Files["/upload/x.png"] = Png(30, 20);
            // The redirect rate is global, so the old value is restored in finally, whether or not
            // the test fails.
            int rate = WebRedirect.rate;
            try
            {
                WebRedirect.rate = 50;
                for (int id = 3; id <= 4; id++)
                {
                    lock (server.State)
                        server.State["moments"].AsArray().Add(new JsonObject
                        {
                            ["dynamic_id"] = id, ["user_id"] = "2", ["content"] = "Photo " + id, ["create_time"] = "2026-12-03 10:00:00", ["video_text"] = "",
                            ["picture_text"] = new JsonArray(id == 3 ? "http://assets.social.example/upload/x.png" : "http://img.social.example/moment/2.png")
                        });
                    Click("UIMainDiscover/mBtnSquare");
                    // The square's reply is drawn in whichever feed is shown when it comes, so it is awaited first.
                    Assert.True(Until(() => Rows("UIMainDiscover/mPanels/mSquarePanel/squareScro/mSquareContent").Contains("Photo " + id)));
                    Click("UIMainDiscover/mBtnFriend");
                    Assert.True(Until(() => ConsoleView.Find(Legacy + "/mTextInput")?.GetComponent<Text>().text == "Photo " + id));
                }
                // Photo 3's picture, asked for by the first row before, reaches the second row only.
                Assert.True(Until(() => ConsoleView.Find(Legacy + "#2/mTextInput/mImgPic(Clone)").GetComponent<RawImage>().texture?.width == 30));
                Engine.Run(10);
                Assert.Equal(2, ConsoleView.Find(Legacy + "/mTextInput/mImgPic(Clone)").GetComponent<RawImage>().texture.width);
            }
            finally
            {
                WebRedirect.rate = rate;
            }
        }
    }
}
