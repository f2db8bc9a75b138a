// Plain stand-in for the game server's Tongits table socket (scene "Room"): an in-memory three-seat table with simple bots.
using System.Net.WebSockets;
using Newtonsoft.Json.Linq;

// Socket helpers shared by the two game sockets.
static class Sock
{
    public static async Task<JObject> Read(WebSocket ws)
    {
        while (true)
        {
            string text;
            try { text = await Crypto.ReceiveAsync(ws); } catch { return null; }
            if (text == null) return null;
            try { return JObject.Parse(text); } catch { }
        }
    }
    public static async Task Send(WebSocket ws, JObject m)
    {
        if (ws == null || ws.State != WebSocketState.Open) return;
        try { await Crypto.SendAsync(ws, m); } catch { }
    }
    // A reply: the message with the request's requestCode.
    public static JObject Rc(JObject m, JObject rq) { if (rq == null) return m; var c = (JObject)m.DeepClone(); c["requestCode"] = rq["requestCode"]; return c; }
    // A failure reply echoes the request's fields, so the Action can undo what the client did.
    public static JObject Fail(JObject rq, string code, long userId)
    {
        var c = (JObject)rq.DeepClone();
        foreach (var k in new[] { "clientStatus", "isSuccess", "isServerError", "serverStatus" }) c.Remove(k);
        c["userId"] = userId; c["serverStatus"] = code; return c;
    }
    public static JObject M(string status, object body) { var j = JObject.FromObject(body); j["serverStatus"] = status; return j; }
    // Enum values arrive as names or as ordinals (order assumed as listed); replies echo the token itself.
    public static string Name(JToken t, params string[] names) =>
        t == null ? "" : t.Type == JTokenType.Integer ? ((int)t >= 0 && (int)t < names.Length ? names[(int)t] : t.ToString()) : (string)t;
    // Runs act after ms under the table gate, unless the table's step counter moved on meanwhile.
    public static void Later(SemaphoreSlim gate, Func<int> seq, int ms, Func<Task> act)
    {
        int s = seq();
        _ = Task.Run(async () =>
        {
            await Task.Delay(ms); await gate.WaitAsync();
            try { if (s == seq()) await act(); } catch (Exception e) { Console.Error.WriteLine(e); } finally { gate.Release(); }
        });
    }
    public static long Chip(User u) { lock (State.Lock) return u.chip; }
    public static void Chip(User u, long v) { lock (State.Lock) u.chip = v; }
}

static class RoomGame
{
    const int TurnTime = 20, BetTime = 10;
    const string Ranks = "A23456789TJQK", Suits = "SDHC";
    static readonly Dictionary<string, Table> Tables = new();

    class P
    {
        public long Id; public string Name = "", Image = ""; public WebSocket Ws; public User U;
        public long Chip { get => Sock.Chip(U); set => Sock.Chip(U, value); }
        public bool Bot => Ws == null; // bots are the State's bot users
        public int Chair, Streak, Wins, Losses; public long WinSum, LostSum;
        public bool Bet, Blocked, Away; public string LastAction = "", DealerPos;
        public List<string> Hand = new(); public List<List<string>> Melds = new();
    }
    class Table
    {
        public string Id; public readonly SemaphoreSlim Gate = new(1, 1); public int Seq;
        public global::Table St; public long BetChip = 100, MinChip = 1000, MaxChip = long.MaxValue;
        public List<P> All = new(); public P[] Seat = new P[4];
        public string Phase = "IDLE"; // IDLE, BET, DEALER, PLAY, DRAW, RESULT
        public List<string> Deck = new(), Dump = new(); public long Pot;
        public P Hitter, Turn, Winner, Caller; public bool Picked, CanDraw, PickEnabled; public string PickDump = "", MeldAble = ""; public int Round;
        public bool IsMission, Rig; public List<string> Mission = new(); public P MissionDone;
        public List<P> Answer = new(); public Dictionary<string, string> DealerCards = new();
        public IEnumerable<P> Seated => Seat.Where(p => p != null);
    }

