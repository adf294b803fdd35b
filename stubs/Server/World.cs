// Stand-in for the game's server: the world and account state kept in memory, loaded from seed.json.
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandInServer;

public class ApiError : Exception
{
    public ApiError(string code) : base(code) { }
}

// Field names match src/User.cs.
public class UserRow
{
    public int id { get; set; }
    public string account { get; set; }
    public string language_setting { get; set; } = "en";
    public string twitter_id { get; set; } = "";
    public string google_id { get; set; } = "";
    public string facebook_id { get; set; } = "";
    public string clever_id { get; set; } = "";
    public string email { get; set; } = "";
    public int current_course_id { get; set; }
    public int login_streak { get; set; } = 1;
    public int school_id { get; set; }
    public string nickname { get; set; }
    public string realname { get; set; } = "";
    public string qq_connect_id { get; set; } = "";
    public string wechat_id { get; set; } = "";
}

// Field names match src/Gamecharacter.cs.
public class GcRow
{
    public int id { get; set; }
    public int user_id { get; set; }
    public int course_id { get; set; }
    public int question_source { get; set; } = 2;
    public float quota { get; set; }
    public float quota_maximum { get; set; }
    public int exp { get; set; }
    public int level { get; set; } = 1;
    public int room_id { get; set; } = -1;
    public int cell_id { get; set; }
    public int character_id { get; set; } = -1;
    public int current_group_id { get; set; }
    public int daily_reward_progress { get; set; }
    public int dead_times { get; set; }
    public int hexagon_occupation { get; set; }
    public int hexagon_occupation_rank { get; set; }
    public int money { get; set; }
    public int problem_solving { get; set; }
    public int problem_solving_rank { get; set; }
    public int q_point { get; set; }
    public int sent_msg_count { get; set; }
    public string doing_question_sets { get; set; } = "[]";
}

public class BagItem
{
    public int id { get; set; }
    public int count { get; set; }
    public int count_in_bag { get; set; }
    public int monster_id { get; set; }
    public int gamecharacter_id { get; set; }
}

public class Account
{
    public string Password, Token, PushRegId;
    public UserRow User;
    public GcRow Gc;
    public List<int> Courses = new(), Classes = new(), DoingSections = new(), DoneMissions = new();
    public Dictionary<int, BagItem> Bag = new();
    public HashSet<int> SeenMessages = new(), DeletedMessages = new();
    public DateTime? LastMessageCheck;
    public int MissionId, MissionProgress, QuestionCursor;
    public Room Room;
}

public class Room
{
    public int Id, X, Y, Type, QuestionId, HmId, OrgOwner;
    public DateTime Ends;
}

public class Hex
{
    public int X, Y, CellId, TerrainId, Owner, Hp, Exp, Level = 1;
    public bool Protected;
    public List<(int Hm, int Monster)> Monsters = new();
}

public class World
{
    public static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = null, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public const int AttackSeconds = 60, Damage = 60, Heal = 30;

    public JsonObject Seed;
    public string BaseUrl;
    public List<Account> Accounts = new();
    public Dictionary<(int, int), Hex> Map = new();
    public Dictionary<int, int> SectionParent = new();
    public Dictionary<int, int> Seats = new(); // key classId * 1000 + seat -> gc id
    public readonly List<string> Requests = new(); // the paths asked for, in order
    readonly List<(WebSocket Socket, int GcId)> sockets = new();
    int nextId = 1, nextHm = 1, nextItem = 1, nextRoom = 1;

    // What /UnityApp/config.json gives every platform and country (a test may change it).
    public JsonObject Config = new() { ["is_force_upgrade"] = false, ["current_version"] = "0.0.0",
        ["download_path"] = "https://example.invalid/download", ["remote_actions"] = new JsonArray() };

    public JsonArray Terrains => Seed["terrains"].AsArray();
    public JsonArray Monsters => Seed["monsters"].AsArray();
    public JsonArray Questions => Seed["questions"].AsArray();
    public JsonArray Courses => Seed["courses"].AsArray();
    public JsonArray Classes => Seed["classes"].AsArray();
    public JsonArray Missions => Seed["missions"].AsArray();

    public World(string seedPath)
    {
        Seed = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
        var map = Seed["map"];
        int cols = (int)map["columns"], rows = (int)map["rows"];
        var pattern = map["terrain_pattern"].AsArray().Select(n => (int)n).ToArray();
        for (int x = 0; x < cols; x++)
            for (int y = -(x / 2); y < rows - x / 2; y++)
            {
                int terrain = pattern[(x * 3 + y * 2 + 100) % pattern.Length];
                Map[(x, y)] = new Hex { X = x, Y = y, CellId = x * 100 + y + 50, TerrainId = terrain, Hp = MaxHp(terrain) };
            }
        foreach (var p in map["protected"].AsArray())
            Map[((int)p[0], (int)p[1])].Protected = true;
        foreach (var pub in Seed["publishers"].AsArray())
            foreach (var subj in pub[2].AsArray())
                foreach (var vol in subj[2].AsArray())
                    foreach (var sec in vol[6].AsArray())
                        foreach (var sub in sec[3].AsArray())
                            SectionParent[(int)sub[0]] = (int)sec[0];
        foreach (var a in Seed["accounts"].AsArray())
        {
            var acc = NewAccount((string)a["account"], (string)a["password"], (string)a["nickname"], (int)a["course_id"]);
            var gc = acc.Gc;
            gc.character_id = (int)a["character_id"];
            gc.money = (int)a["money"];
            gc.quota = (float)a["quota"];
            gc.quota_maximum = (float)a["quota_maximum"];
            acc.Courses = a["courses"].AsArray().Select(n => (int)n).ToList();
            acc.Classes = a["classes"].AsArray().Select(n => (int)n).ToList();
            foreach (var kv in a["backpack"].AsObject())
                AddToBag(acc, int.Parse(kv.Key), (int)kv.Value);
            foreach (var h in a["hexagons"].AsArray())
                Claim(Map[((int)h[0], (int)h[1])], gc.id);
            if (a["monsters"] is JsonObject placed)
                foreach (var kv in placed)
                {
                    var xy = kv.Key.Split(',').Select(int.Parse).ToArray();
                    foreach (var m in kv.Value.AsArray())
                    {
                        Map[(xy[0], xy[1])].Monsters.Add((nextHm++, (int)m));
                        AddToBag(acc, (int)m, 1).count_in_bag--;
                    }
                }
        }
    }

