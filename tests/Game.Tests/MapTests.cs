/*
 * Exercises the map scenes by sending touches, taps, drags, pinches and presses as console
 * commands and reading position and zoom from the MapController in the scene. The constructor
 * serves files from Assets/Server, where the shop models used later live. EnterMap sets
 * PLAYER_LOCATION, starts, signs in with the seeded account, grants the location permission and
 * waits for the map; HeadFor searches a shop and flies to it; Touch reads a label's screen point
 * back from the console text so later commands can tap it. Most tests begin with EnterMap, then
 * check UI text, coordinates, zoom and the server's request log.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using TencentMap.API;
using TorroNia;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using static ServerStub.Server;
using static Game.Tests.TestWorld;

namespace Game.Tests
{
    /// <summary>The map, through the player's scenes "BaseMap" and "MapBuild", the console's touches and the server
    /// stand-in (JOBS.md MAP1–MAP10, MAP12, C2, C3, D1, S7, S8).</summary>
    [Collection("engine")]
    public class MapTests : ServerTest
    {
        /// <summary>
        /// Latitude, longitude, city, county id and address, the order EnterMap relies on when it
        /// parses the first field as the latitude to wait for.
        /// </summary>
        const string Here = "30.64,104.055,Chengdu,3,Wuhou Road 5";

        public MapTests()
        {
            server.FileRoot = Path.Combine(Root, "Assets", "Server");
        }

        /// <summary>
        /// Looked up on each use, so after a scene change it finds the current controller, or null
        /// when none exists.
        /// </summary>
        static MapController View => UnityEngine.Object.FindObjectOfType<MapController>();

        static bool Until(Func<bool> condition) => Engine.RunUntil(condition, 10);

        static bool ShowsText(string text) => ConsoleView.Show().Contains(text);

        /// <summary>Home as the seeded superman "Ming", then the map, the location permission granted on asking.</summary>
        void EnterMap(string location = Here)
        {
            Environment.SetEnvironmentVariable("PLAYER_LOCATION", location);
            Start();
            WeChat("seed-1", "Ming");
            Click("UIMain/mBtnMap");
            Assert.True(Shows("UIMain") && ConsoleView.Find("UIMain/mPermissionsPL").activeInHierarchy);
            Click("UIMain/mPermissionsPL/mBtnApplyForPermission");
            // ConsoleView.Show() is the failure message, so a failed wait prints the screen.
            Assert.True(Until(() => Shows("UIMap") && Text("UIMap/mAddress").EndsWith("(城市门牌3个)") && !Shows("UIWaitCircle")), ConsoleView.Show());
            // The map moves on to the phone's place once the phone tells it.
            if (location != null) Assert.True(Until(() => View.GetCoordinate().latitude == double.Parse(location.Split(',')[0], System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>Search by name, head for the first shop found (zoom 17 on it) and close the search.</summary>
        static void HeadFor(string name, bool shown = true)
        {
            Click("UIMap/mBtnSearch");
            ConsoleView.Type(ConsoleView.Find("UIMapSearch/mInputField"), name);
            Click("UIMapSearch/mBtnSearch");
            // Waits for at least one result row and takes the first.
            Assert.True(Until(() => ShowsText("UIMapSearch/mContent/mRow [button]")));
            Click("UIMapSearch/mContent/mRow/btnRow");
            Click("UIMapSearch/mBtnHeadFor");
            Click("UIMapSearch/btnCancel");
            // With shown false the wait for the shop's label is skipped; '] name' matches the
            // console line of an object labelled name.
            if (shown) Assert.True(Until(() => ShowsText("] " + name) && !Shows("UIWaitCircle")), ConsoleView.Show());
        }

        /// <summary>
        /// Takes the first console line containing '] name', keeps what is before the first ']',
        /// drops '[touch ' and trims, e.g. '[touch 540 960] Tea House' gives '540 960', which tap
        /// and press accept.
        /// </summary>
        static string Touch(string name) => ConsoleView.Show().Split('\n').First(l => l.Contains("] " + name)).Split(']')[0].Replace("[touch ", "").Trim();

        [Fact]
        public void MAP1_S7_TheMapOpensAtThePhonesPlaceWithTheCountysShops()
        {
            EnterMap();
            Assert.True(Until(() => ShowsText("UIMap/mMapContent/UICAreaPoint [button] \"区域数量")), ConsoleView.Show());
            // The address keeps the shop-count suffix, and the centre must equal the place in Here
            // exactly.
            Assert.True(Until(() => Text("UIMap/mAddress") == "Wuhou Road 5(城市门牌3个)" && (View.GetCoordinate().latitude, View.GetCoordinate().lontitude) == (30.64, 104.055)));
            // The zoom slider starts at 10.
            Assert.Equal(("Ming", 10f), (Text("UIMap/mRoleName"), ConsoleView.Find("UIMap/mZoomSlider").GetComponent<Slider>().value));
            Assert.False(Shows("UIMain") || Shows("UIMainBottom"));
            // The shop request must go to the shop-map host with county_id 3 from the location
            // setting and type 2.
            lock (server.State) Assert.Contains(server.Requests, r => r.Host == "shopmap.example" && r.Path == "/api/shop" && r.Get("county_id") == "3" && r.Get("type") == "2");
        }

        [Fact]
        public void MAP2_MAP3_PinchAndAreaPointsZoomUntilTheShopsModelsComeFromTheModelHost()
        {
            EnterMap();
            // This pinch is expected to zoom in to 11, and the next, with its two middle numbers
            // swapped, back out to 10, the slider following.
            ConsoleView.Execute("pinch 540 960 200 800 1");
            Assert.True(Until(() => View.GetZoomLevel() == 11 && !Shows("UIWaitCircle")));
            ConsoleView.Execute("pinch 540 960 800 200 1");
            Assert.True(Until(() => View.GetZoomLevel() == 10 && !Shows("UIWaitCircle")));
            Assert.Equal(10f, ConsoleView.Find("UIMap/mZoomSlider").GetComponent<Slider>().value);

            // Each tap on the first area point must land at 12, 14, then 16, two levels per tap.
            for (int level = 12; level <= 16; level += 2)
            {
                Assert.True(Until(() => ShowsText("UICAreaPoint")), level + ConsoleView.Show());
                // The first token of the console line is the object's path, which Click accepts.
                Click(ConsoleView.Show().Split('\n').First(l => l.Contains("UICAreaPoint")).Trim().Split(' ')[0]);
                Assert.True(Until(() => View.GetZoomLevel() == level && !Shows("UIWaitCircle")));
            }
            // At 16 area points are gone, shop touch targets appear and a shop model is fetched
            // from the model host.
            Assert.True(Until(() => ShowsText("[touch ")), ConsoleView.Show());
            Assert.DoesNotContain("UICAreaPoint", ConsoleView.Show());
            lock (server.State) Assert.Contains(server.Requests, r => r.Host == "models.example" && r.Path.StartsWith("/model/shop"));
        }

        [Fact]
        public void MAP2_ShopsPastTheGridsLowerEdgeCountInNoCell()
        {
            // 520 km north of the county's shops: they lie just south of the 1000 km grid of zoom 10.
            EnterMap("34.5736,104.055,Chengdu,3,Far Road 1");
            Assert.True(Until(() => Singleton<MapMa>.I.state == EMapState.RunMap && !Shows("UIWaitCircle")));
            Assert.Equal(0, MapRectInteraction.I.cells.Sum(c => c.count));
        }

        [Fact]
        public void MAP2_AModelAskedForWhileTheNetworkIsDownIsAskedForAgain()
        {
            EnterMap();
            // A server started on port 0 takes a free port from the system; once stopped, nothing
            // answers on its URL, and WebRedirect.server sends requests there.
            var down = new ServerStub.Server();
            down.Start(0);
            down.Stop();
            WebRedirect.server = down.Url;
            HeadFor("Tea House", false);
            // Waits until a pack is queued, no HTTP slot in MapDelayMa is in use and five circle
            // requests wait; with the real URL restored, the shop must appear, so the model was
            // asked for again.
            Assert.True(Until(() => Singleton<MapFileMa>.I.packHTTPs.Count > 0 && MapDelayMa.I.HTTPs.All(h => h == null) && MapDelayMa.I.circleRequest.Count == 5));
            WebRedirect.server = server.Url;
            Assert.True(Until(() => ShowsText("] Tea House")), ConsoleView.Show());
        }

        [Fact]
        public void MAP2_AModelInTheStreamingAssetsIsNotDownloaded()
        {
            EnterMap();
            // A temporary folder holding Map/shop1.ab, copied from the served models, becomes
            // streamingAssetsPath; the finally resets it even if HeadFor fails.
            var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Map"));
            File.Copy(Path.Combine(Root, "Assets/Server/model/shop1.ab"), Path.Combine(dir, "Map/shop1.ab"));
            Application.streamingAssetsPath = dir;
            try { HeadFor("Tea House"); }
            finally { Application.streamingAssetsPath = null; }
            lock (server.State) Assert.DoesNotContain(server.Requests, r => r.Path == "/model/shop1.ab");
        }

        [Fact]
        public void MAP3_TheZoomSliderFollowsTheFingerAndHoldsTheMapStill()
        {
            EnterMap();
            var centre = View.GetCoordinate();
            // A horizontal drag on the slider must raise the zoom, leave the slider value equal to
            // the zoom and leave the centre where it was.
            ConsoleView.Execute("drag 300 260 800 260 1");
            Assert.True(Until(() => View.GetZoomLevel() > 10 && !Shows("UIWaitCircle")));
            Assert.Equal((View.GetZoomLevel(), (centre.latitude, centre.lontitude)),
                ((double)ConsoleView.Find("UIMap/mZoomSlider").GetComponent<Slider>().value, (View.GetCoordinate().latitude, View.GetCoordinate().lontitude)));
        }

        [Fact]
        public void MAP4_LocateMeBringsTheMapBackToThePhonesPlace()
        {
            EnterMap();
            // Dragging 100 right and 100 down moves the centre west of 104.05; Locate Me must
            // bring it back to within 1e-9 of 104.055.
            ConsoleView.Execute("drag 540 960 640 1060");
            Assert.True(Until(() => View.GetCoordinate().lontitude < 104.05));
            Click("UIMap/mBtnLocation");
            Assert.True(Until(() => Math.Abs(View.GetCoordinate().lontitude - 104.055) < 1e-9 && !Shows("UIWaitCircle")));
        }

        [Fact]
        public void MAP5_SearchFindsShopsByNameStreetOrOwnerAndHeadsForOne()
        {
            EnterMap();
            Click("UIMap/mBtnSearch");
            ConsoleView.Type(ConsoleView.Find("UIMapSearch/mInputField"), "Nothing");
            Click("UIMapSearch/mBtnSearch");
            // A search with no match shows 1/0 and no rows.
            Assert.True(Until(() => Text("UIMapSearch/mPageText") == "1/0"));
            Assert.DoesNotContain("mContent/mRow", ConsoleView.Show());
            // With the owner toggle on, the search matches two shops of one owner, each listed as
            // owner(shop).
            ConsoleView.Toggle(ConsoleView.Find("UIMapSearch/mToggleMaster"), true);
            ConsoleView.Type(ConsoleView.Find("UIMapSearch/mInputField"), "Hong");
            Click("UIMapSearch/mBtnSearch");
            Assert.True(Until(() => Text("UIMapSearch/mPageText") == "1/1"));
            Assert.Equal(new[] { "Hong(Book Corner)", "Hong(Noodle Bar)" }, ConsoleView.Find("UIMapSearch/mContent").GetComponentsInChildren<UICSearchShopRow>().Select(r => r.text.text));
            Click("UIMapSearch/btnCancel");

            HeadFor("Tea House");
            // After HeadFor the zoom is 17 and the shop sits at the screen centre 540 960.
            Assert.Equal((17.0, "540 960"), (View.GetZoomLevel(), Touch("Tea House")));
        }

        [Fact]
        public void MAP6_ProvinceCityCountyCentresTheMapOnTheCountysShops()
        {
            // With no location, EnterMap skips the wait for the phone's place.
            EnterMap(null);
            // With no place from the phone, the default one is reported (the map, asked for at the same time, may start at
            // the one stored before).
            Assert.True(Until(() => { lock (server.State) return S(server.User("1")["address"]) == "北京市朝阳区"; }));
            Click("UIMap/mBtnCrossBorder");
            // Province, city and county are picked in turn, each after the first entry shows its
            // name.
            foreach (var place in new[] { "Sichuan", "Chengdu", "Wuhou" })
            {
                Assert.True(Until(() => ShowsText($"UIMapFrontier/mContent/0 [button] \"{place}\"")));
                Click("UIMapFrontier/mContent/0");
            }
            // The address joins province and city names before the shop count.
            Assert.True(Until(() => Text("UIMap/mAddress") == "SichuanChengdu(城市门牌3个)" && !Shows("UIWaitCircle")));
            Assert.Equal((30.64, 104.05), (View.GetCoordinate().latitude, View.GetCoordinate().lontitude));
            Click("UIMapFrontier/mBtnBackLevel");
            Assert.True(Until(() => ShowsText("UIMapFrontier/mContent/0 [button] \"Chengdu\"")));
            // The city picked again after going back lists its counties, and back lists the province's cities again.
            Click("UIMapFrontier/mContent/0");
            Assert.True(Until(() => ShowsText("UIMapFrontier/mContent/0 [button] \"Wuhou\"")));
            Click("UIMapFrontier/mBtnBackLevel");
            Assert.True(Until(() => ShowsText("UIMapFrontier/mContent/0 [button] \"Chengdu\"")));
            // A county with no shops says so and leaves no wait circle.
            Click("UIMapFrontier/mBtnBackLevel");
            // The second Back reaches the province list, where Beijing is the second entry, index
            // 1.
            foreach (var place in new[] { "1 [button] \"Beijing\"", "0 [button] \"Beijing City\"", "0 [button] \"Chaoyang\"" })
            {
                Assert.True(Until(() => ShowsText("UIMapFrontier/mContent/" + place)));
                Click("UIMapFrontier/mContent/" + place.Split(' ')[0]);
            }
            Assert.True(Until(() => ShowsText("== POP \"当前地区没有门牌\"") && !Shows("UIWaitCircle")));
            // centerCity joins province and city names.
            Assert.Equal("BeijingBeijing City", Singleton<MapMa>.I.centerData.centerCity);
        }

        [Fact]
        public void MAP7_MAP8_D1_TheShopsPopupListsItsNeighboursAndGoesInsideWhereNavigationAndPhoneAreCalled()
        {
            EnterMap();
            HeadFor("Tea House");
            Assert.True(Until(() => ShowsText("] Noodle Bar")));
            ConsoleView.Execute("tap " + Touch("Tea House"));
            Assert.True(Until(() => Shows("UIMapDetail")));
            // The popup must list Noodle Bar as a neighbour of Tea House.
            Assert.Equal(("Tea House", "Noodle Bar"), (Text("UIMapDetail/mTextShopName"), Text("UIMapDetail/mContent/row/mText")));
            Click("UIMapDetail/mBtnGo");
            Assert.True(Until(() => Shows("UIMapBuild") && ShowsText("] Construction") && !Shows("UIWaitCircle")));
            Assert.Equal(("Tea House", "13800000001"), (Text("UIMapBuild/mShopName"), Text("UIMapBuild/mIPhone")));
            Assert.False(Shows("UIMap"));

            // Console.Out is swapped for a StringWriter to catch the lines the navigation and
            // phone calls print; the finally restores it even on failure.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Click("UIMapBuild/mBtnNavigation");
                Click("UIMapBuild/mBtnPhone");
            }
            finally { Console.SetOut(console); }
            // \r is removed so the comparison holds with Windows line endings.
            Assert.Equal("[phone] navigation to 30.64,104.05 1 Wuhou Road\n[phone] calling 13800000001\n", output.ToString().Replace("\r", ""));
            ConsoleView.Execute("tap " + Touch("Construction"));
            Assert.True(ConsoleView.Find("UIMapBuild/mShopIntroductionPL").activeInHierarchy);

            Click("UIMapBuild/mBtnBack");
            Assert.True(Until(() => Shows("UIMap") && ShowsText("] Tea House") && !Shows("UIMapBuild")));
            // Back from the shop returns to the map at the zoom it left, 17.
            Assert.Equal(17.0, View.GetZoomLevel());
        }

        [Fact]
        public void C2_C3_TheShopsCouponsAreListedAndTwoAreClaimed()
        {
            EnterMap();
            Click("UIMap/mBtnSearch");
            ConsoleView.Type(ConsoleView.Find("UIMapSearch/mInputField"), "Tea");
            Click("UIMapSearch/mBtnSearch");
            Assert.True(Until(() => ShowsText("UIMapSearch/mContent/mRow [button]")));
            Click("UIMapSearch/mContent/mRow/btnRow");
            Click("UIMapSearch/mBtnStoreFor");
            Assert.True(Until(() => Shows("UIMapBuild") && !Shows("UIWaitCircle")));
            // Claims the first coupon, then the second (#2 names the second clone), reopening the
            // coupon tab and waiting for the Free tea row each time.
            foreach (var row in new[] { "cuponItem(Clone)", "cuponItem(Clone)#2" })
            {
                ConsoleView.Toggle(ConsoleView.Find("UIMapBuild/mToggle2"), true);
                Assert.True(Until(() => ShowsText("cuponItem(Clone)#2/mText \"Free tea\"")));
                Click($"UIMapBuild/panelGoodsInfo/tfContent/{row}/mBtnGetCupon");
                Click("UIGetCuponConfirm/btnConfirm");
                Assert.Contains("== POP \"领取优惠券成功!\"", ConsoleView.Show());
            }
            // The first coupon row keeps its text after both claims.
            Assert.Equal("5 off coffee", Text("UIMapBuild/panelGoodsInfo/tfContent/cuponItem(Clone)/mText"));
            Assert.True(Until(() => { lock (server.State) return server.State["knapsack"].AsArray().Count == 2; }));
            // The knapsack must hold wq_id 1 and 2, in claim order.
            lock (server.State) Assert.Equal(new[] { "1", "2" }, server.State["knapsack"].AsArray().Select(k => S(k["wq_id"])));
        }

        [Fact]
        public void MAP9_MyStoresAreListedForAnElevenDigitPhone()
        {
            EnterMap();
            Click("UIMap/mBtnMyStore");
            Assert.Equal("先设置手机号,才能显示自己的店铺", Text("UIMapMyStore/mPhoneInfo/mPhoneTitle"));
            // Ten digits pop the 11-digit rule; eleven digits save the phone and list that
            // number's stores, the address cut after 10 characters, e.g. Noodle Bar(3 Wuhou
            // Ro...).
            ConsoleView.Type(ConsoleView.Find("UIMapMyStore/mSetPhone/mPhone"), "1380000000");
            Click("UIMapMyStore/mSetPhone/mBtnSetModify");
            Assert.Contains("== POP \"手机号必须是11位\"", ConsoleView.Show());
            ConsoleView.Type(ConsoleView.Find("UIMapMyStore/mSetPhone/mPhone"), "13800000002");
            Click("UIMapMyStore/mSetPhone/mBtnSetModify");
            Assert.True(Until(() => ShowsText("mRow(Clone) [button] \"Noodle Bar(3 Wuhou Ro...)\"")));
            Assert.Equal("Book Corner(8 Wuhou Ro...)", Text("UIMapMyStore/mScrollView/mContent/mRow/mTitle"));
            Assert.Equal("13800000002", PlayerData.I.Phone);
        }

        [Fact]
        public void MAP10_ASupermanMovesAShopToTheMapsCentreOrGivesUpAfterALongPress()
        {
            EnterMap();
            HeadFor("Tea House");
            ConsoleView.Execute("tap " + Touch("Tea House"));
            // Set Local returns to the map; a small drag moves the centre, and mBtnLocal then
            // moves the shop there.
            Click("UIMapDetail/mBtnSetLocal");
            Assert.True(Shows("UIMap") && !Shows("UIMapDetail"));
            ConsoleView.Execute("drag 540 960 520 940");
            Click("UIMap/mBtnMapIconSet");
            Assert.StartsWith("ID: 1\nTea House", Text("UIModifyBuildInfo/mTitle").Replace("\r", ""));
            Click("UIModifyBuildInfo/mBtnLocal");
            var centre = View.GetCoordinate();
            // The shop's touch point must land at the screen centre, and the server's lnglat must
            // be the centre's longitude, then latitude.
            Assert.True(Until(() => Touch("Tea House") == "540 960"));
            lock (server.State) Assert.Equal(centre.lontitude + "," + centre.latitude, S(server.State["shops"][0]["lnglat"]));

            // A two-second press on Noodle Bar must show the set button; giving up pops its text
            // and clears SupermanMapMa's pack.
            ConsoleView.Execute("press " + Touch("Noodle Bar") + " 2");
            Assert.True(ConsoleView.Find("UIMap/mBtnMapIconSet").activeInHierarchy);
            Click("UIMapDetail/mBtnBack");
            Click("UIMap/mBtnMapIconSet");
            Assert.Contains("Noodle Bar", Text("UIModifyBuildInfo/mTitle"));
            Click("UIModifyBuildInfo/mBtnGiveUpSet");
            Assert.Contains("== POP \"放弃设置!!\"", ConsoleView.Show());
            Assert.Null(Singleton<SupermanMapMa>.I.pack);
        }

        /// <summary>
        /// The person is the object tagged Player.
        /// </summary>
        static Transform Person => GameObject.FindGameObjectWithTag("Player").transform;

        /// <summary>From the map into the 3D walk, the person dropped on the map's first piece.</summary>
        void EnterWalk()
        {
            EnterMap();
            Click("UIMap/mBtnMap3D");
            Assert.True(Until(() => Shows("UIMap3D") && ShowsText("] joystick") && Text("UIMap3D/tetName") != "" && !Shows("UIWaitCircle")), ConsoleView.Show());
            // The person starts at the origin.
            Assert.Equal(Vector3.zero, Person.position);
        }

        [Fact]
        public void MAP11_S9_TheWalkOpensFromTheMapWhereTheJoystickJumpAndSprintMoveThePerson()
        {
            EnterWalk();
            Assert.False(Shows("UIMap"));
            Assert.Equal(("Ming", "Wuhou Road 5"), (Text("UIMap3D/tetName"), Text("UIMap3D/curPos")));
            // An upward joystick drag must move along +z only, and a sideways one along +x only.
            ConsoleView.Execute("drag 200 300 200 450 1");
            var walked = Person.position;
            Assert.True(walked.z > 0.5f && Math.Abs(walked.x) < 0.01f, walked.ToString());
            ConsoleView.Execute("drag 200 300 350 300 1");
            Assert.True(Person.position.x > walked.x + 0.5f && Math.Abs(Person.position.z - walked.z) < 0.01f, Person.position.ToString());

            // A 0.2 press on the jump point lifts the person above 0.5, and after one second y is
            // back at exactly 0.
            ConsoleView.Execute("press 900 300 0.2");
            Assert.True(Person.position.y > 0.5f);
            Engine.RunSeconds(1);
            Assert.Equal(0f, Person.position.y);

            // After the sprint tap, the same drag must cover more than twice the first walk's z
            // plus 0.1.
            ConsoleView.Execute("tap 900 560");
            var before = Person.position.z;
            ConsoleView.Execute("drag 200 300 200 450 1");
            Assert.True(Person.position.z - before > 2 * (walked.z + 0.1f), Person.position.ToString());

            // A drag in the lower area must turn the person to a yaw between 3 and 180 degrees.
            ConsoleView.Execute("drag 540 1460 740 1460 0.5");
            Assert.True(Person.eulerAngles.y > 3 && Person.eulerAngles.y < 180, Person.eulerAngles.ToString());
            Click("UIMap3D/btnBack");
            Assert.True(Until(() => Shows("UIMap") && !Shows("UIMap3D") && View != null));
        }

        [Fact]
        public void X12_X13_X14_X15_ThePickupTheBallTheWalkerTheCameraAndTheGroundFollowTheTouches()
        {
            EnterWalk();
            var camera = Camera.main.transform;
            // view is the camera's offset from the person; after walking it must be unchanged, the
            // ground must follow the person in x and z, and the pickup must be gone.
            var view = camera.position - Person.position;
            ConsoleView.Execute("drag 200 300 200 450 1");
            Assert.True(Until(() => GameObject.Find("Pickup") == null));
            Assert.Equal(new Vector2(Person.position.x, Person.position.z), new Vector2(GameObject.Find("Ground").transform.position.x, GameObject.Find("Ground").transform.position.z));
            Assert.Equal(view, camera.position - Person.position);

            // A drag in the upper area must change the camera offset, move the ball past x 3 and
            // turn the walker.
            ConsoleView.Execute("drag 540 300 690 300 0.5");
            Assert.NotEqual(view, camera.position - Person.position);
            Assert.True(GameObject.Find("Ball").transform.position.x > 3);
            Assert.NotEqual(0f, GameObject.Find("Walker").transform.eulerAngles.y);
            var walker = GameObject.Find("Walker").transform;
            Assert.True(walker.position.x > 0, walker.position.ToString());
            // Turning left and right, the walker goes forward at its speed too.
            walker.GetComponent<MapPersonController>().isRotLR = true;
            var at = walker.position;
            ConsoleView.Execute("drag 540 300 540 450 1");
            Assert.True(Vector3.Distance(at, walker.position) > 5, walker.position.ToString());
        }

        [Fact]
        public void MAP12_TheMapHostsSearchMerchantAndLocationAreAsked()
        {
            EnterMap();
            // The three posts are called directly on MapMa.
            Singleton<MapMa>.I.PostGetSearch("tea", "3", "3");
            Singleton<MapMa>.I.PostGetmch("2");
            Singleton<MapMa>.I.PostUserLocation("104.1", "30.7", "Wuhou Road 9");
            // The three requests, and the map's own post of the phone's place, may come in any order.
            Assert.True(Until(() =>
            {
                // Requests are matched by path and query values; search and merchant must reach
                // the shop-map host.
                lock (server.State)
                    return server.Requests.Any(r => r.Path == "/api/userLocation" && r.Get("address") == "Wuhou Road 9")
                        && server.Requests.Any(r => r.Path == "/api/getsearch" && r.Get("content") == "tea" && r.Host == "shopmap.example")
                        && server.Requests.Any(r => r.Path == "/api/getmch" && r.Get("mch_id") == "2" && r.Host == "shopmap.example");
            }));
        }
    }
}
