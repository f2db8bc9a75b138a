// Plain stand-in for the game server's Pontoon table socket (scene "Pontoon"): an in-memory five-box table with a dealer that draws to 17.
using System.Net.WebSockets;
using Newtonsoft.Json.Linq;

static class PontoonGame
{
    const int TurnTime = 15, BetTime = 20, InsTime = 5;
    static readonly string[] BetTypes = { "BET", "PAIR", "MAX", "DOUBLE", "REBET", "CLEAR" }, HitTypes = { "HIT", "STAY", "DOUBLE", "SURREND" };
    static readonly Dictionary<string, Table> Tables = new();
    static readonly System.Collections.Concurrent.ConcurrentDictionary<long, string> At = new();    // user -> the table his socket joined

    /// <summary>The table the user's Pontoon socket is at (null when none): pontoon/table/list lists its tab.</summary>
    public static string TableOf(long userId) => At.TryGetValue(userId, out var id) ? id : null;

    class P
    {
        public long Id; public string Name = "", Image = ""; public WebSocket Ws; public User U;
        public long Chip { get => Sock.Chip(U); set => Sock.Chip(U, value); }
        public List<int> Chairs = new(); public bool Deal; public Dictionary<int, long> LastBets = new(); public long Start;
        public int Main => Chairs.Count > 0 ? Chairs[0] : 0;
    }
    class Hand { public List<string> Cards = new(); public long Bet; public List<long> Dbl = new(); public string State = "WAIT"; public bool Done => State != "WAIT"; }
    class Box { public P Owner; public long Bet, Pair, Ins; public List<Hand> Hands = new(); }
    class Table
    {
        public string Id; public readonly SemaphoreSlim Gate = new(1, 1); public int Seq;
        public global::Table St; public long BaseBet = 100, MaxBet = 10000, MinChip = 100;
        public List<P> All = new(); public Box[] Box = Enumerable.Range(0, 6).Select(_ => new Box()).ToArray();
        public string Phase = "IDLE"; // IDLE, BET, PLAY, DEALER, RESULT
        public List<string> Shoe = new(), Dealer = new(), Rig = new(); public int Chair, HandIdx; public bool InsOpen; public DateTime BetEnd;
        public IEnumerable<P> Seated => All.Where(p => p.Chairs.Count > 0);
        public IEnumerable<int> Playing => Enumerable.Range(1, 5).Where(c => Box[c].Hands.Count > 0);
    }

    public static async Task Handle(HttpContext ctx, WebSocket ws, User user)
    {
        Table t = null; P me = null; bool joined = false;
        _ = Task.Run(async () =>
        {
            await Task.Delay(1000);
            while (!joined && ws.State == WebSocketState.Open) { await Sock.Send(ws, new JObject { ["serverStatus"] = "GPS0" }); await Task.Delay(2000); }
        });
        while (true)
        {
            var rq = await Sock.Read(ws);
            if (rq == null) break;
            var cs = (string)rq["clientStatus"];
            if (cs == "PJOC0" && !joined)
            {
                joined = true;
                var id = (string)rq["tableId"]; if (string.IsNullOrEmpty(id)) id = "pontoon_1";
                lock (Tables) if (!Tables.TryGetValue(id, out t)) Tables[id] = t = NewTable(id);
                At[user.userId] = id;
                me = new P { Id = user.userId, Name = user.nickName ?? "", Image = user.imageUrl ?? "", Ws = ws, U = user };
                await Run(t, () => { t.All.Add(me); return Join(t, me, rq); });
            }
            else if (t != null && cs != "PJOC0") await Run(t, () => On(t, me, cs, rq));
        }
        joined = true;
        if (t != null) At.TryRemove(KeyValuePair.Create(user.userId, t.Id));
        if (t != null) await Run(t, async () => { if (me.Chairs.Count > 0) await Stand(t, me, null); t.All.Remove(me); });
    }