    public static async Task Handle(HttpContext ctx, WebSocket ws, User user)
    {
        Table t = null; P me = null; bool joined = false;
        lock (Tables) foreach (var x in Tables.Values) if (x.Seat.FirstOrDefault(p => p != null && p.U == user && p.Away) is P a) { t = x; me = a; joined = true; }
        var back = me;
        _ = Task.Run(async () =>
        {
            await Task.Delay(1000);
            while (!joined && ws.State == WebSocketState.Open) { await Sock.Send(ws, new JObject { ["serverStatus"] = "GPS0" }); await Task.Delay(2000); }
            if (back != null) { await Task.Delay(1500); await Run(t, () => Rejoin(t, back, ws)); }
        });
        while (true)
        {
            var rq = await Sock.Read(ws);
            if (rq == null) break;
            var cs = (string)rq["clientStatus"];
            if (cs == "TJOC0" && !joined)
            {
                joined = true;
                var id = (string)rq["tableId"]; if (string.IsNullOrEmpty(id)) id = "t1_10_46";
                lock (Tables) if (!Tables.TryGetValue(id, out t)) Tables[id] = t = NewTable(id);
                me = new P { Id = user.userId, Name = user.nickName ?? "", Image = user.imageUrl ?? "", Ws = ws, U = user };
                await Run(t, () =>
                {
                    if (me.Chip < t.MinChip) return Sock.Send(ws, Sock.Rc(Sock.M("TJOS2", new { userId = me.Id, tableId = t.Id }), rq));
                    t.All.Add(me); return Join(t, me, rq);
                });
            }
            else if (t != null && cs != "TJOC0") await Run(t, () => On(t, me, cs, rq));
        }
        joined = true;
        // A seat in a running round is kept for a reconnect (sign-in sends the table back); otherwise the user leaves.
        if (t != null) await Run(t, () =>
        {
            if (!t.All.Contains(me) || me.Ws != ws) return Task.CompletedTask;
            if (me.Chair == 0 || t.Phase is not ("PLAY" or "DRAW")) return Leave(t, me, null);
            me.Away = true;
            lock (State.Lock) { user.tableId = t.Id; user.gameServerUrl = State.TongitsUrl; }
            return Task.CompletedTask;
        });
    }

    static Table NewTable(string id)
    {
        var t = new Table { Id = id };
        lock (State.Lock) if (State.Tables.TryGetValue(id, out var st)) { t.St = st; t.BetChip = st.betChip; t.MinChip = st.minUserChip; t.MaxChip = st.maxUserChip; }
        t.IsMission = id.EndsWith("_6"); // the sixth table of each tab plays the card mission
        return t;
    }
    // The lobby's table lists count the humans seated here.
    static void Sync(Table t)
    {
        if (t.St == null) return;
        lock (State.Lock) { t.St.seats.Clear(); foreach (var p in t.Seated.Where(x => !x.Bot)) t.St.seats[p.Chair] = p.Id; }
    }
    static async Task Run(Table t, Func<Task> f)
    {
        await t.Gate.WaitAsync();
        try { await f(); } catch (Exception e) { Console.Error.WriteLine(e); } finally { t.Gate.Release(); }
    }
    static void After(Table t, int ms, Func<Task> f) => Sock.Later(t.Gate, () => t.Seq, ms, f);
    static async Task All(Table t, JObject m, P req = null, JObject rq = null, Func<P, JObject> per = null)
    {
        foreach (var p in t.All.ToList()) if (!p.Bot) await Sock.Send(p.Ws, p == req ? Sock.Rc(per?.Invoke(p) ?? m, rq) : per?.Invoke(p) ?? m);
    }
    static Task Fail(P p, JObject rq, string code) => Sock.Send(p.Ws, Sock.Fail(rq, code, p.Id));
    static object Pots(Table t) => new[] { new { code = 1, chip = t.Pot, active = true, userList = t.Seated.Where(x => x.Bet).Select(x => new { userId = x.Id }) } };

    // Cards: rank A23456789TJQK + suit SDHC; points A=1, 2-9, T/J/Q/K=10.
    static int R(string c) => Ranks.IndexOf(c[0]) + 1;
    static int Pt(string c) => Math.Min(R(c), 10);
    static bool IsSet(List<string> cs) => cs.Count >= 3 && cs.Count <= 4 && cs.All(c => c[0] == cs[0][0]);
    static bool IsRun(List<string> cs)
    {
        if (cs.Count < 3 || cs.Any(c => c[1] != cs[0][1])) return false;
        var r = cs.Select(R).OrderBy(x => x).ToList();
        return r.Select((x, i) => x - i).Distinct().Count() == 1;
    }
    static List<string> Sorted(IEnumerable<string> cs) => cs.OrderBy(R).ThenBy(c => Suits.IndexOf(c[1])).ToList();
    static string Card(int r, char s) => r >= 1 && r <= 13 ? $"{Ranks[r - 1]}{s}" : null;
    // Two hand cards that make a set or run with c, or null.
    static List<string> MeldWith(List<string> hand, string c)
    {
        var same = hand.Where(x => x[0] == c[0] && x != c).Take(2).ToList();
        if (same.Count == 2) return Sorted(same.Append(c));
        int r = R(c);
        foreach (var (a, b) in new[] { (-2, -1), (-1, 1), (1, 2) })
        {
            string x = Card(r + a, c[1]), y = Card(r + b, c[1]);
            if (x != null && y != null && hand.Contains(x) && hand.Contains(y)) return Sorted(new[] { x, y, c });
        }
        return null;
    }
    // Hand points, leaving out cards that already make a set or run inside the hand.
    static int Points(List<string> hand) => hand.Where(c => MeldWith(hand, c) == null).Sum(Pt);
    static string MeldText(P p) => string.Join(",", p.Melds.Select(m => string.Join(" ", m)));

