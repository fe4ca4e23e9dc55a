/*
 * Game-room tests for the Me tab's room screen, run against the test server. The constructor runs
 * before each test: it starts the app, logs Ming in and opens the room list. The Create helper
 * walks the creation flow up to the success screen. Rows reduces the console screen to the room
 * list's lines. Tests check the list text, which game host each request went to, the web game's
 * URL, popups for room numbers, and the server's rooms after a delete.
 */
using System.Linq;
using Player;
using TorroNia;
using UnityEngine;
using Xunit;
using static ServerStub.Server;
using static Game.Tests.TestWorld;

namespace Game.Tests
{
    /// <summary>Game rooms: my rooms, create, the web game, join by number, delete (JOBS.md G1–G5).</summary>
    [Collection("engine")]
    public class RoomTests : ServerTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins on UICreateGameRoom with
        /// a fresh start and Ming logged in.
        /// </summary>
        public RoomTests()
        {
            Start();
            WeChat("seed-1", "Ming");
            Click("UIMainBottom/mBottom/mBtnMe");
            Click("UIMainMe/room/btnRow");
        }

        /// <summary>Create → (the game of the toggle) → name → Next, up to the success screen.</summary>
        static void Create(string toggle, string name)
        {
            Click("UICreateGameRoom/mBtnCreate");
            Click("UICreateGameRoomOption/mBtnGameType");
            Click("UICreateGameRoomOption/mGameTypePlane/tg/" + toggle);
            Click("UICreateGameRoomOption/mBtnConfirmGame");
            ConsoleView.Type(ConsoleView.Find("UICreateGameRoomOption/mRoomName"), name);
            Click("UICreateGameRoomOption/mBtnNextStep");
            // Create ends on the success screen with the option screen still open below it, so
            // callers click Back twice to reach the list.
            Assert.True(Engine.RunUntil(() => Shows("UICreateGameRoomSuccess"), 10));
        }

        /// <summary>
        /// Keeps only the console lines that belong to the room list's rows, joined by newlines, so
        /// the list can be compared as one string.
        /// </summary>
        static string Rows() => string.Join("\n", ConsoleView.Show().Split('\n').Where(l => l.Contains("UICreateGameRoom/mContent/")));

        [Fact]
        public void G1_G2_RoomsOfBothGamesAreCreatedAndListedWithTheirGame()
        {
            Create("1", "Quiz");
            Assert.Equal("书山题海", Text("UICreateGameRoomOption/mGameType"));
            Click("UICreateGameRoomSuccess/mBtnBack");
            Create("2", "Chess");
            Assert.Equal("五子棋", Text("UICreateGameRoomOption/mGameType"));
            Click("UICreateGameRoomSuccess/mBtnBack");
            Click("UICreateGameRoomOption/mBtnBack");

            Assert.True(Engine.RunUntil(() => Rows().Contains("Chess"), 10));
            // The server numbers new rooms after its existing room 1001, so the two rooms created
            // get 1002 and 1003, listed in creation order.
            Assert.Equal("  UICreateGameRoom/mContent/row [button] \"Quiz | ID: 1002 | 等待中 | 书山学海\"\n"
                + "  UICreateGameRoom/mContent/row(Clone) [button] \"Chess | ID: 1003 | 等待中 | 五子棋\"", Rows());
            lock (server.State)
                Assert.Equal(new[] { "uquestion", "ufive" }, server.Requests.Where(r => r.Path == "/room/createRoom").Select(r => r.Host.Split('.')[0]));
        }

        [Fact]
        public void G1_G2_ANameWithSignsIsKeptAndMyRoomsAreAskedWithAQuery()
        {
            Create("1", "Tom & Jerry #1");
            Click("UICreateGameRoomSuccess/mBtnBack");
            Click("UICreateGameRoomOption/mBtnBack");
            Assert.True(Engine.RunUntil(() => Rows().Contains("\"Tom & Jerry #1 | ID: 1002"), 10), Rows());
            var http = SingletonMono<Ma.HTTPMa>.I;
            Singleton<Ma.GameModuleMa>.I.GetRoomList();
            // GetRoomList queues its request in HTTPMa, and the entry at addIndex - 1 is the one
            // just added, so its URI shows the path and that user_id=1 comes first in the query.
            var uri = http.responseAry[http.addIndex - 1].request.Uri;
            Assert.Equal("/api/myGame", uri.AbsolutePath);
            Assert.StartsWith("?user_id=1&", uri.Query);
        }

        [Fact]
        public void G3_TheWebGameOfTheNewRoomOpensAndTheBackKeyClosesIt()
        {
            Create("2", "Chess");
            Click("UICreateGameRoomSuccess/mBtnCenter");
            Assert.Equal("1002", Text("UICreateGameRoomSuccess/mRoomID"));
            // The web view opens the game host with the user id, login token, new room id and
            // type=android in its query.
            Assert.Equal($"http://ufive.gamehost.example:8305/room/play?userid=1&token={Singleton<PlayerMa>.I.token}&roomId=1002&type=android",
                Assert.Single(ConsoleView.WebViews()).Url);
            ConsoleView.Execute("key Escape");
            Assert.Empty(ConsoleView.WebViews());
        }

        [Fact]
        public void G4_ARoomNumberThatExistsIsAcceptedAndAnotherPopsTheServersMessage()
        {
            Click("UICreateGameRoom/mBtnSearch");
            ConsoleView.Type(ConsoleView.Find("UISearchRoom/mInputRoomId"), "1001");
            Click("UISearchRoom/mBtnAffirm");
            // Room 1001 already exists on the server, so after 30 frames no popup is shown; 4242
            // makes the server answer with its message.
            Engine.Run(30);
            Assert.DoesNotContain("== POP", ConsoleView.Show());
            ConsoleView.Type(ConsoleView.Find("UISearchRoom/mInputRoomId"), "4242");
            Click("UISearchRoom/mBtnAffirm");
            Assert.True(Engine.RunUntil(() => ConsoleView.Show().Contains("== POP \"No such room\""), 10));
        }

        [Fact]
        public void G5_ADeletedRoomIsGoneFromTheServer()
        {
            Create("1", "Quiz");
            Singleton<Ma.GameModuleMa>.I.DeleteRoom(1, "1002");
            // The wait ends once no room on the server has room_id "1002".
            Assert.True(Engine.RunUntil(() => { lock (server.State) return server.State["rooms"].AsArray().All(r => S(r["room_id"]) != "1002"); }, 10));
        }
    }
}
