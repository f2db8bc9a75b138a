// Stand-in for the game server's data store (not in this project): users, inboxes, shop, tables, all in memory.
using System.Net.WebSockets;
using Newtonsoft.Json.Linq;

public class User
{
    public long userId;
    public string nickName;
    public long chip;
    public string accessToken;
    public string imageUrl = "";
    public string uniqueId, deviceId, socialKey, facebookId, email, password, refreshToken, comment = "";
    public string cardBack = "PLAIN";          // inventory card back in use ("PLAIN" or "bcard_NN")
    public string tableId, gameServerUrl;      // table the user sits at (sign-in sends it back for a rejoin)
    public bool isBot;
    public long vipPoint, joinDate, lastAccess, lastBonus;
    public int bonusLeft;
    public string bonusDay, loginDay;
    public HashSet<long> friends = new(), favorites = new(), blocks = new();
    public Dictionary<long, long> luckyBoxSent = new();   // target -> epoch ms
    public List<Message> inbox = new();
    public Dictionary<string, long> cards = new();        // "bcard_NN" -> expiry epoch ms
    public Dictionary<string, int> items = new();         // "mega", "jackpot" -> count
    public HashSet<string> done = new();                  // order ids, sold-out offers, coupons, claimed missions, events
    public Dictionary<string, long> counts = new();       // mission / event counters
    public long roomWinCount;                             // rounds won in Room (the TONGITS leaderboard)
    public long winCount, lostCount, tongitsCount, hitterWinCount, biggestWinChip, winSumChip, lostSumChip, maxJackpotChip, winningCount, streak;
    public string Grade => State.GradeOf(vipPoint);
    public long Count(string key) => counts.TryGetValue(key, out var v) ? v : 0;
}

public class Message
{
    public long id, senderUserId, sendDate, chip;
    public string type, title = "", content = "", noticeFlag = "NOTHING", giftType = "NOTHING", giftValue = "0", giftStatus = "NOTHING";
    public bool isAccepted, isRead;
}

public class Table
{
    public string tableId, tabId;
    public bool pontoon;
    public long betChip, minUserChip, maxUserChip;
    public Dictionary<int, long> seats = new();    // chair -> userId (server-game may keep it up to date)
}

public static class State
{
    public static readonly object Lock = new();
    public static string Host = "127.0.0.1:8080";
    public static readonly Dictionary<long, User> Users = new();
    public static readonly Dictionary<string, User> Tokens = new();
    public static readonly Dictionary<string, Table> Tables = new();
    public static readonly Dictionary<long, WebSocket> ApiSockets = new();
    public static readonly Dictionary<string, (long userId, string token)> Pending = new();  // securedUserId -> one-time sign-in token
    public static readonly Dictionary<string, string> ResetCodes = new();                     // e-mail -> code
    public static readonly Dictionary<string, long> Coupons = new() { ["SELRERIA"] = 50000, ["WELCOME"] = 20000 };
    public static readonly List<JObject> Megaphones = new();
    public static long Jackpot = 52_340_000;
    public static readonly Random Rng = new();
    static long nextUserId = 10001, nextMessageId = 1;

    public static string ApiSocketUrl => $"ws://{Host}/selreria-casino-api/websocket";
    public static string TongitsUrl => $"ws://{Host}/selreria-casino-tongit/tongit";
    public static string PontoonUrl => $"ws://{Host}/selreria-casino-pontoon/pontoon";
    public static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    public static string Today => DateTime.UtcNow.ToString("yyyyMMdd");
    public static string NewToken() => Guid.NewGuid().ToString("N");

    // grade, vip points required, bonus chip, bonus minutes, bonus times a day, login coupon, login vip points
    public static readonly (string grade, long points, long bonus, int minutes, int limit, int coupon, int loginVip)[] Grades =
    {
        ("bronze", 0, 1000, 10, 5, 0, 10), ("silver", 1000, 1500, 9, 6, 1000, 20), ("gold", 5000, 2000, 8, 7, 2000, 30),
        ("platinum", 20000, 3000, 7, 8, 5000, 50), ("vip", 50000, 5000, 6, 9, 10000, 80), ("vvip", 100000, 10000, 5, 10, 20000, 100),
    };
    public static int GradeIndex(long vip) { int g = 0; for (int i = 0; i < Grades.Length; i++) if (vip >= Grades[i].points) g = i; return g; }
    public static string GradeOf(long vip) => Grades[GradeIndex(vip)].grade;