    static async Task Join(Table t, P me, JObject rq)
    {
        bool play = t.Phase is "PLAY" or "DRAW";
        await Sock.Send(me.Ws, Sock.Rc(Sock.M("TJOS0", new
        {
            userId = me.Id, tableId = t.Id, userChip = me.Chip, betChip = t.BetChip, minUserChip = t.MinChip, maxUserChip = t.MaxChip,
            potList = Pots(t), turnTime = TurnTime, isMission = t.IsMission, deckCardCount = play ? t.Deck.Count : 0,
            dumpCards = play ? string.Join(" ", t.Dump) : "", lastDumpCard = play ? t.Dump.LastOrDefault() ?? "" : "", tableUserInfoList = Users(t, play)
        }), rq));
    }
    static object Users(Table t, bool play) => t.Seated.Select(p => new
    {
        userId = p.Id, name = p.Name, imageUrl = p.Image, chairNumber = p.Chair, userChip = p.Chip, isHitter = play && p == t.Hitter,
        isTurn = play && p == t.Turn, handCardCount = play ? p.Hand.Count : 0, meldCards = play ? MeldText(p) : "",
        backCardItemCode = "PLAIN", isPendant = false, isRaceTicket = false, remainTurnTime = TurnTime, isLayoff = p.Blocked
    }).ToList();
    // GPS1: the whole running round as this seat sees it; its turn timer starts again.
    static async Task Rejoin(Table t, P me, WebSocket ws)
    {
        me.Ws = ws; me.Away = false;
        lock (State.Lock) me.U.tableId = null;
        if (!t.Seated.Contains(me)) { await Sock.Send(ws, new JObject { ["serverStatus"] = "GPS0" }); return; }
        bool mine = t.Turn == me;
        await Sock.Send(ws, Sock.M("GPS1", new
        {
            userId = me.Id, tableId = t.Id, userChip = me.Chip, betChip = t.BetChip, minUserChip = t.MinChip, maxUserChip = t.MaxChip, turnTime = TurnTime,
            potList = Pots(t), chairNumber = me.Chair, handCards = string.Join(" ", me.Hand), jumsu = Points(me.Hand), deckCardCount = t.Deck.Count,
            dumpCards = string.Join(" ", t.Dump), lastDumpCard = t.Dump.LastOrDefault() ?? "", isDraw = mine && t.CanDraw && !t.Picked,
            isPick = mine && t.Picked, isDumpPick = mine && t.PickDump != "", pickDumpcard = t.PickDump, isPickDumpCardEnabled = mine && !t.Picked && t.PickEnabled,
            meldAbleCards = t.MeldAble, hitterUserId = t.Hitter.Id, turnUserId = t.Turn.Id, roundCount = t.Round, tongitState = t.Phase,
            isMission = false, missionCards = "", missionCurrentCards = "", tableUserInfoList = Users(t, true)
        }));
        if (mine) Timer(t, me);
    }