    static Table NewTable(string id)
    {
        var t = new Table { Id = id };
        lock (State.Lock) if (State.Tables.TryGetValue(id, out var st)) { t.St = st; t.BaseBet = st.betChip; t.MaxBet = st.betChip * 100; t.MinChip = st.minUserChip; }
        return t;
    }
    static void Sync(Table t)
    {
        if (t.St == null) return;
        lock (State.Lock) { t.St.seats.Clear(); for (int c = 1; c <= 5; c++) if (t.Box[c].Owner != null) t.St.seats[c] = t.Box[c].Owner.Id; }
    }
    static async Task Run(Table t, Func<Task> f)
    {
        await t.Gate.WaitAsync();
        try { await f(); } catch (Exception e) { Console.Error.WriteLine(e); } finally { t.Gate.Release(); }
    }
    static void After(Table t, int ms, Func<Task> f) => Sock.Later(t.Gate, () => t.Seq, ms, f);
    static async Task All(Table t, JObject m, P req = null, JObject rq = null)
    {
        foreach (var p in t.All.ToList()) await Sock.Send(p.Ws, p == req ? Sock.Rc(m, rq) : m);
    }
    static Task Fail(P p, JObject rq, string code) => Sock.Send(p.Ws, Sock.Fail(rq, code, p.Id));
    static object Chips(Table t) => t.Seated.Select(p => new { userId = p.Id, userChip = p.Chip, chairNumber = p.Main }).ToList();

    // Cards as in Room ("TH"); A counts 1 or 11, T/J/Q/K 10.
    static int V(string c) => Math.Min("A23456789TJQK".IndexOf(c[0]) + 1, 10);
    static int Total(List<string> cs) { int s = cs.Sum(V); return cs.Any(c => c[0] == 'A') && s + 10 <= 21 ? s + 10 : s; }
    static string Draw(Table t)
    {
        if (t.Rig.Count > 0) { var r = t.Rig[0]; t.Rig.RemoveAt(0); return r; }
        if (t.Shoe.Count == 0) t.Shoe = NewShoe();
        var c = t.Shoe[^1]; t.Shoe.RemoveAt(t.Shoe.Count - 1); return c;
    }
    static List<string> NewShoe() => (from d in Enumerable.Range(0, 6) from r in "A23456789TJQK" from s in "SDHC" select $"{r}{s}").OrderBy(_ => Random.Shared.Next()).ToList();

    static async Task Join(Table t, P me, JObject rq)
    {
        await Sock.Send(me.Ws, Sock.Rc(Sock.M("PJOS0", new
        {
            userId = me.Id, tableId = t.Id, userChip = me.Chip, baseBetChip = t.BaseBet, maxBetChip = t.MaxBet, shoeCardCount = t.Shoe.Count == 0 ? 312 : t.Shoe.Count,
            gameState = t.Phase is "IDLE" or "BET" or "WAIT" ? "READY" : t.Phase == "RESULT" ? "END" : "PLAYING",
            tableUserInfoList = t.Seated.SelectMany(p => p.Chairs.Select(c => new { userId = p.Id, userName = p.Name, chairNumber = c, imageUrl = p.Image, userChip = p.Chip, isMainChair = c == p.Main, isTurn = t.Phase == "PLAY" && t.Chair == c, remainTurnTime = TurnTime }))
        }), rq));
    }