    public Account NewAccount(string name, string password, string nickname, int courseId)
    {
        int id = nextId++;
        var acc = new Account
        {
            Password = password,
            User = new UserRow { id = id, account = name, nickname = nickname, current_course_id = courseId },
            Gc = new GcRow { id = id, user_id = id, course_id = courseId, money = 100, quota = 30, quota_maximum = 30 },
            Courses = new List<int> { courseId },
        };
        Accounts.Add(acc);
        return acc;
    }

    public Account ByName(string name) => Accounts.FirstOrDefault(a => a.User.account == name);
    public Account ByGc(int gcId) => Accounts.FirstOrDefault(a => a.Gc.id == gcId);
    public Account ByToken(string token) => string.IsNullOrEmpty(token) ? null : Accounts.FirstOrDefault(a => a.Token == token);

    public JsonNode Find(JsonArray list, string key, JsonNode value) =>
        list.FirstOrDefault(n => JsonNode.DeepEquals(n[key], value));
    public JsonNode Monster(int id) => Find(Monsters, "id", id);
    public int MaxHp(int terrainId) => (int)Find(Terrains, "id", terrainId)["max_hp"];

    public BagItem AddToBag(Account acc, int monsterId, int count)
    {
        if (!acc.Bag.TryGetValue(monsterId, out var item))
            acc.Bag[monsterId] = item = new BagItem { id = nextItem++, monster_id = monsterId, gamecharacter_id = acc.Gc.id };
        item.count += count;
        item.count_in_bag += count;
        return item;
    }

    public void TakeFromBag(Account acc, int monsterId, int count, bool placed = false)
    {
        if (!acc.Bag.TryGetValue(monsterId, out var item) || item.count_in_bag < count)
            throw new ApiError("NOT_ENOUGH_ITEMS");
        item.count_in_bag -= count;
        if (!placed)
            item.count -= count;
    }

    // Refreshes the derived counters and ranks of every character.
    public GcRow Gc(Account acc)
    {
        foreach (var a in Accounts)
            a.Gc.hexagon_occupation = Map.Values.Count(h => h.Owner == a.Gc.id);
        foreach (var a in Accounts)
        {
            a.Gc.hexagon_occupation_rank = 1 + Accounts.Count(o => o.Gc.hexagon_occupation > a.Gc.hexagon_occupation);
            a.Gc.problem_solving_rank = 1 + Accounts.Count(o => o.Gc.problem_solving > a.Gc.problem_solving);
        }
        return acc.Gc;
    }

    // Gives a hexagon to a character; wild terrain turns into the first tamed terrain.
    public void Claim(Hex h, int gcId)
    {
        h.Owner = gcId;
        if ((string)Find(Terrains, "id", h.TerrainId)["kind"] == "wild")
            h.TerrainId = (int)Terrains.First(t => (string)t["kind"] != "wild")["id"];
        h.Hp = MaxHp(h.TerrainId);
        h.Exp = 0;
    }

    public int NewHm() => nextHm++;
    public int NewRoom() => nextRoom++;

    // --- WebSocket clients ---
    public void AddSocket(WebSocket ws) { lock (sockets) sockets.Add((ws, 0)); }
    public int SocketCount { get { lock (sockets) return sockets.Count; } }
    public void RemoveSocket(WebSocket ws) { lock (sockets) sockets.RemoveAll(s => s.Socket == ws); }
    public void Register(WebSocket ws, int gcId)
    {
        lock (sockets)
        {
            int i = sockets.FindIndex(s => s.Socket == ws);
            if (i >= 0) sockets[i] = (ws, gcId);
        }
    }

    // Sends {"action":…,"data":…} to the clients registered with one of gcIds (all clients when gcIds is null).
    public void Send(string action, JsonNode data, IEnumerable<int> gcIds = null, WebSocket except = null)
    {
        var text = new JsonObject { ["action"] = action, ["data"] = data?.DeepClone() }.ToJsonString();
        var bytes = Encoding.UTF8.GetBytes(text);
        List<WebSocket> targets;
        lock (sockets)
            targets = sockets.Where(s => s.Socket != except && (gcIds == null || gcIds.Contains(s.GcId))).Select(s => s.Socket).ToList();
        foreach (var ws in targets)
        {
            try
            {
                lock (ws) ws.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            }
            catch (Exception) { RemoveSocket(ws); }
        }
    }
}