    static async Task On(Table t, P p, string cs, JObject rq)
    {
        switch (cs)
        {
            case "TSIC0": await Sit(t, p, rq); break;
            case "TSTC0":
                if (p.Chair == 0) await Fail(p, rq, "TSTS1");
                else await Unseat(t, p, rq, "TSTS0");
                break;
            case "TOUC0": await Leave(t, p, rq); break;
            case "TBEC0":
                if (t.Phase != "BET" || p.Chair == 0 || p.Bet) await Fail(p, rq, "TBES1");
                else if (p.Chip < t.BetChip) await Fail(p, rq, "TBES2");
                else { await Ante(t, p, rq); BetCheck(t); }
                break;
            case "TDCC0":
                var pos = (string)rq["cardPosition"] ?? "";
                if (t.Phase != "DEALER" || p.Chair == 0 || p.DealerPos != null || !t.DealerCards.ContainsKey(pos) || t.Seated.Any(x => x.DealerPos == pos)) await Fail(p, rq, "TDCS1");
                else await PickDealer(t, p, pos, rq);
                break;
            case "TPDC0":
                if (t.Phase != "PLAY" || t.Turn != p || t.Picked || t.Deck.Count == 0) await Fail(p, rq, "TPDS1");
                else { await PickDeck(t, p, rq); Timer(t, p); }
                break;
            case "TPMC0":
                var top = t.Dump.LastOrDefault();
                if (t.Phase != "PLAY" || t.Turn != p || t.Picked || top == null || top != (string)rq["cardInfo"] || MeldWith(p.Hand, top) == null) await Fail(p, rq, "TPMS1");
                else
                {
                    t.Dump.RemoveAt(t.Dump.Count - 1); p.Hand.Add(top); t.Picked = true; t.PickDump = top;
                    await All(t, Sock.M("TPMS0", new { userId = p.Id, tableId = t.Id, chairNumber = p.Chair, cardInfo = top, jumsu = Points(p.Hand) }), p, rq);
                    Timer(t, p);
                }
                break;
            case "TMEC0":
                var cards = ((string)rq["cardInfo"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                if (t.Phase != "PLAY" || t.Turn != p || !t.Picked || cards.Distinct().Count() != cards.Count || !cards.All(p.Hand.Contains) || !(IsSet(cards) || IsRun(cards))) await Fail(p, rq, "TMES1");
                else { await Meld(t, p, cards, rq); if (t.Phase == "PLAY") Timer(t, p); }
                break;
            case "TLAC0": await Layoff(t, p, rq); break;
            case "TDUC0":
                var card = (string)rq["cardInfo"];
                if (t.Phase != "PLAY" || t.Turn != p || !t.Picked || card == null || !p.Hand.Contains(card)) await Fail(p, rq, "TDUS1");
                else await Dump(t, p, card, rq);
                break;
            case "TDRC0":
                if (t.Phase != "PLAY" || t.Turn != p || t.Picked || !t.CanDraw) await Fail(p, rq, "TDRS1");
                else await CallDraw(t, p, rq);
                break;
            case "TFIC0":
                if (t.Phase != "DRAW" || t.Turn != p) await Fail(p, rq, "TFIS1");
                else await Answer(t, p, rq["status"], rq);
                break;
            case "TCHC0":
                await All(t, Sock.M("TCHS0", new { userId = p.Id, tableId = t.Id, message = (string)rq["message"] ?? "", userName = p.Name }), p, rq);
                break;
            case "TEMC0":
                await All(t, Sock.M("TEMS0", new { userId = p.Id, tableId = t.Id, chairNumber = p.Chair, emoticon = (string)rq["emoticon"], targetUserId = (long?)rq["targetUserId"] ?? 0, targetChairNumber = ((int?)rq["targetChairNumber"] ?? 0).ToString() }), p, rq);
                break;
            case "TGLC0":
                await Sock.Send(p.Ws, Sock.Rc(Sock.M("TGLS0", new
                {
                    userId = p.Id, tableId = t.Id,
                    userList = t.Seated.Select(x => new { userId = x.Id, imageUrl = x.Image, name = x.Name, winCount = x.Wins, lostCount = x.Losses, winRate = x.Wins + x.Losses == 0 ? 0 : x.Wins * 100 / (x.Wins + x.Losses), winSumChip = x.WinSum, lostSumChip = x.LostSum }),
                    observerList = t.All.Where(x => x.Chair == 0).Select(x => new { userId = x.Id, imageUrl = x.Image, name = x.Name })
                }), rq));
                break;
            case "TPPC0":
                await Sock.Send(p.Ws, Sock.Rc(Sock.M("TPPS0", new { userId = p.Id, tableId = t.Id, notificationType = rq["notificationType"], requestType = (string)rq["requestType"] }), rq));
                break;
            case "TRIG": t.Rig = true; break; // tests only: the next deal gives each human a four of a kind and two of a run
            case "TTIC0":
                long target = (long?)rq["targetUserId"] ?? 0, price = ItemPrice((string)rq["itemCode"]);
                var to = t.Seated.Where(x => target == 0 ? x != p : x.Id == target).Select(x => x.Id).ToList();
                if (p.Chair == 0 || to.Count == 0 || p.Chip < price * to.Count) { await Fail(p, rq, "TTIS1"); break; }
                p.Chip -= price * to.Count;
                await All(t, Sock.M("TTIS0", new { userId = p.Id, tableId = t.Id, itemCode = (string)rq["itemCode"], userList = to, buyChip = price, userChip = p.Chip }), p, rq);
                break;
        }
    }

    static long ItemPrice(string code) => code != null && State.TableItems.TryGetValue(code, out var i) ? i.price : 100;

    static async Task Sit(Table t, P p, JObject rq)
    {
        int chair = (int?)rq["chairNumber"] ?? 0;
        var o = chair is >= 1 and <= 3 ? t.Seat[chair] : null;
        if (p.Chair != 0 || chair is < 1 or > 3 || o != null && (!o.Bot || t.Phase is "PLAY" or "DRAW")) { await Fail(p, rq, "TSIS1"); return; }
        if (p.Chip < t.MinChip) { await Fail(p, rq, "TSIS2"); return; }
        if (o != null) await StandBot(t, o);
        t.Seat[chair] = p; p.Chair = chair; p.Bet = false; p.DealerPos = null;
        await All(t, SitMsg(t, p), p, rq); Sync(t);
        if (t.Phase == "IDLE") { t.Seq++; After(t, 1000, async () => { await FillBots(t, false); await StartBetting(t); }); }
    }
    static JObject SitMsg(Table t, P p) => Sock.M("TSIS0", new { userId = p.Id, tableId = t.Id, name = p.Name, imageUrl = p.Image, chairNumber = p.Chair, userChip = p.Chip, isPendant = false, isRaceTicket = false });
    static async Task FillBots(Table t, bool ante)
    {
        for (int c = 1; c <= 3; c++)
        {
            if (t.Seat[c] != null) continue;
            User u; HashSet<User> busy; // a bot seated at another table (they share its chips) only when no other is free
            lock (Tables) busy = Tables.Values.SelectMany(o => o.Seat).Where(p => p != null).Select(p => p.U).ToHashSet();
            lock (State.Lock) u = State.Users.Values.Where(x => x.isBot && !t.All.Any(p => p.U == x)).OrderBy(busy.Contains).ThenBy(_ => Random.Shared.Next()).First();
            var b = new P { Id = u.userId, Name = u.nickName, Image = u.imageUrl ?? "", U = u, Chair = c };
            t.Seat[c] = b; t.All.Add(b);
            await All(t, SitMsg(t, b));
            if (ante) await Ante(t, b, null);
        }
    }
    static async Task StandBot(Table t, P b)
    {
        t.Seat[b.Chair] = null; t.All.Remove(b);
        await All(t, Sock.M("TSTS0", new { userId = b.Id, tableId = t.Id, chairNumber = b.Chair, potList = Pots(t) }));
        b.Chair = 0;
    }
    // A seated player leaves the seat (stand, out or lost socket); in a running round he loses it first.
    static async Task Unseat(Table t, P p, JObject rq, string code)
    {
        if (t.Phase is "PLAY" or "DRAW")
        {
            p.LastAction = "FOLD";
            await Result(t, t.Seated.Where(x => x != p).OrderBy(x => Points(x.Hand)).First(), "DRAW");
        }
        int chair = p.Chair;
        t.Seat[chair] = null; p.Chair = 0; p.Hand.Clear(); p.Melds.Clear(); Sync(t);
        var m = Sock.M(code, new { userId = p.Id, tableId = t.Id, chairNumber = chair, potList = Pots(t) });
        if (code == "TSTS0") await All(t, m, p, rq);
        else { foreach (var x in t.All.Where(x => x != p && !x.Bot)) await Sock.Send(x.Ws, m); }
        if (!t.Seated.Any(x => !x.Bot))
        {
            foreach (var b in t.Seated.ToList()) await StandBot(t, b);
            t.Phase = "IDLE"; t.Seq++;
        }
    }
    static async Task Leave(Table t, P p, JObject rq)
    {
        int chair = p.Chair;
        if (chair != 0) await Unseat(t, p, rq, "TOUS0");
        t.All.Remove(p);
        lock (State.Lock) p.U.tableId = null;
        if (rq != null) await Sock.Send(p.Ws, Sock.Rc(Sock.M("TOUS0", new { userId = p.Id, tableId = t.Id, chairNumber = chair, potList = Pots(t) }), rq));
    }

    static async Task StartBetting(Table t)
    {
        t.Phase = "BET"; t.Seq++;
        foreach (var p in t.All) { p.Bet = false; p.Hand.Clear(); p.Melds.Clear(); p.LastAction = ""; p.Blocked = false; p.DealerPos = null; if (p.Bot && p.Chip < t.MinChip) p.Chip = 2_000_000; }
        await All(t, Sock.M("TBTS0", new { tableId = t.Id, betTime = BetTime, isNewPot = false, potList = Pots(t), userList = new object[0] }));
        After(t, 1000, async () => { foreach (var b in t.Seated.Where(x => x.Bot && !x.Bet).ToList()) await Ante(t, b, null); BetCheck(t); });
        foreach (var h in t.Seated.Where(x => !x.Bot)) await Sock.Send(h.Ws, Sock.M("TNNS0", new { userId = h.Id, tableId = t.Id, notificationType = "MONEYPICKUP", requestType = "COIN" }));
        After(t, BetTime * 1000 + 500, () => EndBetting(t));
    }
    static async Task Ante(Table t, P p, JObject rq)
    {
        p.Chip -= t.BetChip; t.Pot += t.BetChip; p.Bet = true;
        await All(t, Sock.M("TBES0", new { userId = p.Id, tableId = t.Id, chairNumber = p.Chair, betChip = t.BetChip, userChip = p.Chip, potList = Pots(t), backCardItemCode = "PLAIN" }), p, rq);
    }
    static void BetCheck(Table t)
    {
        if (t.Seated.All(x => x.Bet)) { t.Seq++; After(t, 500, () => EndBetting(t)); }
    }
    static async Task EndBetting(Table t)
    {
        t.Seq++;
        foreach (var p in t.Seated.Where(x => !x.Bot && !x.Bet).ToList()) await Unseat(t, p, null, "TSTS0");
        if (t.Phase == "IDLE") return;
        await FillBots(t, true);
        if (t.Winner != null && t.Winner.Chair != 0) { await Deal(t, t.Winner); return; }
        t.Phase = "DEALER"; t.DealerCards.Clear();
        var three = NewDeck().Take(3).ToList();
        foreach (var (pos, i) in new[] { ("LEFT", 0), ("CENTER", 1), ("RIGHT", 2) }) t.DealerCards[pos] = three[i];
        await All(t, Sock.M("TDES0", new { tableId = t.Id }));
        After(t, 2000, async () => { foreach (var b in t.Seated.Where(x => x.Bot).ToList()) await PickDealer(t, b, null, null); });
        After(t, 12000, async () =>
        {
            foreach (var h in t.Seated.Where(x => x.DealerPos == null).ToList()) await PickDealer(t, h, null, null);
            DealerCheck(t);
        });
    }
    static List<string> NewDeck() => (from r in Ranks from s in Suits select $"{r}{s}").OrderBy(_ => Random.Shared.Next()).ToList();
    static async Task PickDealer(Table t, P p, string pos, JObject rq)
    {
        if (p.DealerPos != null) return;
        pos ??= t.DealerCards.Keys.First(k => t.Seated.All(x => x.DealerPos != k));
        p.DealerPos = pos;
        await All(t, Sock.M("TDCS0", new { userId = p.Id, tableId = t.Id, chairNumber = p.Chair, card = t.DealerCards[pos], cardPosition = pos }), p, rq);
        DealerCheck(t);
    }
    // Everyone seated has a dealer card: the highest card is the hitter.
    static void DealerCheck(Table t)
    {
        if (t.Phase != "DEALER" || t.Seated.Any(x => x.DealerPos == null)) return;
        var hitter = t.Seated.OrderByDescending(x => R(t.DealerCards[x.DealerPos])).ThenBy(x => Suits.IndexOf(t.DealerCards[x.DealerPos][1])).First();
        t.Phase = "DEALT"; t.Seq++; After(t, 1500, () => Deal(t, hitter));
    }
    static async Task Deal(Table t, P hitter)
    {
        await FillBots(t, false);
        t.Phase = "PLAY"; t.Deck = NewDeck(); t.Dump.Clear(); t.Hitter = hitter; t.Round = 0; t.PickEnabled = false; t.MeldAble = ""; t.Mission = new(); t.MissionDone = null;
        foreach (var p in t.Seated) p.Hand = new();
        // Rigged (TRIG): each human gets a four of a kind and two cards of a run whose third card the seat before him holds
        // (and, a bot, discards to him), so that meld, lay-off and taking the discard can all be played in the first round.
        if (t.Rig) foreach (var h in t.Seated.Where(x => !x.Bot))
        {
            char r = t.Deck.First(c => t.Deck.Count(x => x[0] == c[0]) == 4)[0];
            h.Hand.AddRange(t.Deck.Where(c => c[0] == r)); t.Deck.RemoveAll(c => c[0] == r);
            var run = t.Deck.Select(c => new[] { c, Card(R(c) + 1, c[1]), Card(R(c) + 2, c[1]) }).First(x => x.All(t.Deck.Contains));
            h.Hand.AddRange(run.Take(2)); t.Seat[(h.Chair + 1) % 3 + 1].Hand.Add(run[2]); t.Deck.RemoveAll(run.Contains);
            if (t.IsMission && t.Mission.Count == 0) t.Mission = h.Hand.Take(3).ToList();
        }
        if (t.IsMission && t.Mission.Count == 0) t.Mission = Sorted(NewDeck().Take(3)); // the card mission: three cards of another shuffle
        t.Rig = false;
        foreach (var p in t.Seated) { int n = (p == hitter ? 13 : 12) - p.Hand.Count; p.Hand = Sorted(p.Hand.Concat(t.Deck.Take(n))); t.Deck.RemoveRange(0, n); }
        var users = t.Seated.Select(x => new { userId = x.Id, chairNumber = x.Chair, userChip = x.Chip }).ToList();
        foreach (var p in t.All.Where(x => !x.Bot))
            await Sock.Send(p.Ws, Sock.M("TSHS0", new
            {
                userId = hitter.Id, tableId = t.Id, hitterChairNumber = hitter.Chair, hitterUserId = hitter.Id, chairNumber = p.Chair,
                handCards = string.Join(" ", p.Hand), deckCardCount = t.Deck.Count, userList = users, potList = Pots(t), jumsu = Points(p.Hand),
                missionCards = string.Join(" ", t.Mission), missionMultiFly = 2
            }));
        foreach (var h in t.Seated.Where(x => !x.Bot))
            await Sock.Send(h.Ws, Sock.M("TNNS0", new { userId = h.Id, tableId = t.Id, notificationType = "MANGOPICKUP", requestType = "MANGO" }));
        await Begin(t, hitter, false, true, 5000);
    }

    // A turn starts: bots play it after a pause, humans get the turn timer.
    static Task Begin(Table t, P p, bool canDraw, bool picked, int extra = 0)
    {
        t.Turn = p; t.CanDraw = canDraw; t.Picked = picked; p.Blocked = false; t.Round++; t.PickDump = "";
        Timer(t, p, extra);
        return Task.CompletedTask;
    }
    static void Timer(Table t, P p, int extra = 0)
    {
        t.Seq++;
        if (p.Bot) After(t, 1000 + extra, () => BotTurn(t, p));
        else After(t, TurnTime * 1000 + 2000 + extra, () => t.Phase == "DRAW" ? Answer(t, p, "FOLD", null) : AutoTurn(t, p));
    }
    static async Task AutoTurn(Table t, P p)
    {
        if (!t.Picked) await PickDeck(t, p, null);
        await Dump(t, p, Highest(p.Hand), null);
    }
    static string Highest(List<string> hand)
    {
        var loose = hand.Where(c => MeldWith(hand, c) == null).ToList();
        return (loose.Count > 0 ? loose : hand).OrderByDescending(Pt).ThenByDescending(R).First();
    }
    static async Task BotTurn(Table t, P b)
    {
        if (t.Phase == "DRAW") { await Answer(t, b, Points(b.Hand) < Points(t.Caller.Hand) ? "FIGHT" : "FOLD", null); return; }
        if (!t.Picked)
        {
            if (t.CanDraw && t.Deck.Count <= 10) { await CallDraw(t, b, null); return; }
            await PickDeck(t, b, null); Timer(t, b); return;
        }
        // Before a human, a bot keeps for its discard a card he can meld, when it has one.
        var next = t.Seat[b.Chair % 3 + 1];
        var gift = next.Bot ? null : b.Hand.FirstOrDefault(c => MeldWith(next.Hand, c) != null);
        var set = b.Hand.Where(c => c != gift).GroupBy(c => c[0]).FirstOrDefault(g => g.Count() >= 3);
        if (set != null) { await Meld(t, b, set.ToList(), null); if (t.Phase == "PLAY") Timer(t, b); return; }
        await Dump(t, b, gift ?? Highest(b.Hand), null);
    }
    static async Task PickDeck(Table t, P p, JObject rq)
    {
        var c = t.Deck[0]; t.Deck.RemoveAt(0); p.Hand.Add(c); t.Picked = true;
        JObject Msg(string card) => Sock.M("TPDS0", new { userId = p.Id, tableId = t.Id, chairNumber = p.Chair, cardInfo = card, deckCardCount = t.Deck.Count, jumsu = Points(p.Hand) });
        await All(t, null, p, rq, x => Msg(x == p ? c : ""));
    }
    static async Task Meld(Table t, P p, List<string> cards, JObject rq)
    {
        foreach (var c in cards) p.Hand.Remove(c);
        var meld = Sorted(cards); p.Melds.Add(meld);
        if (cards.Contains(t.PickDump)) t.PickDump = "";
        await All(t, Sock.M("TMES0", new { userId = p.Id, tabelId = t.Id, chairNumber = p.Chair, cardInfo = string.Join(",", meld), meldIndex = p.Melds.Count, jumsu = Points(p.Hand), missionCards = MissionCards(t, p) }), p, rq);
        await MissionCheck(t, p);
        if (p.Hand.Count == 0) await Result(t, p, "TONGIT");
    }
    static async Task Layoff(Table t, P p, JObject rq)
    {
        var owner = t.Seated.FirstOrDefault(x => x.Id == ((long?)rq["layoffUserId"] ?? 0));
        int idx = (int?)rq["layoffMeldIndex"] ?? 0; var card = (string)rq["layoffCard"];
        var meld = owner != null && idx >= 1 && idx <= owner.Melds.Count ? owner.Melds[idx - 1] : null;
        var grown = meld?.Append(card ?? "").ToList();
        if (t.Phase != "PLAY" || t.Turn != p || !t.Picked || meld == null || card == null || !p.Hand.Contains(card) || !(IsSet(grown) || IsRun(grown))) { await Fail(p, rq, "TLAS1"); return; }
        p.Hand.Remove(card); owner.Melds[idx - 1] = Sorted(grown);
        if (owner != p) owner.Blocked = true;
        await All(t, Sock.M("TLAS0", new { userId = p.Id, tableId = t.Id, chairNumber = p.Chair, layoffUserId = owner.Id, layoffChairNumber = owner.Chair, layoffCard = card, layoffMeldIndex = idx, jumsu = Points(p.Hand), missionCards = MissionCards(t, p) }), p, rq);
        await MissionCheck(t, p);
        if (p.Hand.Count == 0) await Result(t, p, "TONGIT"); else Timer(t, p);
    }
    static async Task Dump(Table t, P p, string card, JObject rq)
    {
        p.Hand.Remove(card); t.Dump.Add(card);
        bool end = p.Hand.Count == 0 || t.Deck.Count == 0;
        var next = end ? null : t.Seat[p.Chair % 3 + 1];
        var meldable = next == null ? null : MeldWith(next.Hand, card);
        bool canDraw = next != null && !next.Blocked;
        t.PickEnabled = meldable != null; t.MeldAble = meldable == null ? "" : string.Join(" ", meldable);
        await All(t, Sock.M("TDUS0", new
        {
            userId = p.Id, tableId = t.Id, chairNumber = p.Chair, cardInfo = card, nextUserId = next?.Id ?? 0, nextChairNumber = next?.Chair ?? 0,
            nextIsDraw = canDraw, isPickDumpCardEnabled = meldable != null, meldAbleCards = meldable == null ? "" : string.Join(" ", meldable),
            isBlock = false, jumsu = Points(p.Hand), burnUserInfoList = new object[0]
        }), p, rq);
        if (p.Hand.Count == 0) await Result(t, p, "TONGIT");
        else if (next == null) await Result(t, t.Seated.OrderBy(x => Points(x.Hand)).First(), "DRAW");
        else await Begin(t, next, canDraw, false);
    }
    static async Task CallDraw(Table t, P p, JObject rq)
    {
        t.Phase = "DRAW"; t.Caller = p; p.LastAction = "DRAW";
        t.Answer = new[] { 1, 2 }.Select(i => t.Seat[(p.Chair + i - 1) % 3 + 1]).ToList();
        var next = t.Answer[0];
        await All(t, Sock.M("TDRS0", new { userId = p.Id, tableId = t.Id, chairNumber = p.Chair, nextUserId = next.Id, nextChairNumber = next.Chair, burnUserInfoList = new object[0] }), p, rq);
        t.Turn = next; Timer(t, next);
    }
    static async Task Answer(Table t, P p, JToken status, JObject rq)
    {
        p.LastAction = Sock.Name(status, "FIGHT", "FOLD");
        t.Answer.Remove(p);
        var next = t.Answer.FirstOrDefault();
        await All(t, Sock.M("TFIS0", new { userId = p.Id, tableId = t.Id, chairNumber = p.Chair, status, nextUserId = next?.Id ?? 0, nextChairNumber = next?.Chair ?? 0, nextIsDraw = false }), p, rq);
        if (next != null) { t.Turn = next; Timer(t, next); return; }
        var fighters = t.Seated.Where(x => x == t.Caller || x.LastAction == "FIGHT").ToList();
        int best = fighters.Min(x => Points(x.Hand));
        await Result(t, Points(t.Caller.Hand) == best ? t.Caller : fighters.First(x => Points(x.Hand) == best), "DRAW");
    }

    // Round end: each loser pays one bet (two on Tongits) to the winner, who also takes the pot.
    static async Task Result(Table t, P w, string stage)
    {
        t.Phase = "RESULT"; t.Seq++; t.Winner = w;
        long won = 0, pot = t.Pot; var results = new List<object>();
        foreach (var p in t.Seated.Where(x => x != w))
        {
            long lose = Math.Min(t.BetChip * (stage == "TONGIT" ? 2 : 1), Math.Max(p.Chip, 0));
            p.Chip -= lose; won += lose; p.Streak = 0; p.Losses++; p.LostSum += lose; State.Record(p.Id, false, -lose);
            results.Add(new { userId = p.Id, chairNumber = p.Chair, isWin = false, resultChip = lose, resultTotalChip = 0L, userChip = p.Chip, cardPoint = Points(p.Hand), handCards = string.Join(" ", p.Hand), lastAction = p.LastAction });
        }
        w.Chip += won; w.Streak++; w.Wins++; w.WinSum += won; t.Pot = 0; State.Record(w.Id, true, won, stage == "TONGIT");
        lock (State.Lock) w.U.roomWinCount++;
        results.Insert(0, new { userId = w.Id, chairNumber = w.Chair, isWin = true, resultChip = won, resultTotalChip = won, userChip = w.Chip, cardPoint = Points(w.Hand), handCards = string.Join(" ", w.Hand), lastAction = w.LastAction == "" ? stage : w.LastAction });
        var none = new { isBonusResult = false, isFourCardResult = false, cardInfo = "", winChip = 0, looserList = new object[0] };
        await All(t, Sock.M("TGRS0", new
        {
            tableId = t.Id, winUserId = w.Id, winChairNumber = w.Chair, winCount = w.Streak, isBigPotWin = false, gameResultStage = stage,
            userList = t.Seated.Select(x => new { userId = x.Id, chairNumber = x.Chair, userChip = x.Chip }), baseResultList = results,
            bonusResult = none, fourCardResult = none, hitterResult = new { isHitterResult = false, winPotCodeList = new int[0], winChip = 0, potList = Pots(t) }
        }));
        foreach (var p in t.Seated.Where(x => x.Away).ToList()) await Leave(t, p, null);
        if (pot > 0) After(t, 7000, async () =>
        {
            if (w.Chair == 0) return;
            w.Chip += pot; w.WinSum += pot;
            await All(t, Sock.M("TPRS0", new { userId = w.Id, tableId = t.Id, chairNumber = w.Chair, potChip = pot, userChip = w.Chip, potCodeList = new[] { 1 } }));
        });
        After(t, w.Streak >= 3 ? 13000 : 9000, () => t.Seated.Any(x => !x.Bot) ? StartBetting(t) : Task.CompletedTask);
    }

    // Card mission (mission tables): the mission cards one has melded; melding all of them wins the mission chips.
    static string MissionCards(Table t, P p) => string.Join(" ", t.Mission.Where(c => p.Melds.Any(m => m.Contains(c))));
    static async Task MissionCheck(Table t, P p)
    {
        if (!t.IsMission || t.MissionDone != null || !t.Mission.All(c => p.Melds.Any(m => m.Contains(c)))) return;
        t.MissionDone = p;
        long chip = t.BetChip * 2, others = 0;
        foreach (var x in t.Seated.Where(x => x != p)) { long c = Math.Min(chip, Math.Max(x.Chip, 0)); x.Chip -= c; others += c; }
        p.Chip += others;
        await All(t, Sock.M("TCMS0", new { tableId = t.Id, userList = t.Seated.Select(x => new { userId = x.Id, isSuccess = x == p, missionChip = x == p ? others : chip }) }));
    }
}
