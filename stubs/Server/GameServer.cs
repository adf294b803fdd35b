// Stand-in for the game's server: the HTTP endpoints the client calls and the WebSocket, on one loopback port.
using System.Globalization;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandInServer;

public class Req
{
    public HttpContext Context;
    public IFormCollection Form;
    public Account Acc;
    public string Field(string name) => Form?[name].FirstOrDefault() ?? Context.Request.Query[name].FirstOrDefault();
    public string Route(string name) => Context.Request.RouteValues[name]?.ToString();
    public int Int(string name)
    {
        var text = Route(name) ?? Field(name);
        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            throw new ApiError("INVALID_PARAMETER");
        return (int)Math.Round(value);
    }
}

public static class GameServer
{
    public const string TokenField = "authenticate_token";
    public const string TermsOfUse = "Terms of use:\n\"Play fair\", be kind to other players, and keep your password to yourself.";
    public static World Current { get; private set; }

    // Starts the server on http://127.0.0.1:<port> with a fresh world from the seed file and returns once it listens.
    public static WebApplication Start(int port, string seedPath = null)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        builder.Logging.ClearProviders();
        builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(2));
        var world = new World(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        world.BaseUrl = $"http://127.0.0.1:{port}";
        Current = world;
        builder.Services.AddSingleton(world);
        var app = builder.Build();
        app.UseWebSockets();
        app.Use(async (c, next) =>
        {
            if (c.WebSockets.IsWebSocketRequest) await Socket(world, c);
            else
            {
                lock (world.Requests) world.Requests.Add(c.Request.Path);
                await next();
            }
        });
        MapAccounts(app, world);
        MapGame(app, world);
        MapFights(app, world);
        app.MapFallback(() => Results.Json(Error("NOT_FOUND"), World.Json, statusCode: 404));
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    static object Error(string code) => new { status = "error", data = new { code, message = code } };

    static async Task<Req> Read(HttpContext c)
    {
        var r = new Req { Context = c };
        if (c.Request.HasFormContentType) r.Form = await c.Request.ReadFormAsync();
        return r;
    }

    static void Auth(World w, Req r)
    {
        string token = r.Context.Request.Headers[TokenField].FirstOrDefault();
        if (string.IsNullOrEmpty(token)) token = r.Field(TokenField);
        r.Acc = w.ByToken(token) ?? throw new ApiError("NOT_SIGNED_IN");
    }

    // An API endpoint: replies {"status":"ok","data":…} or {"status":"error","data":{"code","message"}}.
    static void Api(WebApplication app, World w, string pattern, Func<Req, object> handler, bool auth = true)
    {
        app.MapMethods(pattern, new[] { "GET", "POST" }, async (HttpContext c) =>
        {
            var r = await Read(c);
            try
            {
                object data;
                lock (w)
                {
                    if (auth) Auth(w, r);
                    data = handler(r);
                }
                return Results.Json(new { status = "ok", data }, World.Json);
            }
            catch (ApiError e)
            {
                return Results.Json(Error(e.Message), World.Json);
            }
        });
    }

    // A non-API endpoint: the client takes the body as it is.
    static void Raw(WebApplication app, World w, string pattern, Func<Req, string> handler, bool auth = true)
    {
        app.MapMethods(pattern, new[] { "GET", "POST" }, async (HttpContext c) =>
        {
            var r = await Read(c);
            try
            {
                lock (w)
                {
                    if (auth) Auth(w, r);
                    return Results.Text(handler(r), "text/plain");
                }
            }
            catch (ApiError e)
            {
                return Results.Text(e.Message, "text/plain", statusCode: 400);
            }
        });
    }

    static object Empty => new { };

    static object SignedIn(World w, Account acc)
    {
        acc.Token ??= Guid.NewGuid().ToString("N");
        return new { access_token = acc.Token, user = acc.User, gamecharacter = w.Gc(acc) };
    }

    static int FirstCourse(World w) => (int)w.Courses[0]["id"];

    static object OpenId(World w, string provider, string id, Action<UserRow, string> setId)
    {
        if (string.IsNullOrEmpty(id)) throw new ApiError("INVALID_TOKEN");
        var name = provider + "_" + id.ToLowerInvariant();
        var acc = w.ByName(name);
        if (acc == null)
        {
            acc = w.NewAccount(name, null, id, FirstCourse(w));
            setId(acc.User, id);
        }
        return SignedIn(w, acc);
    }

    static JsonObject Course(World w, Func<JsonNode, bool> match)
    {
        var c = w.Courses.FirstOrDefault(match)?.DeepClone().AsObject() ?? throw new ApiError("COURSE_NOT_FOUND");
        c.Remove("free");
        return c;
    }

    static void SwitchCourse(Account acc, int id)
    {
        if (!acc.Courses.Contains(id)) acc.Courses.Add(id);
        acc.User.current_course_id = id;
        acc.Gc.course_id = id;
    }

    static IEnumerable<JsonNode> Messages(World w, Account acc, string kind)
    {
        var all = w.Seed["messages"][kind].AsArray();
        return kind switch
        {
            "public" => all.Where(m => (int)m["course_id"] == acc.User.current_course_id || (int)m["course_id"] == 0),
            "private" => all.Where(m => (string)m["to"] == acc.User.account),
            _ => all.Where(m => acc.Classes.Contains((int)m["class_id"])),
        };
    }

    static IEnumerable<JsonNode> AllMessages(World w, Account acc) =>
        new[] { "public", "private", "group" }.SelectMany(k => Messages(w, acc, k)).Where(m => !acc.DeletedMessages.Contains((int)m["id"]));

    static IEnumerable<JsonNode> OpenMissions(World w, Account acc) => w.Missions.Where(m =>
        !acc.DoneMissions.Contains((int)m["id"]) && ((int)m["dependent_mission_id"] == 0 || acc.DoneMissions.Contains((int)m["dependent_mission_id"])));

    static double MissionRatio(Account acc, JsonNode m) =>
        acc.MissionId == (int)m["id"] ? Math.Min(1.0, acc.MissionProgress / (double)(int)m["config"][1]) : 0;

    static object Ranking(World w, Account acc, Func<Account, int> value, int count)
    {
        w.Gc(acc);
        object group(string name, IEnumerable<Account> members)
        {
            var sorted = members.OrderByDescending(value).ThenBy(a => a.Gc.id).ToList();
            var ranks = sorted.Select(a => new { gamecharacter_id = a.Gc.id, number = value(a), rank = 1 + sorted.Count(o => value(o) > value(a)), nickname = a.User.nickname }).ToList();
            int me = sorted.IndexOf(acc);
            return new { name, topten = ranks.Take(Math.Min(10, count)), near = me < 0 ? ranks.Take(0) : ranks.Skip(Math.Max(0, me - 2)).Take(5) };
        }
        var groups = new List<object> { group("World", w.Accounts.Where(a => a.Gc.character_id != -1 || a == acc)) };
        foreach (var id in acc.Classes)
            groups.Add(group((string)w.Find(w.Classes, "id", id)["name"], w.Accounts.Where(a => a.Classes.Contains(id) && value(a) > 0))); // a class lists who scored
        return groups;
    }

    static object MonsterView(JsonNode m) => new
    {
        id = (int)m["id"], kind = (string)m["kind"], name = (string)m["name"], money = (int)m["money"],
        level = (int)m["level"], sell_price = (int)m["sell_price"], url = (string)m["url"],
    };

    static void MapAccounts(WebApplication app, World w)
    {
        Api(app, w, "/api/sign_in", r =>
        {
            var acc = w.ByName((r.Field("account") ?? "").Trim().ToLowerInvariant());
            if (acc == null || acc.Password == null || acc.Password != r.Field("password"))
                throw new ApiError("WRONG_ACCOUNT_OR_PASSWORD");
            return SignedIn(w, acc);
        }, auth: false);
        Api(app, w, "/api/sign_up", r =>
        {
            var name = (r.Field("account") ?? "").Trim().ToLowerInvariant();
            var password = r.Field("password");
            if (name == "" || string.IsNullOrEmpty(password)) throw new ApiError("FIELD_EMPTY");
            if (w.ByName(name) != null) throw new ApiError("AlreadyTaken");
            return new { user = w.NewAccount(name, password, name, FirstCourse(w)).User };
        }, auth: false);
        Api(app, w, "/api/open_id/facebook/{token}/{uid}", r => OpenId(w, "facebook", r.Route("uid"), (u, id) => u.facebook_id = id), false);
        // The id token names its user ("google-token-<id>" from the sign-in stand-in), as a verified token's subject would.
        Api(app, w, "/api/open_id/google_play_service", r => OpenId(w, "google", r.Field("id_token")?.Replace("google-token-", ""), (u, id) => u.google_id = id), false);
        Api(app, w, "/api/open_id/qq/{token}/{uid}/{name?}", r => OpenId(w, "qq", r.Route("uid"), (u, id) => u.qq_connect_id = id), false);
        Api(app, w, "/api/open_id/wechat/{token}/{uid}", r => OpenId(w, "wechat", r.Route("uid"), (u, id) => u.wechat_id = id), false);
        Raw(app, w, "/application/terms_of_use", r => TermsOfUse, auth: false);
        app.MapMethods("/UnityApp/config.json", new[] { "GET", "POST" }, () =>
        {
            var info = new[] { "China", "Global" }.Select(country => new
            {
                country,
                config = w.Config,
            });
            var platforms = new[] { "Android", "IPhonePlayer", "WindowsEditor", "OSXEditor", "LinuxEditor", "WindowsPlayer", "OSXPlayer", "LinuxPlayer" };
            return Results.Json(platforms.Select(platform => new { platform, info }), World.Json);
        });

        Api(app, w, "/api/users/change_password", r =>
        {
            if (r.Acc.Password == null || r.Acc.Password != r.Field("org_password")) throw new ApiError("WRONG_PASSWORD");
            if (string.IsNullOrEmpty(r.Field("new_password"))) throw new ApiError("FIELD_EMPTY");
            r.Acc.Password = r.Field("new_password");
            return Empty;
        });
        Api(app, w, "/api/users/update_locale", r =>
        {
            r.Acc.User.language_setting = r.Field("locale") ?? "en";
            return r.Acc.User;
        });
        Api(app, w, "/api/users/app_register_for_push", r =>
        {
            r.Acc.PushRegId = r.Field("reg_id");
            return Empty;
        });
        Raw(app, w, "/users/get_nearby_user_gc_id", r =>
        {
            int x = r.Int("x"), y = r.Int("y");
            var ids = w.Map.Values.Where(h => h.Owner != 0 && Distance(h, x, y) <= 3).Select(h => h.Owner).Distinct();
            return JsonSerializer.Serialize(ids);
        });

        Api(app, w, "/api/courses_lobby/courses", r => new
        {
            public_courses = w.Courses.Where(c => (bool)c["is_public"]).Select(c => Course(w, o => o == c)),
            own_courses = r.Acc.Courses.Select(id => Course(w, c => (int)c["id"] == id)),
            free_courses = w.Courses.Where(c => (bool)c["free"] && !r.Acc.Courses.Contains((int)c["id"])).Select(c => Course(w, o => o == c)),
        });
        Api(app, w, "/api/courses_lobby/course_info/{code}", r => Course(w, c => (string)c["course_code"] == r.Route("code")));
        Api(app, w, "/api/courses_lobby/enroll_course", r =>
        {
            SwitchCourse(r.Acc, (int)Course(w, c => (string)c["course_code"] == r.Field("course_code"))["id"]);
            return Empty;
        });
        Api(app, w, "/api/courses_lobby/join_integrated_course", r =>
        {
            SwitchCourse(r.Acc, (int)Course(w, c => (string)c["course_code"] == "INT3GR4TED_W0RLD")["id"]);
            return Empty;
        });
        Api(app, w, "/api/courses/switch_course/{id}", r =>
        {
            int id = r.Int("id");
            if (!r.Acc.Courses.Contains(id)) throw new ApiError("COURSE_NOT_ENROLLED");
            SwitchCourse(r.Acc, id);
            return Empty;
        });

        Api(app, w, "/api/gamecharacters/characters", r => w.Seed["characters"]);
        Api(app, w, "/api/gamecharacters/choose_character/{id}", r =>
        {
            if (w.Find(w.Seed["characters"]["characters"].AsArray(), "id", r.Int("id")) == null) throw new ApiError("CHARACTER_NOT_FOUND");
            r.Acc.Gc.character_id = r.Int("id");
            return w.Gc(r.Acc);
        });
        Api(app, w, "/api/gamecharacters/join_group/{code}/{seat}", r =>
        {
            var cls = w.Classes.FirstOrDefault(c => string.Equals((string)c["code"], r.Route("code"), StringComparison.OrdinalIgnoreCase))
                ?? throw new ApiError("WRONG_CLASSCODE_MESSAGE");
            int id = (int)cls["id"], seats = (int)cls["seats"];
            if (r.Acc.Classes.Contains(id)) throw new ApiError("YOU_HAD_JOINED_CLASS");
            if (seats > 0)
            {
                if (!int.TryParse(r.Route("seat"), out var seat) || seat < 1 || seat > seats || w.Seats.ContainsKey(id * 1000 + seat))
                    throw new ApiError("WRONG_SEAT_NUMBER");
                w.Seats[id * 1000 + seat] = r.Acc.Gc.id;
            }
            r.Acc.Classes.Add(id);
            r.Acc.Gc.current_group_id = id;
            return Empty;
        });
        Api(app, w, "/api/gamecharacters/joined_groups", r => r.Acc.Classes.Select(id => w.Find(w.Classes, "id", id))
            .Select(c => new { name = (string)c["name"], leaders_name = c["leaders_name"] }));

        Api(app, w, "/api/contents/course_publisher_data", r => new
        {
            question_source = r.Acc.Gc.question_source,
            doing_section_ids = r.Acc.DoingSections,
            own_publisher_data = w.Seed["publishers"],
        });
        Api(app, w, "/api/contents/update_doing_sections", r =>
        {
            try { r.Acc.DoingSections = JsonNode.Parse(r.Field("section_ids") ?? "[]").AsArray().Select(n => (int)n).ToList(); }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException) { throw new ApiError("INVALID_PARAMETER"); }
            r.Acc.Gc.doing_question_sets = JsonSerializer.Serialize(r.Acc.DoingSections);
            return Empty;
        });

        Api(app, w, "/api/messages/", r => AllMessagesReply(w, r.Acc));
        Api(app, w, "/api/messages/delete_private_msg/{type}/{id}", r =>
        {
            int id = r.Int("id");
            if (!Messages(w, r.Acc, "private").Any(m => (int)m["id"] == id) || r.Acc.DeletedMessages.Contains(id))
                throw new ApiError("MESSAGE_NOT_FOUND");
            r.Acc.DeletedMessages.Add(id);
            return Empty;
        });

        Api(app, w, "/api/missions/mission_list", r => new
        {
            current_mission_id = r.Acc.MissionId,
            missions = OpenMissions(w, r.Acc).Select(m =>
            {
                var o = m.DeepClone().AsObject();
                o["finish_ratio"] = MissionRatio(r.Acc, m);
                return o;
            }),
        });
        Api(app, w, "/api/missions/start_mission/{id}", r =>
        {
            int id = r.Int("id");
            if (!OpenMissions(w, r.Acc).Any(m => (int)m["id"] == id)) throw new ApiError("MISSION_NOT_FOUND");
            if (r.Acc.MissionId != 0 && r.Acc.MissionId != id) throw new ApiError("MISSION_ALREADY_STARTED");
            if (r.Acc.MissionId != id) r.Acc.MissionProgress = 0;
            r.Acc.MissionId = id;
            r.Acc.Gc.question_source = 1;
            return Empty;
        });
        Api(app, w, "/api/missions/quit_mission/{id}", r =>
        {
            if (r.Acc.MissionId != r.Int("id")) throw new ApiError("MISSION_NOT_STARTED");
            r.Acc.MissionId = 0;
            r.Acc.Gc.question_source = 2;
            return Empty;
        });
        Raw(app, w, "/mission/finish_mission", r =>
        {
            var m = w.Find(w.Missions, "id", r.Int("mid"));
            if (m == null || r.Acc.MissionId != (int)m["id"] || MissionRatio(r.Acc, m) < 1)
                return "{\"finished\":false}";
            var reward = w.Find(w.Monsters, "url", m["reward"][1].DeepClone());
            if (reward != null) w.AddToBag(r.Acc, (int)reward["id"], (int)m["reward"][2]);
            r.Acc.DoneMissions.Add(r.Acc.MissionId);
            r.Acc.MissionId = 0;
            r.Acc.Gc.question_source = 2;
            return "{\"finished\":true}";
        });

        Api(app, w, "/api/rankings/territory/{count}/{period}", r => Ranking(w, r.Acc, a => a.Gc.hexagon_occupation, r.Int("count")));
        Api(app, w, "/api/rankings/problem_solving/{count}/{period}", r => Ranking(w, r.Acc, a => a.Gc.problem_solving, r.Int("count")));

        Api(app, w, "/api/backpack/shop_items", r => w.Monsters.Select(MonsterView));
        Api(app, w, "/api/backpack/monsters_translation", r => w.Monsters.Select(m =>
        {
            var o = new JsonObject { ["id"] = (int)m["id"] };
            foreach (var locale in new[] { "en", "zh-TW", "zh-CN" })
                o[locale] = new JsonObject { ["name"] = (string)m["en"][0], ["desc"] = (string)m["en"][1], ["feature"] = (string)m["en"][2] };
            return o;
        }));
        Api(app, w, "/api/backpack/buy/{id}/{qty}", r =>
        {
            var m = w.Monster(r.Int("id")) ?? throw new ApiError("ITEM_NOT_FOUND");
            int qty = r.Int("qty"), cost = (int)m["money"] * qty;
            if (qty < 1) throw new ApiError("INVALID_QUANTITY");
            if (r.Acc.Gc.money < cost) throw new ApiError("NOT_ENOUGH_MONEY");
            r.Acc.Gc.money -= cost;
            return new { count = w.AddToBag(r.Acc, (int)m["id"], qty).count_in_bag, money = r.Acc.Gc.money };
        });
        Api(app, w, "/api/backpack/sell/{id}/{qty}", r =>
        {
            var m = w.Monster(r.Int("id")) ?? throw new ApiError("ITEM_NOT_FOUND");
            int qty = r.Int("qty");
            if (qty < 1) throw new ApiError("INVALID_QUANTITY");
            w.TakeFromBag(r.Acc, (int)m["id"], qty);
            r.Acc.Gc.money += (int)m["sell_price"] * qty;
            return new { gc_monster_count = r.Acc.Bag[(int)m["id"]].count_in_bag, money = r.Acc.Gc.money };
        });
        Api(app, w, "/api/backpack/use/{id}/{qty}", r =>
        {
            var m = w.Monster(r.Int("id")) ?? throw new ApiError("ITEM_NOT_FOUND");
            int qty = Math.Max(1, r.Int("qty"));
            if ((string)m["kind"] != "self_prop") throw new ApiError("ITEM_CANNOT_BE_USED");
            w.TakeFromBag(r.Acc, (int)m["id"], qty);
            var gc = r.Acc.Gc;
            gc.quota = Math.Min(gc.quota_maximum, gc.quota + (int)(m["quota"] ?? 0) * qty);
            return Empty;
        });
        Api(app, w, "/api/backpack/place/{hx}/{hy}/{id}/{thx?}/{thy?}", r =>
        {
            var m = w.Monster(r.Int("id")) ?? throw new ApiError("ITEM_NOT_FOUND");
            var h = HexAt(w, r.Int("hx"), r.Int("hy"));
            var kind = (string)m["kind"];
            bool mine = h.Owner == r.Acc.Gc.id;
            if (kind == "monster")
            {
                var terrain = w.Find(w.Terrains, "id", h.TerrainId);
                if (!mine || !(bool)terrain["can_place_monster"]) throw new ApiError("CANNOT_PLACE_HERE");
                w.TakeFromBag(r.Acc, (int)m["id"], 1, placed: true);
                h.Monsters.Add((w.NewHm(), (int)m["id"]));
            }
            else
            {
                if ((kind == "terrain_prop" && !mine) || (kind == "wild_prop" && h.Owner != 0) || kind == "self_prop")
                    throw new ApiError("CANNOT_PLACE_HERE");
                w.TakeFromBag(r.Acc, (int)m["id"], 1);
                h.Hp = Math.Min(w.MaxHp(h.TerrainId), h.Hp + (int)(m["heal"] ?? 0));
            }
            return Empty;
        });
    }

    static object AllMessagesReply(World w, Account acc)
    {
        var reply = new
        {
            last_check_timestamp = acc.LastMessageCheck?.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
            public_msgs = Messages(w, acc, "public").ToList(),
            private_msgs = Messages(w, acc, "private").Where(m => !acc.DeletedMessages.Contains((int)m["id"])).Select(m => new
            {
                id = (int)m["id"], title = (string)m["title"], content = (string)m["content"],
                created_at = (string)m["created_at"], updated_at = (string)m["updated_at"],
                viewed = acc.SeenMessages.Contains((int)m["id"]),
                sender_gc_id = w.ByName((string)m["from"])?.Gc.id,
                reciever_gc_id = acc.Gc.id,
                title_params = (string)m["title_params"], content_params = (string)m["content_params"],
            }).ToList(),
            group_msgs = Messages(w, acc, "group").ToList(),
        };
        foreach (var m in AllMessages(w, acc)) acc.SeenMessages.Add((int)m["id"]);
        acc.LastMessageCheck = DateTime.UtcNow;
        return reply;
    }

    static int Distance(Hex h, int x, int y)
    {
        int dq = h.X - x, dr = h.Y - y;
        return (Math.Abs(dq) + Math.Abs(dr) + Math.Abs(dq + dr)) / 2;
    }

    static Hex HexAt(World w, int x, int y) => w.Map.TryGetValue((x, y), out var h) ? h : throw new ApiError("HEXAGON_NOT_FOUND");

    static bool Fighting(World w, Hex h, Account except) => w.Accounts.Any(a => a != except && a.Room != null && a.Room.X == h.X && a.Room.Y == h.Y);

    // [gcId, [[x, y, cellId, terrainId, status, monsterCount, characterId], …]] per owner; "-1" = the player's own, "0" = wild.
    static JsonArray HexRows(World w, Account acc, IEnumerable<Hex> hexes)
    {
        var groups = new JsonArray();
        foreach (var g in hexes.GroupBy(h => h.Owner == 0 ? "0" : h.Owner == acc.Gc.id ? "-1" : h.Owner.ToString()))
        {
            var rows = g.Select(h =>
            {
                int status = (h.Owner == acc.Gc.id ? 1 : 0) | (Fighting(w, h, null) ? 2 : 0) | (h.Protected ? 4 : 0);
                int character = h.Owner == 0 ? 0 : Math.Max(0, w.ByGc(h.Owner)?.Gc.character_id ?? 0);
                return (JsonNode)new JsonArray(h.X, h.Y, h.CellId, h.TerrainId, status, h.Monsters.Count, character);
            });
            groups.Add(new JsonArray(g.Key, new JsonArray(rows.ToArray())));
        }
        return groups;
    }

    static string CantFight(World w, Account acc, Hex h) =>
        h.Owner == acc.Gc.id ? "This land is already yours." :
        h.Protected ? "This land is protected." :
        Fighting(w, h, acc) ? "Someone is fighting for this land." : null;

    static string CantTrain(World w, Account acc, Hex h) =>
        h.Owner != acc.Gc.id ? "Only your own land can be trained." :
        Fighting(w, h, acc) ? "Someone is fighting for this land." : null;

    static JsonObject MapSetting(World w)
    {
        var s = w.Seed["map"]["setting"].DeepClone().AsObject();
        s["refresh_interval"] = w.Seed["map"]["refresh_interval"].DeepClone();
        return s;
    }

    static void MapGame(WebApplication app, World w)
    {
        Api(app, w, "/api/map/terrains", r => w.Terrains);
        // A retired monster ("retired": true) is left out of the list but keeps its translation.
        Api(app, w, "/api/map/monsters", r => w.Monsters.Where(m => m["retired"] == null).Select(MonsterView));
        Api(app, w, "/api/map/monsters/info/{id}", r => MonsterView(w.Monster(r.Int("id")) ?? throw new ApiError("ITEM_NOT_FOUND")));
        Api(app, w, "/api/map/settings", r => w.Seed["map"]["setting"]);
        Api(app, w, "/api/map/hexagons", r =>
        {
            var found = new List<Hex>();
            for (int i = 0; r.Field($"col_array[{i}][x]") != null; i++)
            {
                int x = r.Int($"col_array[{i}][x]"), y1 = r.Int($"col_array[{i}][y1]"), y2 = r.Int($"col_array[{i}][y2]");
                found.AddRange(w.Map.Values.Where(h => h.X == x && h.Y >= Math.Min(y1, y2) && h.Y <= Math.Max(y1, y2)));
            }
            if (found.Count == 0) throw new ApiError("data nil");
            return HexRows(w, r.Acc, found);
        });
        Api(app, w, "/api/map/hexagon_info/{x}/{y}", r =>
        {
            var h = HexAt(w, r.Int("x"), r.Int("y"));
            return new
            {
                max_exp = h.Level * 100, current_exp = h.Exp, max_hp = w.MaxHp(h.TerrainId), current_hp = h.Hp, level = h.Level,
                is_wild = h.Owner == 0, owner_nickname = w.ByGc(h.Owner)?.User.nickname ?? "",
                cant_fight_status = CantFight(w, r.Acc, h), cant_train_status = CantTrain(w, r.Acc, h),
                monster_list = h.Monsters.Select(m => new { hm_id = m.Hm, monster_id = m.Monster }),
            };
        });
        Api(app, w, "/api/map/refresh", r => new
        {
            map_setting = MapSetting(w),
            hexagon_change = HexRows(w, r.Acc, w.Map.Values),
            gc_data = w.Gc(r.Acc),
            backpackitems = r.Acc.Bag.Values.ToList(),
            new_msg_count = AllMessages(w, r.Acc).Count(m => !r.Acc.SeenMessages.Contains((int)m["id"])),
        });
    }

    static int TypeId(World w, JsonNode q) => (int)w.Seed["question_types"][(string)q["type"]];

    static object QuestionView(World w, JsonNode q) => new
    {
        id = (int)q["id"], status = "published", course_id = 1, difficulty_id = 1, level = 1, maker_gc_id = 0, media_type = 5,
        publisher_id = 1, book_volume_id = 0, section_id = (int)q["section_id"], serial_number = "Q" + (int)q["id"],
        q_info_table_name = (string)q["type"] switch { "choice" => "question_choice", "basic" => "question_basics", _ => "question_fill_ins" },
        q_info_id = (int?)q["info"]?["id"] ?? 0, ques_topic_id = 0, ques_type_id = TypeId(w, q), total_count = 0,
        ans_slot_count = (int)q["ans_slot_count"], average_square_time = 0, average_time = 0,
        title = (string)q["title"], description = "", answer = "", answer_type = (string)q["answer_type"],
        ques_text = new { url = q["page"] == null ? "" : w.BaseUrl + "/question_pages/" + (int)q["id"] },
    };

    static JsonNode PickQuestion(World w, Account acc)
    {
        var pool = w.Questions.ToList();
        if (acc.Gc.question_source == 2 && acc.DoingSections.Count > 0)
            pool = pool.Where(q =>
            {
                int s = (int)q["section_id"];
                return acc.DoingSections.Contains(s) || (w.SectionParent.TryGetValue(s, out var p) && acc.DoingSections.Contains(p));
            }).ToList();
        return pool.Count == 0 ? null : pool[acc.QuestionCursor++ % pool.Count];
    }

    static bool IsRight(JsonNode q, string ans)
    {
        string[] given;
        try { given = JsonNode.Parse(ans).AsArray().Select(n => n?.ToString().Trim() ?? "").ToArray(); }
        catch (Exception) { return false; }
        var key = q["key"].AsArray();
        if ((string)q["type"] == "fill_in")
            return given.Length == key.Count && key.Select((slot, i) =>
                slot.AsArray().Any(a => string.Equals((string)a, given[i], StringComparison.OrdinalIgnoreCase))).All(ok => ok);
        return key.Select(n => (string)n).OrderBy(s => s).SequenceEqual(given.OrderBy(s => s), StringComparer.OrdinalIgnoreCase);
    }

    static object FightData(World w, Account acc)
    {
        var room = acc.Room;
        var q = w.Find(w.Questions, "id", room.QuestionId);
        return new
        {
            is_no_quota = false, is_attack_monster = room.HmId != -1, has_enough_question = true,
            remain_seconds = Math.Max(0, (int)(room.Ends - DateTime.UtcNow).TotalSeconds),
            org_owner_gc_id = room.OrgOwner,
            attack_questions = new[] { QuestionView(w, q) },
            q_infos = q["info"] == null ? new() : new Dictionary<string, JsonNode> { [TypeId(w, q).ToString()] = new JsonArray(q["info"].DeepClone()) },
        };
    }

    static void EndFight(Account acc)
    {
        acc.Room = null;
        acc.Gc.room_id = -1;
    }

    static object StartFight(World w, Account acc, int type, int x, int y, int hm = -1, bool saveEnergy = false)
    {
        var h = HexAt(w, x, y);
        var reason = type == 1 ? CantFight(w, acc, h) : CantTrain(w, acc, h);
        if (reason != null) throw new ApiError(reason);
        if (hm != -1 && !h.Monsters.Any(m => m.Hm == hm)) throw new ApiError("MONSTER_NOT_FOUND");
        EndFight(acc);
        float cost = saveEnergy ? 0.5f : 1f;
        var q = PickQuestion(w, acc);
        if (acc.Gc.quota < cost || q == null) return new { is_no_quota = acc.Gc.quota < cost, is_attack_monster = hm != -1, has_enough_question = q != null };
        acc.Gc.quota -= cost;
        acc.Room = new Room
        {
            Id = w.NewRoom(), X = x, Y = y, Type = type, QuestionId = (int)q["id"], HmId = hm, OrgOwner = h.Owner,
            Ends = DateTime.UtcNow.AddSeconds(World.AttackSeconds),
        };
        acc.Gc.room_id = acc.Room.Id;
        return FightData(w, acc);
    }

    static void LoseMonster(World w, int ownerGc, int monsterId)
    {
        var owner = w.ByGc(ownerGc);
        if (owner != null && owner.Bag.TryGetValue(monsterId, out var item)) item.count = Math.Max(0, item.count - 1);
    }

    static object Submit(World w, Req r)
    {
        var acc = r.Acc;
        var room = acc.Room ?? throw new ApiError("NO_FIGHT");
        if (r.Int("qid") != room.QuestionId) throw new ApiError("WRONG_QUESTION");
        var q = w.Find(w.Questions, "id", room.QuestionId);
        bool right = r.Field("timeout") != "true" && DateTime.UtcNow <= room.Ends.AddSeconds(5) && IsRight(q, r.Field("ans") ?? "[]");
        EndFight(acc);
        var gc = acc.Gc;
        var h = w.Map[(room.X, room.Y)];
        int max = w.MaxHp(h.TerrainId), money = 0, exp = 0;
        int? damage = null, levelUp = null;
        bool changed = false;
        object award = null;
        JsonArray heal = null;
        if (right)
        {
            gc.problem_solving++;
            if (acc.MissionId != 0) acc.MissionProgress++;
            gc.money += money = 10;
            gc.exp += exp = 10;
            if (gc.exp >= gc.level * 100) levelUp = ++gc.level;
            if (room.Type == 2)
            {
                int healed = Math.Min(World.Heal, max - h.Hp);
                h.Hp += healed;
                h.Exp += 10;
                if (h.Exp >= h.Level * 100) { h.Level++; h.Exp = 0; }
                heal = new JsonArray(h.X, h.Y, h.Hp, max, healed);
            }
            else if (room.HmId != -1)
            {
                damage = 0;
                int i = h.Monsters.FindIndex(m => m.Hm == room.HmId);
                if (i >= 0)
                {
                    int monster = h.Monsters[i].Monster;
                    h.Monsters.RemoveAt(i);
                    LoseMonster(w, h.Owner, monster);
                    w.AddToBag(acc, monster, 1);
                    award = new { id = monster };
                }
            }
            else
            {
                damage = World.Damage;
                h.Hp -= World.Damage;
                if (h.Hp <= 0)
                {
                    int former = h.Owner;
                    foreach (var m in h.Monsters) LoseMonster(w, former, m.Monster);
                    h.Monsters.Clear();
                    w.Claim(h, gc.id);
                    changed = true;
                    if (former != 0) w.Send("afterAttack", new JsonObject { ["attackerName"] = acc.User.nickname }, new[] { former });
                }
            }
        }
        return new
        {
            correct = right ? 1 : 0, money, exp, total_damage = damage, level_up_data = levelUp,
            hexagon_owner_changed = changed, need_update_quota = true, award_monster = award, heal_hexagon_data = heal,
        };
    }

    static void MapFights(WebApplication app, World w)
    {
        Api(app, w, "/api/rooms/attack/{save}/{x}/{y}/{hm?}", r => StartFight(w, r.Acc, 1, r.Int("x"), r.Int("y"),
            r.Route("hm") == null ? -1 : r.Int("hm"), string.Equals(r.Route("save"), "true", StringComparison.OrdinalIgnoreCase)));
        Api(app, w, "/api/rooms/train", r => StartFight(w, r.Acc, 2, r.Int("x"), r.Int("y")));
        Api(app, w, "/api/rooms/submit/{qid}", r => Submit(w, r));
        Api(app, w, "/api/rooms/give_up", r =>
        {
            EndFight(r.Acc);
            return Empty;
        });
        Raw(app, w, "/question_pages/{id}", r => (string)w.Find(w.Questions, "id", r.Int("id"))?["page"] ?? throw new ApiError("QUESTION_NOT_FOUND"), auth: false);
        Api(app, w, "/api/rooms/resume_fight", r => r.Acc.Room == null ? throw new ApiError("NO_FIGHT") : FightData(w, r.Acc));
        Api(app, w, "/api/questions/explanation/{qid}", r =>
        {
            var q = w.Find(w.Questions, "id", r.Int("qid")) ?? throw new ApiError("QUESTION_NOT_FOUND");
            var info = q["info"];
            var answers = q["key"].ToJsonString();
            return (string)q["type"] switch
            {
                "choice" => new { partial_name = "choice_question", local = (object)new { choice_q = info } },
                "basic" => new { partial_name = "true_or_false", local = (object)new { tf_ques = info, answers } },
                _ => new { partial_name = "fill_in_question", local = (object)new { fill_in_q = info, answers } },
            };
        });
    }

    // WebSocket on any path: registerClientInfo, refreshMap and simpleAction in; refreshMap, simpleAction, afterAttack out.
    static async Task Socket(World w, HttpContext c)
    {
        using var ws = await c.WebSockets.AcceptWebSocketAsync();
        var stopping = c.RequestServices.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping;
        w.AddSocket(ws);
        var buffer = new byte[16384];
        try
        {
            while (ws.State == WebSocketState.Open)
            {
                using var text = new MemoryStream();
                WebSocketReceiveResult res;
                do
                {
                    res = await ws.ReceiveAsync(buffer, stopping);
                    text.Write(buffer, 0, res.Count);
                } while (!res.EndOfMessage);
                if (res.MessageType == WebSocketMessageType.Close)
                {
                    await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    break;
                }
                if (res.MessageType == WebSocketMessageType.Text) OnSocketMessage(w, ws, Encoding.UTF8.GetString(text.ToArray()));
            }
        }
        catch (Exception e) when (e is WebSocketException || e is OperationCanceledException) { }
        finally { w.RemoveSocket(ws); }
    }

    static void OnSocketMessage(World w, WebSocket ws, string text)
    {
        try
        {
            var msg = JsonNode.Parse(text);
            var data = msg["data"];
            List<int> ids(JsonNode list) => list.AsArray().Select(n => int.Parse(n.ToString())).ToList();
            switch ((string)msg["action"])
            {
                case "registerClientInfo":
                    w.Register(ws, int.Parse(data["userGCId"].ToString()));
                    break;
                case "refreshMap":
                    w.Send("refreshMap", new JsonObject(), ids(data), ws);
                    break;
                case "simpleAction":
                    w.Send("simpleAction", new JsonObject { ["action"] = data["action"]?.DeepClone(), ["params"] = data["params"]?.DeepClone() }, ids(data["gcids"]), ws);
                    break;
            }
        }
        catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException || e is NullReferenceException) { }
    }
}