    // Shop. CHIP: index 0 is the jackpot ticket, ac_007 the special offer, ac_010/ac_011 the limited offers.
    public static readonly (string code, long chip, long vip, int limit)[] ChipItems =
    {
        ("ai_001", 0, 100, 0), ("ac_001", 50000, 10, 0), ("ac_002", 120000, 20, 0), ("ac_003", 300000, 50, 0), ("ac_004", 700000, 100, 0),
        ("ac_005", 1500000, 200, 0), ("ac_006", 4000000, 500, 0), ("ac_007", 1000000, 50, 1), ("ac_008", 9000000, 1000, 0),
        ("ac_009", 20000000, 2000, 0), ("ac_010", 2500000, 300, 100), ("ac_011", 6000000, 600, 50),
    };
    public static readonly Dictionary<string, int> LimitedLeft = new() { ["ac_010"] = 100, ["ac_011"] = 50 };
    public static readonly (string code, long chip, long vip)[] EtcItems = { ("ae_002", 800000, 100), ("ae_003", 2000000, 250), ("ae_004", 5000000, 500) };
    public static readonly (string code, string name, long price, int mega)[] ShopItems = { ("mega_01", "Megaphone x1", 50000, 1), ("mega_05", "Megaphone x5", 200000, 5), ("rbox", "Random Box", 0, 0) };
    public static readonly (string code, string name)[] CardBacks = { ("bcard_02", "Blue Wave"), ("bcard_03", "Red Dragon"), ("bcard_04", "Golden Sun"), ("bcard_05", "Night Sky"), ("bcard_06", "Jungle"), ("bcard_07", "Royal") };
    public static readonly (int days, long chip)[] CardPrices = { (7, 50000), (15, 100000), (30, 180000) };
    public static readonly Dictionary<string, (string name, long price)> TableItems = new()
    {
        ["beer"] = ("Beer", 100), ["rose"] = ("Rose", 300), ["cake"] = ("Cake", 500), ["kiss"] = ("Kiss", 1000), ["tomato"] = ("Tomato", 200), ["egg"] = ("Egg", 200),
    };
    public static readonly (string code, string name, long vip, long chip)[] VipRewards = { ("vr_01", "Load 100", 1500, 100000), ("vr_02", "Load 300", 4000, 300000), ("vr_03", "Load 500", 6000, 500000) };
    // missionType, title, total, giftType, giftValue
    public static readonly (string type, string title, long total, string giftType, long value)[] Missions =
    {
        ("LOGIN", "Log in today", 1, "CHIP", 1000), ("PLAY", "Play 5 games", 5, "CHIP", 5000), ("WIN", "Win 3 games", 3, "CHIP", 10000),
        ("LOST", "Lose 3 games", 3, "CHIP", 3000), ("TONGIT", "Win by Tongits", 1, "VIP", 100), ("WINCHIP", "Win 50,000 chips", 50000, "CHIP", 20000),
    };
    // leaderboards (the first is the active one): id, tab title, rankingConditionType (CHIP: chips held, TONGITS: rounds won in Room)
    public static readonly (long id, string title, string type)[] LeaderBoards = { (1, "Chips", "CHIP"), (2, "Tongits", "TONGITS") };
    public const int LeaderBoardRows = 10;     // the top players a board lists
    public static readonly string[] SpecialEvents = { "MANGOPICKUP", "CASHBACK60000", "CASHBACK120000", "CASHBACK180000", "MONEYPICKUP" };

    static State()
    {
        long[] tongitsBet = { 10, 50, 100, 500, 1000, 5000, 10000 };
        for (int t = 0; t < tongitsBet.Length; t++)
            for (int k = 1; k <= 6; k++)
                AddTable(new Table { tableId = $"t{t + 1}_{tongitsBet[t]}_{k}", tabId = $"t{t + 1}", betChip = tongitsBet[t], minUserChip = tongitsBet[t] * 100, maxUserChip = long.MaxValue });
        long[] pontoonBet = { 100, 1000, 10000, 100000 };
        for (int t = 0; t < pontoonBet.Length; t++)
            for (int k = 1; k <= 4; k++)
                AddTable(new Table { tableId = $"p{t + 1}_{pontoonBet[t]}_{k}", tabId = $"p{t + 1}", pontoon = true, betChip = pontoonBet[t], minUserChip = pontoonBet[t] * 10, maxUserChip = t == 3 ? long.MaxValue : pontoonBet[t] * 1000 });
        string[] bots = { "Maria", "Jose", "Ana", "Paolo", "Liza", "Carlo", "Bea", "Migs", "Joy", "Nico" };
        nextUserId = 101;    // bots 101..110 (friends to recommend, senders of the first inbox rows)
        for (int i = 0; i < bots.Length; i++)
        {
            var b = NewUser(bots[i], 2_000_000);
            b.isBot = true; b.vipPoint = i * 3000; b.comment = "Hi, I am " + bots[i];
        }
        nextUserId = 10001;
    }

