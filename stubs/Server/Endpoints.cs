// Stand-in for the app's servers: the endpoints of shared/ENDPOINTS.md, answered from the state in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ServerStub
{
    public partial class Server
    {
        // Reply shapes as the handlers read them: "name" a string, "name:i" an int, ":b" a bool, ":[s]" a string array.
        const string UserShape = "id game headImg wall_image nickname note_name friend_type:i address age:i social_value constellation "
            + "signature sex mch:i levels charm_value exp gold imgs:[s] szr nearby_status birthday";
        const string MomentShape = "dynamic_id:i user_id:i content create_time picture_text:[s] video_text favor_num comment_num "
            + "favor_type:i dynamic_user_headImg dynamic_user_name friend_type:i";
        const string CommentShape = "id:i dynamic_id:i content user_id:i creat_time headImg commont_userstatus:i commont_username";
        const string CouponShape = "id:i name price exp_from exp_to offer_tip use_tip";
        const string ShopShape = "id:i county_id store_name shopowner plate mobile address lnglat mch:i";
        const string ModelShape = "obj_file mo_type:i ab_file ios_ab_file android_ab_file";
        const string RoomShape = "id:i room_id:i user_id:i mch_id:i game_type:i room_name award_id:i create_time status:i player_one player_two";
        static readonly string[] Editable =
            "game headImg wall_image nickname address social_value constellation signature sex birthday nearby_status".Split(' ');

        // The sign of a birthday (month * 100 + day it starts on), as the profile shows it; earlier in January is Capricorn.
        static readonly (int Start, string Name)[] Signs =
        {
            (120, "Aquarius"), (219, "Pisces"), (321, "Aries"), (420, "Taurus"), (521, "Gemini"), (622, "Cancer"), (723, "Leo"),
            (823, "Virgo"), (923, "Libra"), (1024, "Scorpio"), (1123, "Sagittarius"), (1222, "Capricorn")
        };

        readonly Dictionary<string, Func<Request, JsonNode>> routes;

        Dictionary<string, Func<Request, JsonNode>> Routes()
        {
            return new Dictionary<string, Func<Request, JsonNode>>
            {
                ["api /index/Testlogin"] = Login,
                ["api /index/wxlogin"] = Login,
                ["api /index/ioslogin"] = Login,
                ["api /api/getUserDynamic"] = r => User(To(r)) == null ? Fail("No such user") : Ok(Profile(r.Me, To(r))),
                ["api /api/getUserAlbum"] = r => Ok(new JsonArray(Moments(To(r)).Where(m => m["picture_text"].AsArray().Count > 0)
                    .Select(m => (JsonNode)Pick("create_time picture_text:[s]", m)).ToArray())),
                ["api /api/userInfoUpd"] = UserInfoUpd,
                ["api /api/userLocation"] = UserLocation,
                ["api /api/getUserLevel"] = GetUserLevel,
                ["api /api/superman"] = r => Ok(Pick("super_man:i", User(r.Me))),
                ["api /api/getCarouselMap"] = r => Ok(Each("slideshow_url second:i", List("carousel"))),
                ["api /api/uerSignGet"] = SignGet,
                ["api /api/userSign"] = UserSign,
                ["api /api/getCoverPhoto"] = r => Ok(Each("cover_url status:i", List("covers"))),
                ["api /index/checkversion"] = CheckVersion,
                ["api /index/testversion"] = r => new JsonObject
                {
                    ["status"] = 1, ["message"] = "OK", ["down_link"] = S(State["version"]["down_link"])
                },
                ["api /api/tasklist"] = TaskList,
                ["api /api/getUserGoldExp"] = GetUserGoldExp,
                ["api /api/getDraw"] = GetDraw,
                ["api /api/myDiscount"] = MyDiscount,
                ["api /api/getmch"] = r => Ok(new JsonObject { ["merc_id"] = Int(Mch(r)), ["weiquans"] = Coupons(r) }),
                ["api /api/getNearbyUser"] = GetNearbyUser,
                ["api /api/getMyFriend"] = r => Ok(new JsonArray(Where("friends", "user_id", r.Me).Where(f => !Blocked(r.Me, S(f["friend_id"])))
                    .Select(f => (JsonNode)Pick("friend_id note_name sex:i headImg",
                        new JsonObject { ["note_name"] = NoteName(r.Me, S(f["friend_id"])) }, f, User(S(f["friend_id"])))).ToArray())),
                ["api /api/updFriendInfo"] = UpdFriendInfo,
                ["api /api/blockUserFriend"] = r => Blocked(r.Me, r.Get("friend_id")) ? Ok("")
                    : Add("blocks", new JsonObject { ["user_id"] = r.Me, ["friend_id"] = r.Get("friend_id") }),
                ["api /api/moveBlockFriend"] = r => Remove("blocks", b => S(b["user_id"]) == r.Me && S(b["friend_id"]) == r.Get("friend_id")),
                ["api /api/getBlockUserFriendList"] = r => Ok(new JsonArray(Where("blocks", "user_id", r.Me)
                    .Select(b => (JsonNode)Pick("friend_id:i note_name headImg",
                        new JsonObject { ["note_name"] = NoteName(r.Me, S(b["friend_id"])) }, b, User(S(b["friend_id"])))).ToArray())),
                ["api /api/delUserFriend"] = r => Remove("friends", f => Pair(f, r.Me, r.Get("friend_id")) || Pair(f, r.Get("friend_id"), r.Me)),
                ["api /api/addUserFriend"] = AddUserFriend,
                ["api /api/userFriendIs"] = r => Friend(r.Me, r.Get("friend_id")) != null ? Fail("Already friends") : Ok(""),
                ["api /api/getReportInfo"] = r => Ok(Each("id:i name content_status:i", List("reasons"))),
                ["api /api/reportUser"] = Report,
                ["api /api/dynamicReport"] = Report,
                ["api /api/getDynamicList"] = GetDynamicList,
                ["api /api/dynamicFavor"] = DynamicFavor,
                ["api /api/dynamicComment"] = DynamicComment,
                ["api /api/getDynamicCommentList"] = r => Ok(new JsonArray(Where("comments", "dynamic_id", r.Get("dynamic_id"))
                    .Select(c => (JsonNode)Pick(CommentShape, c, new JsonObject
                    {
                        ["headImg"] = S(User(S(c["user_id"]))?["headImg"]), ["commont_username"] = S(User(S(c["user_id"]))?["nickname"])
                    })).ToArray())),
                ["api /api/dynamicDel"] = r => Moment(r.Get("dynamic_id")) is JsonObject m && S(m["user_id"]) == r.Me
                    ? Remove("moments", x => x == m) : Fail("Not your moment"),
                ["api /api/releaseDynamic"] = ReleaseDynamic,
                ["api /api/getTenImSing"] = r => Ok(Pick("UserSig creat_time term_of_validity",
                    new JsonObject { ["UserSig"] = string.Format(S(State["im"]["UserSig"]), r.Me) }, State["im"])),
                ["api /api/cleanImMessage"] = r => Ok(""),
                ["game /room/createRoom"] = CreateRoom,
                ["rooms /api/myGame"] = r => new JsonObject
                {
                    ["status"] = 1, ["message"] = "OK", ["rooms"] = Each(RoomShape, Where("rooms", "user_id", r.Me))
                },
                ["rooms /api/delRoom"] = r =>
                {
                    var reply = Remove("rooms", x => S(x["room_id"]) == r.Get("room_id") && S(x["user_id"]) == r.Me);
                    reply["groupid"] = r.Get("room_id");
                    return reply;
                },
                ["rooms /api/searchRoom"] = r => Where("rooms", "room_id", r.Get("room_id")).FirstOrDefault() is JsonNode room
                    ? Ok(Pick("room_id:i game_type:i skip_url", new JsonObject { ["skip_url"] = S(room["Url"]) + "?roomId=" + S(room["room_id"]) },
                        room))
                    : Fail("No such room"),
                ["map /api/shop"] = r => Ok(new JsonArray(Where("shops", "county_id", r.Get("county_id")).Select(s => (JsonNode)Shop(s)).ToArray())),
                ["map /api/initmap"] = r => Ok(Pick("id:i szr:i mch:i county_id:i nickname headImg address log lat",
                    new JsonObject { ["log"] = S(User(r.Me)["longitude"]), ["lat"] = S(User(r.Me)["latitude"]) }, User(r.Me))),
                ["map /api/search"] = r => Ok(Each("id:i name code prov_code", List("regions").Where(x => S(x["level"]) == r.Get("method_name")
                    && (r.Get("method_name") == "province" || S(x["prov_code"]) == r.Get("code"))))),
                ["map /api/getsearch"] = r => Ok(Pick(CouponShape.Replace(":i", ""), List("coupons").FirstOrDefault(c => S(c["name"]).Contains(r.Get("content"))))),
                ["map /api/getmch"] = r => Ok(Pick(CouponShape.Replace(":i", ""), Where("coupons", "mch_id", r.Get("mch_id")).FirstOrDefault())),
                ["map /api/gps"] = r =>
                {
                    var shop = Where("shops", "id", r.Get("id")).FirstOrDefault();
                    if (shop == null)
                    {
                        return Fail("No such shop");
                    }
                    shop["lnglat"] = r.Get("lnglat");
                    return Ok(new JsonObject());
                },
                ["geo /ws/geocoder/v1/"] = Geocoder,
                ["map /api/userMapList"] = r => Ok(new JsonArray(Where("shops", "mobile", r.Get("shop_phone")).Select(s => (JsonNode)Pick(
                    ShopShape + " dc_image longitude latitude ios_ab_file android_ab_file area mo_type:i",
                    new JsonObject { ["longitude"] = S(s["lnglat"]).Split(',')[0], ["latitude"] = S(s["lnglat"]).Split(',').Last() },
                    s, s["mapModelInfo"])).ToArray())),
            };
        }

        // ---- state helpers ----

        JsonArray List(string name)
        {
            return State[name].AsArray();
        }

        IEnumerable<JsonNode> Where(string list, string key, string value)
        {
            return List(list).Where(x => S(x[key]) == value).ToList();
        }

        /// <summary>A user by id, or null.</summary>
        public JsonObject User(string id)
        {
            return State["users"].AsObject().TryGetPropertyValue(id ?? "", out var user) ? user.AsObject() : null;
        }

        JsonNode Moment(string id)
        {
            return Where("moments", "dynamic_id", id).FirstOrDefault();
        }

        IEnumerable<JsonNode> Moments(string userId)
        {
            return Where("moments", "user_id", userId).OrderByDescending(m => Int(S(m["dynamic_id"])));
        }

        JsonNode Friend(string me, string other)
        {
            return List("friends").FirstOrDefault(f => Pair(f, me, other));
        }

        static bool Pair(JsonNode f, string a, string b)
        {
            return S(f["user_id"]) == a && S(f["friend_id"]) == b;
        }

        bool Blocked(string me, string other)
        {
            return List("blocks").Any(b => Pair(b, me, other));
        }

        string NoteName(string me, string other)
        {
            string note = S(Friend(me, other)?["note_name"]);
            return note != "" ? note : S(User(other)?["nickname"]);
        }

        static string To(Request r)
        {
            string to = r.Get("to_id");
            return to != "" ? to : r.Me;
        }

        int NextId(string list, string key)
        {
            return List(list).Select(x => Int(S(x[key]))).DefaultIfEmpty(0).Max() + 1;
        }

        JsonObject Add(string list, JsonObject item, string message = "OK")
        {
            List(list).Add(item);
            return Ok("", message);
        }

        JsonObject Remove(string list, Func<JsonNode, bool> match)
        {
            foreach (var item in List(list).Where(match).ToList())
            {
                List(list).Remove(item);
            }
            return Ok("");
        }

        static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        // ---- replies ----

        static JsonObject Ok(JsonNode result, string message = "OK")
        {
            return new JsonObject { ["status"] = 1, ["message"] = message, ["result"] = result };
        }

        static JsonObject Fail(string message, JsonNode result = null)
        {
            return new JsonObject { ["status"] = 0, ["message"] = message, ["result"] = result ?? new JsonObject() };
        }

        /// <summary>A value as text: a JSON string's content, any other value's JSON, "" for none.</summary>
        public static string S(JsonNode node)
        {
            if (node == null)
            {
                return "";
            }
            return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        static int Int(string text)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)d : 0;
        }

        /// <summary>A new object with exactly the keys of the shape, each taken from the first source that has it, in the shape's type.</summary>
        static JsonObject Pick(string shape, params JsonNode[] sources)
        {
            var result = new JsonObject();
            foreach (string field in shape.Split(' '))
            {
                string[] parts = field.Split(':');
                var value = sources.Select(s => s?[parts[0]]).FirstOrDefault(v => v != null);
                string type = parts.Length > 1 ? parts[1] : "s";
                if (type == "i")
                {
                    result[parts[0]] = Int(S(value));
                }
                else if (type == "b")
                {
                    result[parts[0]] = S(value) == "true" || S(value) == "1";
                }
                else if (type == "[s]")
                {
                    result[parts[0]] = new JsonArray((value as JsonArray ?? new JsonArray()).Select(v => (JsonNode)S(v)).ToArray());
                }
                else
                {
                    result[parts[0]] = S(value);
                }
            }
            return result;
        }

        static JsonArray Each(string shape, IEnumerable<JsonNode> items)
        {
            return new JsonArray(items.Select(x => (JsonNode)Pick(shape, x)).ToArray());
        }

        JsonObject Profile(string me, string id)
        {
            var imgs = new JsonArray(Moments(id).SelectMany(m => m["picture_text"].AsArray()).Select(p => (JsonNode)S(p)).ToArray());
            var relation = new JsonObject
            {
                ["friend_type"] = Friend(me, id) != null ? 1 : 0, ["note_name"] = S(Friend(me, id)?["note_name"]), ["imgs"] = imgs
            };
            return Pick(UserShape, relation, User(id));
        }

        JsonObject Shop(JsonNode shop)
        {
            var reply = Pick(ShopShape, shop);
            reply["mapModelInfo"] = Pick(ModelShape, shop["mapModelInfo"]);
            return reply;
        }

        static string Mch(Request r)
        {
            return r.Get("mch_id") != "" ? r.Get("mch_id") : "1";
        }

        JsonArray Coupons(Request r)
        {
            return Each(CouponShape, Where("coupons", "mch_id", Mch(r)));
        }

        // ---- handlers ----

        /// <summary>Testlogin, wxlogin, ioslogin: finds or creates the user by openid and hands out a new token.</summary>
        JsonNode Login(Request r)
        {
            var users = State["users"].AsObject();
            var user = users.Select(u => u.Value.AsObject()).FirstOrDefault(u => S(u["openid"]) == r.Get("openid"));
            if (user == null)
            {
                string id = (users.Select(u => Int(u.Key)).DefaultIfEmpty(0).Max() + 1).ToString();
                user = State["new_user"].DeepClone().AsObject();
                user["id"] = id;
                user["game"] = id;
                user["openid"] = r.Get("openid");
                user["nickname"] = "User" + id;
                foreach (string key in new[] { "unionid", "sex", "headImg", "nickname" })
                {
                    if (r.Get(key) != "")
                    {
                        user[key] = r.Get(key);
                    }
                }
                users[id] = user;
            }
            string token = Guid.NewGuid().ToString("N");
            user["token"] = token;
            return Ok(new JsonObject { ["token"] = token, ["user_id"] = S(user["id"]) });
        }

        /// <summary>Copies the profile fields sent (a birthday also sets age and sign); an uploaded file becomes that field's URL,
        /// answered as result.data.</summary>
        JsonNode UserInfoUpd(Request r)
        {
            var user = User(r.Me);
            foreach (var field in r.Fields.Where(f => Editable.Contains(f.Key)))
            {
                user[field.Key] = field.Value;
            }
            if (DateTime.TryParse(r.Get("birthday"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var birthday))
            {
                var today = DateTime.Today;
                user["age"] = today.Year - birthday.Year - (birthday.AddYears(today.Year - birthday.Year) > today ? 1 : 0);
                int monthDay = birthday.Month * 100 + birthday.Day;
                user["constellation"] = Signs.LastOrDefault(sign => monthDay >= sign.Start).Name ?? "Capricorn";
            }
            string data = "";
            foreach (var file in r.Files)
            {
                data = Save(file);
                user[file.Name] = data;
            }
            return Ok(new JsonObject { ["data"] = data });
        }

        JsonNode UserLocation(Request r)
        {
            var user = User(r.Me);
            user["longitude"] = r.Get("longitude");
            user["latitude"] = r.Get("latitude");
            user["address"] = r.Get("address");
            return Add("locations", new JsonObject
            {
                ["user_id"] = r.Me, ["longitude"] = r.Get("longitude"), ["latitude"] = r.Get("latitude"),
                ["address"] = r.Get("address"), ["time"] = Now()
            });
        }

        JsonNode GetUserLevel(Request r)
        {
            string id = r.First("user_id");
            var user = User(id) ?? User(r.Me);
            int level = Int(S(user["levels"]));
            int exp = Int(S(user["exp"]));
            return Ok(new JsonObject
            {
                ["user_id"] = S(user["id"]), ["now_level"] = level, ["next_level"] = level + 1,
                ["needexp"] = Math.Max(0, level * Int(S(State["level_exp"])) - exp), ["total_exp"] = exp
            });
        }

        bool Signed(string me, DateTime day)
        {
            return List("signs").Any(s => S(s["user_id"]) == me && S(s["date"]) == day.ToString("yyyy-MM-dd"));
        }

        /// <summary>The sign-in calendar of the current month: 1 today not yet signed, 2 signed, 3 not claimable.</summary>
        JsonNode SignGet(Request r)
        {
            var today = DateTime.Today;
            var first = new DateTime(today.Year, today.Month, 1);
            var days = new JsonArray();
            int count = 0;
            for (var day = first; day.Month == first.Month; day = day.AddDays(1))
            {
                bool signed = Signed(r.Me, day);
                count += signed ? 1 : 0;
                days.Add(new JsonObject { ["day"] = day.Day.ToString(), ["status"] = signed ? 2 : day == today ? 1 : 3 });
            }
            return Ok(new JsonArray(new JsonObject
            {
                ["term_name"] = S(State["sign_term"]), ["start_time"] = first.ToString("yyyy-MM-dd"),
                ["end_time"] = first.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd"), ["total_days"] = count.ToString(),
                ["current_time"] = today.ToString("yyyy-MM-dd"), ["current_status"] = Signed(r.Me, today) ? "sign_yes" : "sign_no", ["time"] = days
            }));
        }

        JsonNode UserSign(Request r)
        {
            var today = DateTime.Today;
            if (Int(r.Get("year")) != today.Year || Int(r.Get("month")) != today.Month || Int(r.Get("day")) != today.Day)
            {
                return Fail("Only today can be signed");
            }
            if (Signed(r.Me, today))
            {
                return Fail("Already signed in today");
            }
            return Add("signs", new JsonObject { ["user_id"] = r.Me, ["date"] = today.ToString("yyyy-MM-dd") }, "Signed in");
        }

        JsonNode CheckVersion(Request r)
        {
            string latest = S(State["version"]["latest_version"]);
            string sent = r.Get("version");
            bool update = Version.TryParse(latest, out var a) && Version.TryParse(sent, out var b) ? a > b : latest != sent;
            return new JsonObject
            {
                ["status"] = 1, ["message"] = "OK",
                ["data"] = Pick("is_update:b is_required:b latest_version update_note time down_link",
                    new JsonObject { ["is_update"] = update }, State["version"])
            };
        }

        /// <summary>A task's day: today for a daily task, "" (ever) for a growth task.</summary>
        static string Day(JsonNode task)
        {
            return S(task["task_type"]) == "everyday" ? DateTime.Today.ToString("yyyy-MM-dd") : "";
        }

        bool Claimed(string me, JsonNode task)
        {
            return List("claims").Any(c => S(c["user_id"]) == me && S(c["task_id"]) == S(task["task_id"]) && S(c["date"]).StartsWith(Day(task)));
        }

        /// <summary>How often the user did what the task counts (its list: signs, moments, friends) on the task's day.</summary>
        int Done(string me, JsonNode task)
        {
            return Where(S(task["counts"]), "user_id", me).Count(x => (S(x["date"]) + S(x["create_time"])).StartsWith(Day(task)));
        }

        /// <summary>2 to do, 3 done and the reward waiting, 4 rewarded.</summary>
        string Status(string me, JsonNode task)
        {
            return Claimed(me, task) ? "4" : Done(me, task) >= Int(S(task["total_num"])) ? "3" : "2";
        }

        JsonNode TaskList(Request r)
        {
            var tasks = Where("tasks", "task_type", r.Get("task_type")).Select(t => (JsonNode)Pick(
                "task_id:i task_name finish_num total_num:i status gold:i href_type:i exp:i level",
                new JsonObject { ["finish_num"] = Math.Min(Done(r.Me, t), Int(S(t["total_num"]))).ToString(), ["status"] = Status(r.Me, t) }, t));
            return Ok(new JsonObject { ["TaskList"] = new JsonArray(tasks.ToArray()) });
        }

        /// <summary>Claims a finished task's reward: gold and experience go to the user, the level follows the experience.</summary>
        JsonNode GetUserGoldExp(Request r)
        {
            var task = Where("tasks", "task_id", r.Get("task_id")).FirstOrDefault();
            if (task == null || Status(r.Me, task) != "3")
            {
                return Fail(task == null ? "No such task" : Claimed(r.Me, task) ? "Already claimed" : "Task not finished");
            }
            var user = User(r.Me);
            int exp = Int(S(user["exp"])) + Int(S(task["exp"]));
            user["gold"] = (Int(S(user["gold"])) + Int(S(task["gold"]))).ToString();
            user["exp"] = exp.ToString();
            user["levels"] = (exp / Int(S(State["level_exp"])) + 1).ToString();
            return Add("claims", new JsonObject { ["user_id"] = r.Me, ["task_id"] = r.Get("task_id"), ["date"] = DateTime.Today.ToString("yyyy-MM-dd") },
                "+" + S(task["gold"]) + " gold, +" + S(task["exp"]) + " exp");
        }

        JsonNode GetDraw(Request r)
        {
            return Add("knapsack", new JsonObject
            {
                ["id"] = NextId("knapsack", "id"), ["user_id"] = r.Me, ["wq_id"] = r.Get("wq_id"), ["szr_id"] = r.Get("szr_id")
            });
        }

        JsonNode MyDiscount(Request r)
        {
            var mine = Where("knapsack", "user_id", r.Me).Select(k => (JsonNode)Pick("name goods_name goods_link exp_from exp_to id:i gid:i",
                new JsonObject { ["id"] = S(k["id"]), ["gid"] = S(k["wq_id"]) }, Where("coupons", "id", S(k["wq_id"])).FirstOrDefault())).ToArray();
            return Ok(new JsonObject
            {
                ["user_id"] = r.Me, ["total"] = mine.Length.ToString(), ["page_size"] = 20, ["page_no"] = r.Get("page_no"),
                ["weiquan"] = new JsonArray(mine)
            });
        }

        JsonNode GetNearbyUser(Request r)
        {
            string sex = r.Get("sex") == "男" ? "1" : r.Get("sex") == "女" ? "2" : "";
            var me = User(r.Me);
            var others = State["users"].AsObject().Select(u => u.Value).Where(u => S(u["id"]) != r.Me && (sex == "" || S(u["sex"]) == sex));
            return Ok(new JsonArray(others.Select(u => (JsonNode)Pick("distance nickname headImg user_id:i sex:i",
                new JsonObject { ["distance"] = Distance(me, u), ["user_id"] = S(u["id"]) }, u)).ToArray()));
        }

        /// <summary>Kilometres between two users' reported positions, "" when one is unknown.</summary>
        static string Distance(JsonNode a, JsonNode b)
        {
            double[] p = new[] { "longitude", "latitude" }.SelectMany(k => new[] { a[k], b[k] })
                .Select(n => double.TryParse(S(n).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : double.NaN)
                .ToArray();
            if (p.Any(double.IsNaN))
            {
                return "";
            }
            double dx = (p[0] - p[1]) * 111.32 * Math.Cos(p[2] * Math.PI / 180);
            double dy = (p[2] - p[3]) * 110.57;
            return Math.Sqrt(dx * dx + dy * dy).ToString("0.0", CultureInfo.InvariantCulture) + "km";
        }

        /// <summary>The map web service's reverse geocoding: the places of the data within 1 km of "lat,lng", nearest first,
        /// as POIs when get_poi=1, the nearest one's address as the address; a location off the globe is refused.</summary>
        JsonNode Geocoder(Request r)
        {
            var at = r.Get("location").Split(',');
            double lat = 0, lng = 0;
            if (at.Length != 2 || !double.TryParse(at[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                || !double.TryParse(at[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lng) || Math.Abs(lat) > 90 || Math.Abs(lng) > 180)
            {
                return new JsonObject { ["status"] = 310, ["message"] = "请求参数信息有误" };
            }
            var here = new JsonObject { ["latitude"] = at[0], ["longitude"] = at[1] };
            var near = List("places").Select(p => (p, km: double.Parse(Distance(here, p).Replace("km", ""), CultureInfo.InvariantCulture)))
                .Where(x => x.km <= 1).OrderBy(x => x.km).ToList();
            return new JsonObject
            {
                ["status"] = 0, ["message"] = "query ok", ["result"] = new JsonObject
                {
                    ["address"] = near.Count > 0 ? S(near[0].p["address"]) : "",
                    ["pois"] = new JsonArray(near.Where(x => r.Get("get_poi") == "1").Select(x => (JsonNode)new JsonObject
                    {
                        ["title"] = S(x.p["title"]), ["address"] = S(x.p["address"]), ["_distance"] = x.km * 1000,
                    }).ToArray()),
                },
            };
        }

        JsonNode UpdFriendInfo(Request r)
        {
            var friend = Friend(r.Me, r.Get("friend_id"));
            if (friend == null)
            {
                return Fail("Not a friend");
            }
            friend["note_name"] = r.Get("note_name");
            return Ok("");
        }

        JsonNode AddUserFriend(Request r)
        {
            string other = r.Get("friend_id");
            if (other == r.Me || User(other) == null || Friend(r.Me, other) != null)
            {
                return Fail(other == r.Me ? "Cannot add yourself" : User(other) == null ? "No such user" : "Already friends", 0);
            }
            List("friends").Add(new JsonObject { ["user_id"] = other, ["friend_id"] = r.Me, ["note_name"] = "" });
            List("friends").Add(new JsonObject { ["user_id"] = r.Me, ["friend_id"] = other, ["note_name"] = "" });
            return Ok(Int(other), "Friend added");
        }

        JsonNode Report(Request r)
        {
            return Add("reports", new JsonObject
            {
                ["path"] = r.Path, ["user_id"] = r.Me, ["be_report_user_id"] = r.Get("be_report_user_id"),
                ["report_type"] = r.Get("report_type"), ["report_content"] = r.Get("report_content"), ["time"] = Now()
            }, "Report received");
        }

        /// <summary>Moments newest first: 2 square (all), 3 friends and own, 4 nearby (others), 5 one user's (to_id).</summary>
        JsonNode GetDynamicList(Request r)
        {
            string me = r.Me;
            IEnumerable<JsonNode> moments = List("moments").OrderByDescending(m => Int(S(m["dynamic_id"])));
            switch (r.Get("dynamic_type"))
            {
                case "3":
                    moments = moments.Where(m => S(m["user_id"]) == me || Friend(me, S(m["user_id"])) != null);
                    break;
                case "4":
                    moments = moments.Where(m => S(m["user_id"]) != me);
                    break;
                case "5":
                    moments = moments.Where(m => S(m["user_id"]) == To(r));
                    break;
            }
            var all = moments.ToList();
            int page = Math.Max(1, Int(r.Get("page")));
            int size = Math.Max(1, r.Get("page_num") != "" ? Int(r.Get("page_num")) : 20);
            var data = all.Skip((page - 1) * size).Take(size).Select(m =>
            {
                string owner = S(m["user_id"]);
                var id = S(m["dynamic_id"]);
                var derived = new JsonObject
                {
                    ["favor_num"] = Where("likes", "dynamic_id", id).Count().ToString(),
                    ["comment_num"] = Where("comments", "dynamic_id", id).Count().ToString(),
                    ["favor_type"] = Where("likes", "dynamic_id", id).Any(l => S(l["user_id"]) == me) ? 3 : 2,
                    ["dynamic_user_headImg"] = S(User(owner)?["headImg"]),
                    ["dynamic_user_name"] = S(User(owner)?["nickname"]),
                    // 3 own, 0 already a friend, 1 not yet (shows the follow button).
                    ["friend_type"] = owner == me ? 3 : Friend(me, owner) != null ? 0 : 1
                };
                return (JsonNode)Pick(MomentShape, derived, m);
            });
            return Ok(new JsonObject
            {
                ["current_page"] = page, ["last_page"] = Math.Max(1, (all.Count + size - 1) / size), ["per_page"] = size,
                ["total"] = all.Count, ["data"] = new JsonArray(data.ToArray())
            });
        }

        /// <summary>favor_status 3 likes, 2 unlikes; answers the new like count.</summary>
        JsonNode DynamicFavor(Request r)
        {
            string id = r.Get("dynamic_id");
            if (Moment(id) == null)
            {
                return Fail("No such moment");
            }
            Remove("likes", l => S(l["dynamic_id"]) == id && S(l["user_id"]) == r.Me);
            if (r.Get("favor_status") == "3")
            {
                List("likes").Add(new JsonObject { ["dynamic_id"] = Int(id), ["user_id"] = r.Me });
            }
            return Ok(Where("likes", "dynamic_id", id).Count().ToString());
        }

        JsonNode DynamicComment(Request r)
        {
            if (Moment(r.Get("dynamic_id")) == null)
            {
                return Fail("No such moment");
            }
            return Add("comments", new JsonObject
            {
                ["id"] = NextId("comments", "id"), ["dynamic_id"] = Int(r.Get("dynamic_id")), ["user_id"] = r.Me,
                ["content"] = r.Get("content"), ["creat_time"] = Now()
            });
        }

        /// <summary>A new moment from the content and the uploaded pictures (picture_text[]) and video (video_text).</summary>
        JsonNode ReleaseDynamic(Request r)
        {
            var pictures = r.Files.Where(f => f.Name.StartsWith("picture_text")).Select(f => (JsonNode)Save(f)).ToArray();
            var video = r.Files.Where(f => f.Name == "video_text").Select(Save).FirstOrDefault() ?? "";
            int id = NextId("moments", "dynamic_id");
            List("moments").Add(new JsonObject
            {
                ["dynamic_id"] = id, ["user_id"] = r.Me, ["content"] = r.Get("content"), ["create_time"] = Now(),
                ["picture_text"] = new JsonArray(pictures), ["video_text"] = video
            });
            return Ok(id, "Published");
        }

        /// <summary>Game-room hosts: a room for the user; type 1 from the quiz host, 2 from the gobang host.</summary>
        JsonNode CreateRoom(Request r)
        {
            int roomId = NextId("rooms", "room_id");
            string url = "http://" + r.Host + "/room/play";
            List("rooms").Add(new JsonObject
            {
                ["id"] = NextId("rooms", "id"), ["room_id"] = roomId, ["user_id"] = r.Me, ["mch_id"] = r.Get("mch_id"),
                ["game_type"] = Int(r.Get("game_type")), ["room_name"] = r.Get("room_name"), ["award_id"] = Int(r.Get("award_id")),
                ["create_time"] = Now(), ["status"] = 1, ["player_one"] = S(User(r.Me)?["nickname"]), ["player_two"] = "", ["Url"] = url
            });
            return new JsonObject
            {
                ["status"] = 1, ["message"] = "OK", ["result"] = roomId.ToString(), ["Url"] = url, ["code"] = 1,
                ["type"] = r.Host.StartsWith("ufive.") ? 2 : 1
            };
        }
    }
}