    static async Task On(Table t, P p, string cs, JObject rq)
    {
        switch (cs)
        {
            case "PSIC0":
                int chair = (int?)rq["chairNumber"] ?? 0;
                if (chair is < 1 or > 5 || t.Box[chair].Owner != null) { await Fail(p, rq, "PSIS1"); break; }
                if (p.Chip < t.MinChip) { await Fail(p, rq, "PSIS2"); break; }
                t.Box[chair] = new Box { Owner = p }; p.Chairs.Add(chair); p.Start = p.Chip; Sync(t);
                await All(t, Sock.M("PSIS0", new { userId = p.Id, tableId = t.Id, userName = p.Name, chairNumber = chair, imageUrl = p.Image, userChip = p.Chip }), p, rq);
                if (t.Phase == "IDLE") { t.Phase = "WAIT"; t.Seq++; After(t, 1000, () => StartBetting(t)); }
                break;
            case "PBTC0": await Bet(t, p, rq); break;
            case "PDEC0":
                bool deal = (bool?)rq["isDeal"] ?? false;
                if (t.Phase != "BET" || p.Chairs.Count == 0) { await Fail(p, rq, "PDES2"); break; }
                if (deal && p.Chairs.All(c => t.Box[c].Bet == 0)) { await Fail(p, rq, "PDES4"); break; }
                bool dealing = t.Seated.All(x => x.Deal);    // a round is already waiting to start
                p.Deal = deal;
                await All(t, Sock.M("PDES0", new { userId = p.Id, tableId = t.Id, chairNumber = p.Main, isDeal = deal, standChairNumbers = "", userChip = p.Chip }), p, rq);
                if (t.Seated.All(x => x.Deal)) { t.Seq++; After(t, 2000, () => Round(t)); }    // a moment to cancel
                else if (dealing) { t.Seq++; BetTimer(t); }    // cancelled: no round, the betting runs to its end again
                break;
            case "PINC0":
                int ic = (int?)rq["insuranceChairNumber"] ?? 0;
                var ib = ic is >= 1 and <= 5 ? t.Box[ic] : null;
                if (t.Phase != "PLAY" || !t.InsOpen || ib?.Owner != p || ib.Hands.Count == 0 || ib.Hands[0].Done || ib.Ins > 0) { await Fail(p, rq, "PINS1"); break; }
                long ins = ib.Bet / 2;
                if (p.Chip < ins) { await Fail(p, rq, "PINS2"); break; }
                p.Chip -= ins; ib.Ins = ins;
                await All(t, Sock.M("PINS0", new { userId = p.Id, tableId = t.Id, userChip = p.Chip, chairNumber = p.Main, insuranceChairNumber = ic, insuranceChip = ins }), p, rq);
                break;
            case "PHIC0":
                if (!MyTurn(t, p, rq)) { await Fail(p, rq, "PHIS3"); break; }
                await Act(t, Sock.Name(rq["hitType"], HitTypes), rq["hitType"], rq);
                break;
            case "PSPC0":
                var b = MyTurn(t, p, rq) ? t.Box[t.Chair] : null; var h = b?.Hands[t.HandIdx];
                if (b == null || b.Hands.Count != 1 || h.Cards.Count != 2 || h.Cards[0][0] != h.Cards[1][0]) { await Fail(p, rq, "PSPS1"); break; }
                if (p.Chip < h.Bet) { await Fail(p, rq, "PSPS2"); break; }
                p.Chip -= h.Bet; t.InsOpen = false;
                b.Hands = h.Cards.Select(c => new Hand { Cards = { c, Draw(t) }, Bet = h.Bet }).ToList();
                await All(t, Sock.M("PSPS0", new
                {
                    userId = p.Id, tableId = t.Id, chairNumber = t.Chair, userChip = p.Chip, shoeCardCount = t.Shoe.Count,
                    cardInfoList = b.Hands.Select((x, i) => new { cards = x.Cards, cardPoint = Total(x.Cards).ToString(), cardState = "WAIT", cardInfoIndex = i }),
                    betChipList = new object[0], isDoublePossible = p.Chip >= h.Bet, isEnd = false, nextUserId = p.Id, nextChairNumber = t.Chair,
                    nextUserIsDouble = p.Chip >= h.Bet, nextUserIsSplit = false, isDealerTurn = false, userChipList = Chips(t)
                }), p, rq);
                Timer(t, 4000);
                break;
            case "PSTC0":
                if (p.Chairs.Count == 0) await Fail(p, rq, "PSTS1"); else await Stand(t, p, rq);
                break;
            case "POUC0":
                if (p.Chairs.Count > 0) await Stand(t, p, null);
                t.All.Remove(p);
                await Sock.Send(p.Ws, Sock.Rc(Sock.M("POUS0", new { userId = p.Id, tableId = t.Id }), rq));
                break;
            case "PCHC0":
                await All(t, Sock.M("PCHS0", new { userId = p.Id, tableId = t.Id, message = (string)rq["message"] ?? "", userName = p.Name }), p, rq);
                break;
            case "PEMC0":
                await All(t, Sock.M("PEMS0", new { userId = p.Id, tableId = t.Id, chairNumber = p.Main, emoticon = (string)rq["emoticon"], targetUserId = (long?)rq["targetUserId"] ?? 0, targetChairNumber = ((int?)rq["targetChairNumber"] ?? 0).ToString() }), p, rq);
                break;
            case "PRIG": // tests only: the next cards this table draws, e.g. "8S,8D,AH"
                t.Rig = ((string)rq["cards"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                break;
        }
    }

    static async Task Bet(Table t, P p, JObject rq)
    {
        var type = Sock.Name(rq["betType"], BetTypes);
        if (t.Phase != "BET" || p.Chairs.Count == 0) { await Fail(p, rq, "PBTS1"); return; }
        int target = (int?)rq["targetChairNumber"] ?? 0;
        var box = target is >= 1 and <= 5 ? t.Box[target] : null;
        object bets = null; long amount = 0;
        if (type == "CLEAR")
        {
            foreach (var c in p.Chairs) { var x = t.Box[c]; p.Chip += x.Bet + x.Pair; x.Bet = x.Pair = 0; }
            p.Deal = false; bets = new[] { new { userId = p.Id, userChip = p.Chip, chairNumber = p.Main } };
        }
        else if (type == "REBET")
        {
            var last = p.LastBets.Where(kv => p.Chairs.Contains(kv.Key)).ToList();
            if (last.Count == 0) { await Fail(p, rq, "PBTS5"); return; }
            if (last.Sum(kv => kv.Value) > p.Chip) { await Fail(p, rq, "PBTS2"); return; }
            foreach (var kv in last) { t.Box[kv.Key].Bet += kv.Value; p.Chip -= kv.Value; }
            bets = last.Select(kv => new { userId = p.Id, userChip = kv.Value, chairNumber = kv.Key }).ToList();
        }
        else
        {
            if (box?.Owner != p) { await Fail(p, rq, "PBTS7"); return; }
            // DOUBLE stakes twice the box's bet of the last round (PBTS5 when there was none).
            amount = type switch { "MAX" => t.MaxBet - box.Bet, "DOUBLE" => 2 * p.LastBets.GetValueOrDefault(target), _ => (long?)rq["betChip"] ?? 0 };
            if (type == "DOUBLE" && amount == 0 || type == "PAIR" && box.Bet == 0) { await Fail(p, rq, "PBTS5"); return; }
            if (amount <= 0 || type != "PAIR" && box.Bet + amount > t.MaxBet) { await Fail(p, rq, "PBTS4"); return; }
            if (amount > p.Chip) { await Fail(p, rq, "PBTS2"); return; }
            p.Chip -= amount;
            if (type == "PAIR") box.Pair += amount; else box.Bet += amount;
        }
        await All(t, Sock.M("PBTS0", new
        {
            userId = p.Id, tableId = t.Id, chairNumber = type is "CLEAR" or "REBET" ? p.Main : (int?)rq["chairNumber"] ?? p.Main, targetChairNumber = target,
            betChip = amount, userChip = p.Chip, betType = rq["betType"], userBetList = bets, userChipList = Chips(t)
        }), p, rq);
    }

    static async Task StartBetting(Table t)
    {
        t.Seq++;
        if (!t.Seated.Any()) { t.Phase = "IDLE"; return; }
        t.Phase = "BET"; t.Dealer.Clear();
        for (int c = 1; c <= 5; c++) { var o = t.Box[c].Owner; t.Box[c] = new Box { Owner = o }; }
        foreach (var p in t.All) { p.Deal = false; p.Start = p.Chip; }
        await All(t, Sock.M("PBSS0", new { tableId = t.Id, betTime = BetTime }));
        t.BetEnd = DateTime.Now.AddMilliseconds(BetTime * 1000 + 500);
        BetTimer(t);
    }
    static void BetTimer(Table t) =>
        After(t, Math.Max(0, (int)(t.BetEnd - DateTime.Now).TotalMilliseconds), () => Enumerable.Range(1, 5).Any(c => t.Box[c].Bet > 0) ? Round(t) : StartBetting(t));

    static async Task Round(Table t)
    {
        t.Phase = "PLAY"; t.Seq++;
        bool reshuffle = t.Shoe.Count < 60;
        if (reshuffle) t.Shoe = NewShoe();
        foreach (var p in t.Seated) p.LastBets = p.Chairs.Where(c => t.Box[c].Bet > 0).ToDictionary(c => c, c => t.Box[c].Bet);
        var chairs = Enumerable.Range(1, 5).Where(c => t.Box[c].Bet > 0).ToList();
        foreach (var c in chairs) t.Box[c].Hands = new() { new Hand { Cards = { Draw(t), Draw(t) }, Bet = t.Box[c].Bet } };
        t.Dealer = new() { Draw(t) };
        await All(t, Sock.M("PSHS0", new
        {
            tableId = t.Id, dealerCard = t.Dealer[0], dealerCardPoint = Total(t.Dealer).ToString(), shoeCardCount = t.Shoe.Count, turnTime = TurnTime,
            isReshuffle = reshuffle, standChairNumbers = "", userChipList = Chips(t),
            tableUserInfoList = chairs.Select(c => new { userId = t.Box[c].Owner.Id, name = t.Box[c].Owner.Name, chairNumber = c, cards = t.Box[c].Hands[0].Cards, cardPoint = Total(t.Box[c].Hands[0].Cards).ToString() })
        }));
        After(t, 1500 + 600 * (2 * chairs.Count + 1) + (reshuffle ? 2500 : 0), () => FirstResult(t));
    }

    // Naturals and pair bets are paid at once; an ace up opens insurance; then the first turn or the dealer.
    static async Task FirstResult(Table t)
    {
        var naturals = new List<object>(); var pairs = new List<object>(); bool pairBets = false;
        foreach (var c in t.Playing)
        {
            var x = t.Box[c]; var h = x.Hands[0];
            if (Total(h.Cards) == 21) { h.State = "PONTOON"; long win = h.Bet * 3 / 2; x.Owner.Chip += h.Bet + win; naturals.Add(new { userId = x.Owner.Id, chairNumber = c, betChip = win }); }
            if (x.Pair > 0)
            {
                pairBets = true;
                if (h.Cards[0][0] == h.Cards[1][0]) { x.Owner.Chip += x.Pair * 11; pairs.Add(new { userId = x.Owner.Id, chairNumber = c, betChip = x.Pair, resultChip = x.Pair * 10 }); }
            }
        }
        t.Chair = 0; t.HandIdx = -1;
        var next = Next(t);
        t.InsOpen = t.Dealer[0][0] == 'A' && next != null;
        var m = JObject.FromObject(new
        {
            tableId = t.Id, shoeCardCount = t.Shoe.Count, isPontoon = naturals.Count > 0, pontoonUserInfoList = naturals, isPair = pairs.Count > 0, pairUserInfoList = pairs,
            isInsurance = t.InsOpen, insuranceTime = InsTime,
            insuranceChairList = t.Seated.Select(p => new { userId = p.Id, chairList = p.Chairs.Where(c => t.Box[c].Hands.Count > 0 && !t.Box[c].Hands[0].Done).ToList() }).Where(x => x.chairList.Count > 0).ToList()
        });
        int wait = (naturals.Count > 0 ? 2000 : 0) + (pairBets ? 2000 : 0) + (t.InsOpen ? InsTime * 1000 : 0);
        await Finish(t, m, next, "PFRS0", null, null, wait);
    }

    // Next hand to play after the current one: the same box's second split hand, else the next box.
    static (int c, int i)? Next(Table t)
    {
        var hs = t.Chair > 0 ? t.Box[t.Chair].Hands : null;
        if (hs != null && t.HandIdx + 1 < hs.Count && !hs[t.HandIdx + 1].Done) return (t.Chair, t.HandIdx + 1);
        foreach (var c in t.Playing.Where(c => c > t.Chair)) if (!t.Box[c].Hands[0].Done) return (c, 0);
        return null;
    }
    // Adds the next turn (or the dealer's play) to m, sends it and starts the turn timer or the settlement.
    static async Task Finish(Table t, JObject m, (int c, int i)? next, string status, P req, JObject rq, int wait)
    {
        m["userChipList"] = JToken.FromObject(Chips(t));
        if (next.HasValue)
        {
            var (c, i) = next.Value; var p = t.Box[c].Owner; var h = t.Box[c].Hands[i];
            m["nextUserId"] = p.Id; m["nextChairNumber"] = c;
            m["nextUserIsSplit"] = t.Box[c].Hands.Count == 1 && h.Cards.Count == 2 && h.Cards[0][0] == h.Cards[1][0] && p.Chip >= h.Bet;
            m["nextUserIsDouble"] = p.Chip >= h.Bet;
            if (c == t.Chair) m["cardInfoIndex"] = i;
            t.Chair = c; t.HandIdx = i;
        }
        else
        {
            while (Total(t.Dealer) < 17) t.Dealer.Add(Draw(t));
            m["isDealerTurn"] = true; m["dealerCards"] = string.Join(",", t.Dealer); m["shoeCardCount"] = t.Shoe.Count;
            m["dealerCardPoint"] = string.Join(",", Enumerable.Range(2, t.Dealer.Count - 1).Select(n => Total(t.Dealer.Take(n).ToList())));
            t.Phase = "DEALER";
        }
        m["serverStatus"] = status;
        await All(t, m, req, rq);
        if (next == null) { t.Seq++; After(t, wait + 3000 + 1000 * t.Dealer.Count, () => Settle(t)); }
        else Timer(t, wait);
    }
    static void Timer(Table t, int extra = 0)
    {
        t.Seq++;
        After(t, TurnTime * 1000 + 2000 + extra, () => Act(t, "STAY", "STAY", null));
    }
    static bool MyTurn(Table t, P p, JObject rq) => t.Phase == "PLAY" && t.Chair == ((int?)rq["chairNumber"] ?? 0) && t.Box[t.Chair].Owner == p;

    static async Task Act(Table t, string type, JToken token, JObject rq)
    {
        var p = t.Box[t.Chair].Owner; var h = t.Box[t.Chair].Hands[t.HandIdx];
        bool split = t.Box[t.Chair].Hands.Count > 1;
        if (type == "DOUBLE" && (p.Chip < h.Bet || h.Dbl.Count >= 3) || type == "SURREND" && (split || h.Cards.Count != 2)) { await Fail(p, rq, type == "DOUBLE" ? "PHIS2" : "PHIS1"); return; }
        t.InsOpen = false;
        object chips = null;
        // DOUBLE buys a card for one more stake (up to three times a hand) and the hand goes on; a hand reaching 21 wins at once.
        if (type is "HIT" or "DOUBLE")
        {
            if (type == "DOUBLE") { p.Chip -= h.Bet; h.Dbl.Add(h.Bet); }
            h.Cards.Add(Draw(t)); h.State = Total(h.Cards) > 21 ? "BUST" : Total(h.Cards) == 21 ? "WIN" : "WAIT";
            if (h.State == "WIN") p.Chip += 2 * (h.Bet + h.Dbl.Sum());
            if (type == "DOUBLE" || h.State == "WIN") chips = new[] { new { userId = p.Id, chairNumber = t.Chair, betChip = h.Bet, doubleChipList = h.Dbl } };
        }
        else if (type == "SURREND") { p.Chip += h.Bet / 2; h.State = "SURREND"; chips = new[] { new { userId = p.Id, chairNumber = t.Chair, betChip = h.Bet / 2 } }; }
        else h.State = "STAY";
        var m = JObject.FromObject(new
        {
            userId = p.Id, tableId = t.Id, chairNumber = t.Chair, hitType = token, cards = string.Join(",", h.Cards), cardPoint = Total(h.Cards).ToString(), cardState = h.State,
            doubleBetIndex = (int?)rq?["doubleBetIndex"] ?? 0, betChipInfo = chips, isDoublePossible = p.Chip >= h.Bet && h.Dbl.Count < 3, cardInfoIndex = t.HandIdx,
            userChip = p.Chip, shoeCardCount = t.Shoe.Count
        });
        if (h.State == "WAIT") { m["userChipList"] = JToken.FromObject(Chips(t)); m["serverStatus"] = "PHIS0"; await All(t, m, p, rq); Timer(t); return; }
        await Finish(t, m, Next(t), "PHIS0", p, rq, 2000);
    }

    // A player leaves all his boxes; a running hand of his is lost and the turn moves on.
    static async Task Stand(Table t, P p, JObject rq)
    {
        bool hisTurn = t.Phase == "PLAY" && p.Chairs.Contains(t.Chair);
        foreach (var c in p.Chairs)
        {
            var x = t.Box[c];
            if (t.Phase is "BET" or "WAIT" or "IDLE") p.Chip += x.Bet + x.Pair + x.Ins;
            t.Box[c] = new Box();
        }
        var m = JObject.FromObject(new { userId = p.Id, tableId = t.Id, nextUserId = 0, nextChairNumber = 0 });
        p.Chairs.Clear(); p.Deal = false; Sync(t);
        var next = hisTurn ? Next(t) : null;
        if (next.HasValue)
        {
            var (c2, i2) = next.Value; var o = t.Box[c2].Owner; var h = t.Box[c2].Hands[i2];
            m["nextUserId"] = o.Id; m["nextChairNumber"] = c2; m["nextUserIsDouble"] = o.Chip >= h.Bet;
            m["nextUserIsSplit"] = h.Cards.Count == 2 && h.Cards[0][0] == h.Cards[1][0] && o.Chip >= h.Bet;
            t.Chair = c2; t.HandIdx = i2; Timer(t, 1000);
        }
        else if (hisTurn) { t.Seq++; After(t, 1500, () => Settle(t)); }
        m["serverStatus"] = "PSTS0";
        await All(t, m, p, rq);
        if (!t.Seated.Any() && t.Phase is "BET" or "WAIT") { t.Phase = "IDLE"; t.Seq++; }
        else if (t.Phase == "BET" && t.Seated.All(x => x.Deal)) { t.Seq++; After(t, 500, () => Round(t)); }
    }

    static async Task Settle(Table t)
    {
        while (t.Dealer.Count < 2 || Total(t.Dealer) < 17) t.Dealer.Add(Draw(t));
        int d = Total(t.Dealer); bool natural = d == 21 && t.Dealer.Count == 2;
        var win = new List<object>(); var lose = new List<object>(); var push = new List<object>(); var ins = new List<object>();
        foreach (var c in t.Playing)
        {
            var x = t.Box[c]; var o = x.Owner;
            for (int i = 0; i < x.Hands.Count; i++)
            {
                var h = x.Hands[i]; int v = Total(h.Cards);
                if (h.State is "BUST" or "SURREND" or "PONTOON" or "WIN") continue;
                if (d > 21 || v > d) { if (o != null) o.Chip += 2 * (h.Bet + h.Dbl.Sum()); win.Add(new { userId = o?.Id ?? 0, chairNumber = c, cardInfoIndex = i, betChip = h.Bet, doubleChipList = h.Dbl }); }
                else if (v == d) { if (o != null) o.Chip += h.Bet + h.Dbl.Sum(); push.Add(new { userId = o?.Id ?? 0, chairNumber = c, splitIndex = i }); }
                else lose.Add(new { userId = o?.Id ?? 0, chairNumber = c, splitIndex = i });
            }
            if (x.Ins > 0 && natural && o != null) { o.Chip += 3 * x.Ins; ins.Add(new { userId = o.Id, chairNumber = c, betChip = x.Ins }); }
        }
        t.Phase = "RESULT"; t.Seq++; t.Rig.Clear();
        foreach (var p in t.Seated.Where(p => p.LastBets.Count > 0)) State.Record(p.Id, p.Chip > p.Start, p.Chip - p.Start);
        await All(t, Sock.M("PDCS0", new
        {
            tableId = t.Id, cardInfo = string.Join(",", t.Dealer), cardPoint = d.ToString(), shoeCardCount = t.Shoe.Count,
            winUserList = win, loseUserList = lose, pushUserList = push, insuranceUserList = ins, userChipList = Chips(t)
        }));
        After(t, 6500, () => StartBetting(t));
    }
}