    static void AddTable(Table t) => Tables[t.tableId] = t;

    /// <summary>Makes a user with a starting balance, a PLAIN card back and a few inbox rows to try.</summary>
    public static User NewUser(string name, long chip = 500_000)
    {
        var u = new User { userId = nextUserId++, nickName = name, chip = chip, joinDate = Now, lastAccess = Now, refreshToken = NewToken() };
        u.uniqueId = "U" + u.userId;
        Users[u.userId] = u;
        if (u.userId >= 10001)
        {
            AddMessage(u, new Message { type = "NOTICE", senderUserId = 101, title = "Welcome", content = "Welcome to Selreria Casino! Here are 10,000 chips.", noticeFlag = "NOTICE", giftType = "CHIP", giftValue = "10000" });
            AddMessage(u, new Message { type = "NOTICE", senderUserId = 102, title = "Lucky Box", content = "A friend sent you a lucky box.", noticeFlag = "LUCKYBOX", giftType = "LUCKYBOX" });
            AddMessage(u, new Message { type = "NOTICE", senderUserId = 101, title = "Coupon", content = "Enter the coupon code SELRERIA for 50,000 chips.", noticeFlag = "COUPON", giftType = "CHIP" });
            AddMessage(u, new Message { type = "MESSAGE", senderUserId = 103, content = "Hello! Want to play Tongits?" });
            AddMessage(u, new Message { type = "GIFTCHIP", senderUserId = 104, title = "Gift chips", content = "Paolo sent you 100,000 chips.", noticeFlag = "GIFTCHIP", giftType = "CHIP", giftValue = "100000", giftStatus = "RECEIVED", chip = 100000 });
        }
        return u;
    }

    public static Message AddMessage(User to, Message m)
    {
        m.id = nextMessageId++;
        m.sendDate = Now;
        to.inbox.Add(m);
        return m;
    }

    /// <summary>The user of a socket or request token: an access token, or (non-PUBLISH targets) the decimal userId.</summary>
    public static User FindByToken(string token)
    {
        if (string.IsNullOrEmpty(token)) return null;
        lock (Lock)
        {
            if (Tokens.TryGetValue(token, out var u)) return u;
            return long.TryParse(token, out var id) && Users.TryGetValue(id, out u) ? u : null;
        }
    }

    public static User Find(long userId) { lock (Lock) return Users.TryGetValue(userId, out var u) ? u : null; }

    /// <summary>A finished game of a user: stats, missions and events follow from it. Call it from the game sockets.</summary>
    public static void Record(long userId, bool win, long chipDelta, bool tongits = false)
    {
        lock (Lock)
        {
            if (!Users.TryGetValue(userId, out var u)) return;
            Add(u, "PLAY", 1);
            if (win)
            {
                u.winCount++; u.winSumChip += Math.Max(0, chipDelta); u.biggestWinChip = Math.Max(u.biggestWinChip, chipDelta);
                u.streak++; u.winningCount = Math.Max(u.winningCount, u.streak);
                Add(u, "WIN", 1); Add(u, "WINCHIP", Math.Max(0, chipDelta));
                if (tongits) { u.tongitsCount++; Add(u, "TONGIT", 1); }
            }
            else { u.lostCount++; u.lostSumChip += Math.Max(0, -chipDelta); u.streak = 0; Add(u, "LOST", 1); }
        }
    }

    public static void Add(User u, string key, long n) => u.counts[key] = u.Count(key) + n;

    /// <summary>Sends a message over the user's api socket, if connected (server -> client frames are AES, see Crypto).</summary>
    public static void PushToUser(long userId, object message)
    {
        WebSocket ws;
        lock (Lock) if (!ApiSockets.TryGetValue(userId, out ws)) return;
        _ = Crypto.SendAsync(ws, message);
    }

    /// <summary>An ANTS0 notification (RES_Notification) to one user.</summary>
    public static void Notify(long userId, string type, string description, User sender = null, JObject extra = null)
    {
        var m = extra ?? new JObject();
        m["userId"] = userId;
        m["notificationType"] = type;
        m["description"] = description;
        m["color"] = "WHITE";
        m["senderName"] = sender?.nickName;
        m["senderImageUrl"] = sender?.imageUrl;
        m["serverStatus"] = "ANTS0";
        PushToUser(userId, m);
    }

    public static string Remain(long expiry)
    {
        var left = TimeSpan.FromMilliseconds(Math.Max(0, expiry - Now));
        return $"{(int)left.TotalDays},{left.Hours}";
    }
}
