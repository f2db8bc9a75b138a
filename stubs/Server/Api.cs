// Stand-in for the game server's HTTP API (not in this project): one switch over the endpoints under /selreria-casino-api/.
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Api
{
    const string Prefix = "/selreria-casino-api/";
    const long Day = 86_400_000;
    static readonly string[] SocialNames = { "GUEST", "FACEBOOK", "GOOGLE", "GAMECENTER", "SELRERIA" };   // Enums.cs order (ints on the wire)
    static readonly string[] BuyNames = { "ANDROID", "IOS", "FACEBOOK", "FREECHIP" };
    static readonly long[] SlotPay = { 100, 48, 24, 12, 4, 2, 1 };
    static readonly Dictionary<long, byte[]> Images = new();
    static readonly Dictionary<long, CancellationTokenSource> Quick = new();
    // The request being handled: every handler runs under State.Lock, one at a time.
    static JObject req;
    static User u;

    public static async Task Handle(HttpContext ctx)
    {
        string path = Regex.Replace(ctx.Request.Path.Value ?? "", "/+", "/");
        if (!path.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase)) { ctx.Response.StatusCode = 404; return; }
        string ep = path.Substring(Prefix.Length).Trim('/').ToLowerInvariant();

        if (ep.StartsWith("image/"))
        {
            byte[] png;
            lock (State.Lock) Images.TryGetValue(long.TryParse(ep.Substring(6), out var id) ? id : 0, out png);
            if (png == null) { ctx.Response.StatusCode = 404; return; }
            ctx.Response.ContentType = "image/png";
            await ctx.Response.Body.WriteAsync(png);
            return;
        }
        if (ep == "authenticate" || ep == "user/image/upload") { await FormPost(ctx, ep); return; }

        string body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
        JObject request;
        try { request = body.TrimStart().StartsWith("{") ? JObject.Parse(body) : new JObject(); }
        catch (JsonException) { request = new JObject(); }
        JObject res;
        lock (State.Lock)
        {
            req = request;
            // the caller is the holder of the accessToken header, as on the server: never the body's userId
            State.Tokens.TryGetValue(ctx.Request.Headers["accessToken"].FirstOrDefault() ?? "", out u);
            if (u != null) u.lastAccess = State.Now;
            res = Dispatch(ep);
            if (res != null && res["userId"] == null) res["userId"] = u?.userId ?? 0;
        }
        if (res == null) { Console.WriteLine($"[http] unknown endpoint {ep}"); ctx.Response.StatusCode = 404; return; }
        res["serverStatus"] = "HTTP0";    // last, so that the client's isSuccess stays true
        ctx.Response.ContentType = "application/json";
        await ctx.Response.WriteAsync(res.ToString(Formatting.None));
    }

    /// <summary>authenticate (securedUserId + token -> access token as plain text) and the profile photo upload (-> image URL).</summary>
    static async Task FormPost(HttpContext ctx, string ep)
    {
        var form = await ctx.Request.ReadFormAsync();
        string text = null;
        byte[] file = null;
        if (form.Files["file"] is { } f) { using var ms = new MemoryStream(); await f.CopyToAsync(ms); file = ms.ToArray(); }
        lock (State.Lock)
        {
            if (ep == "authenticate")
            {
                string secured = form["securedUserId"], token = form["token"];
                if (secured != null && State.Pending.TryGetValue(secured, out var p) && p.token == token && State.Users.TryGetValue(p.userId, out var user))
                {
                    State.Pending.Remove(secured);
                    text = user.accessToken = State.NewToken();
                    State.Tokens[text] = user;
                }
            }
            else if (long.TryParse(form["userId"], out var id) && State.Users.TryGetValue(id, out var user) && file != null)
            {
                Images[id] = file;
                text = user.imageUrl = $"http://{State.Host}{Prefix}image/{id}?v={State.Now}";
            }
        }
        ctx.Response.StatusCode = text == null ? 400 : 200;
        ctx.Response.ContentType = "text/plain";
        await ctx.Response.WriteAsync(text ?? "");
    }

    static JObject Dispatch(string ep)
    {
        switch (ep)
        {
            case "guestsignin": case "socialsignin": return SignIn();
            case "device": return new JObject { ["code"] = "OK", ["status"] = "OK" };    // sent before the sign-in (LoginStart): no player yet
            case "token/refresh":
            {
                // the refresh token and the user's old access token
                if (!State.Users.TryGetValue(L("userId"), out var user) || S("refreshToken") != user.refreshToken || !State.Tokens.TryGetValue(S("accessToken") ?? "", out var old) || old != user) return R("INVALID_TOKEN");
                user.accessToken = State.NewToken();
                State.Tokens[user.accessToken] = user;
                return new JObject { ["code"] = "OK", ["userId"] = user.userId, ["accessToken"] = user.accessToken };
            }
            case "find/password":
            {
                string email = S("email")?.ToLowerInvariant();
                if (email == null || !State.Users.Values.Any(x => x.email == email)) return R("NOT_EXIST_EMAIL");
                State.ResetCodes[email] = State.Rng.Next(100000, 1000000).ToString();
                Console.WriteLine($"[find/password] code for {email}: {State.ResetCodes[email]}");
                State.AddMessage(State.Users.Values.First(x => x.email == email), new Message { type = "NOTICE", title = "Password reset", content = State.ResetCodes[email] });   // the mail
                return R();
            }
            case "find/password/reset":
            {
                string email = S("email")?.ToLowerInvariant(), pw = S("password");
                var user = State.Users.Values.FirstOrDefault(x => x.email == email);
                if (user == null || pw == null || pw.Length < 6 || !State.ResetCodes.TryGetValue(email, out var c) || c != S("authCode")) return R("FAILED");
                State.ResetCodes.Remove(email);
                user.password = pw;
                return R();
            }
        }
        if (u == null) return R("NOT_FOUND_USER");
        switch (ep)
        {
            // ---- account, lobby, events ----
            case "api/status": return R();
            case "setting/save": return R();    // the switches live on the device (SettingAgent); the save is only acknowledged
            case "popup": return R(u.done.Add("popup:rate") ? "RATE_UP" : "RATE_DOWN");
            case "option/qna":    // filed under the body's userId, which must name a user
                if (!State.Users.ContainsKey(L("userId"))) return R("NOT_FOUND_USER");
                Console.WriteLine($"[QnA] {L("userId")} {S("title")}: {S("content")}"); return R();
            case "lobby":
            {
                var g = State.Grades[State.GradeIndex(u.vipPoint)];
                return new JObject
                {
                    ["code"] = "OK", ["name"] = u.nickName, ["uniqueId"] = u.uniqueId, ["imageUrl"] = u.imageUrl, ["level"] = 1, ["userGrade"] = u.Grade,
                    ["userChip"] = u.chip, ["jackpotChip"] = State.Jackpot, ["isNewMessage"] = u.inbox.Any(m => !m.isRead && !m.isAccepted),
                    ["remainBonusTime"] = BonusRemain(), ["remainBonusCount"] = BonusLeft(), ["totalBonusCount"] = g.limit, ["totalBonusTime"] = g.minutes * 60,
                    ["isFacebookConnect"] = u.facebookId != null, ["isSpecialOffer"] = !u.done.Contains("ac_007"),
                    ["isMissionCompleted"] = State.Missions.Any(m => MissionStatus(m) == 1), ["eventRankingImage"] = "", ["isEvent"] = true, ["isKoreaIp"] = false,
                };
            }
            case "jackpot":
                State.Jackpot += State.Rng.Next(0, 5000);
                return new JObject { ["code"] = "OK", ["currentJackpotChip"] = State.Jackpot, ["jackpotChip"] = 12_500_000, ["name"] = "Maria", ["imageUrl"] = "", ["jackpotDate"] = State.Now - Day };
            case "leaderboard": return LeaderBoard();   // guessed endpoint of the (missing) leaderboard panel: REQ_LeaderBoard -> RES_LeaderBoard
            case "event/list":
                return new JObject { ["code"] = "OK", ["events"] = new JArray(new JObject { ["dispSeq"] = 1, ["id"] = "ev_01", ["imageUrl"] = "", ["eventUrl"] = $"http://{State.Host}/event/ev_01" }) };
            case "event/status":
                return new JObject
                {
                    ["code"] = "OK",
                    ["eventList"] = new JArray(State.SpecialEvents.Select(t => new JObject
                    {
                        ["specialEventType"] = t, ["eventCount"] = EventCount(t), ["isSubmit"] = u.done.Contains("event:" + t), ["startDate"] = State.Now - 7 * Day, ["endDate"] = State.Now + 7 * Day,
                    })),
                };
            case "event/submit":
            {
                string t = S("specialEventType");
                if (!State.SpecialEvents.Contains(t)) return R("ENDEVENT");
                if (u.done.Contains("event:" + t)) return R("ALREADY_SUBMIT");
                if (EventCount(t) < (t.StartsWith("CASHBACK") ? long.Parse(t.Substring(8)) : 20)) return R("NONE_TARGET_EVENT");
                u.done.Add("event:" + t);
                Console.WriteLine($"[event/submit] {u.userId} {t} {S("carrier")} {S("phone")}");
                return R();
            }
            case "coupon/receive":
            {
                long gift = Coupon(S("couponNo"));
                return gift < 0 ? R("INVALID_COUPON") : new JObject { ["code"] = "OK", ["giftChip"] = gift, ["userChip"] = u.chip };
            }

            // ---- shop, bonus, slot ----
            case "item/list": return ItemList(S("itemFlag") ?? "CHIP");
            case "item/buy": return ItemBuy();
            case "bonuschip":
            {
                var g = State.Grades[State.GradeIndex(u.vipPoint)];
                if (BonusLeft() == 0 || BonusRemain() > 0) return R("CAN_NOT_BONUS");
                u.chip += g.bonus; u.bonusLeft--; u.lastBonus = State.Now;
                return new JObject
                {
                    ["code"] = "OK", ["userChip"] = u.chip, ["bonusChip"] = g.bonus, ["remainBonusTime"] = BonusRemain(), ["remainCount"] = u.bonusLeft,
                    ["totalBonusCount"] = g.limit, ["totalBonusTime"] = g.minutes * 60,
                };
            }
            case "game/slot":
            {
                long bet = L("betChip");
                if (bet <= 0 || u.chip < bet) return R("NOT_ENOUGH_USERCHIP");
                int a = State.Rng.Next(7), b = State.Rng.Next(7), c = State.Rng.Next(7);
                if (State.Rng.Next(6) == 0) b = c = a;
                long won = a == b && b == c ? SlotPay[a] * bet : 0;
                u.chip += won - bet;
                return new JObject { ["code"] = "OK", ["slot1img"] = a, ["slot2img"] = b, ["slot3img"] = c, ["resultChip"] = won, ["userChip"] = u.chip };
            }

            // ---- profile, inventory, VIP, social ----
            case "user/profile":
            {
                var t = Target();
                if (t == null) return R("NOT_FOUND_USER");
                long games = t.winCount + t.lostCount, rate = games == 0 ? 0 : t.winCount * 100 / games;
                return new JObject
                {
                    ["code"] = "OK", ["name"] = t.nickName, ["imageUrl"] = t.imageUrl, ["grade"] = t.Grade, ["userChip"] = t.chip,
                    ["weeklyRank"] = State.Users.Values.Count(x => x.chip > t.chip) + 1, ["comment"] = t.comment, ["uniqueId"] = t.uniqueId,
                    ["joinDate"] = t.joinDate.ToString(), ["recentGameDate"] = "", ["gameCount"] = games,
                    ["isFriend"] = u.friends.Contains(t.userId), ["isBlock"] = u.blocks.Contains(t.userId), ["isPendant"] = false, ["isRaceTicket"] = false,
                    ["isJackPotTicket"] = t.items.GetValueOrDefault("jackpot") > 0,
                    ["tongitsCount"] = t.tongitsCount, ["biggestWinChip"] = t.biggestWinChip, ["winCount"] = t.winCount, ["lostCount"] = t.lostCount,
                    ["hitterWinCount"] = t.hitterWinCount, ["winSumChip"] = t.winSumChip, ["lostSumChip"] = t.lostSumChip, ["maxJackpotChip"] = t.maxJackpotChip,
                    ["winRate"] = rate, ["winningCount"] = t.winningCount,
                    // "today" is this run of the stand-in (its state lives in memory only)
                    ["todayWinCount"] = t.winCount, ["todayLostCount"] = t.lostCount, ["todayWinRate"] = rate, ["todayWinChip"] = t.winSumChip, ["todayLostChip"] = t.lostSumChip,
                };
            }
            case "user/comment": u.comment = S("comment") ?? ""; return new JObject { ["code"] = "OK", ["profileComment"] = u.comment };
            case "user/inventory":
            {
                var t = Target();
                if (t == null) return R("NOT_FOUND_USER");
                string used = CardBack(t);
                var list = new JArray(new JObject { ["itemCode"] = "PLAIN", ["itemName"] = "Plain", ["isUsed"] = used == "PLAIN", ["remainDay"] = "" });
                foreach (var (code, name) in State.CardBacks)
                    if (t.cards.TryGetValue(code, out var exp) && exp > State.Now)
                        list.Add(new JObject { ["itemCode"] = code, ["itemName"] = name, ["isUsed"] = used == code, ["remainDay"] = State.Remain(exp) });
                return new JObject { ["code"] = "OK", ["itemList"] = list };
            }
            case "user/inventory/item/select":
            {
                string code = S("itemCode");
                if (code != "PLAIN" && !(code != null && u.cards.TryGetValue(code, out var exp) && exp > State.Now)) return R("NOT_FOUND_ITEM");
                u.cardBack = code;
                return R();
            }
            case "user/uniqueid/confirm":
            {
                var t = State.Users.Values.FirstOrDefault(x => string.Equals(x.uniqueId, S("uniqueId")?.Trim(), StringComparison.OrdinalIgnoreCase));
                return t == null ? R("NOT_FOUND_USER") : new JObject { ["code"] = "OK", ["userId"] = t.userId, ["name"] = t.nickName, ["imageUrl"] = t.imageUrl, ["uniqueId"] = t.uniqueId };
            }
            case "user/vip":
            {
                var t = Target();
                if (t == null) return R("NOT_FOUND_USER");
                return new JObject
                {
                    ["code"] = "OK", ["name"] = t.nickName, ["imageUrl"] = t.imageUrl, ["grade"] = t.Grade, ["vipPoint"] = t.vipPoint, ["expirationDate"] = State.Now + 30 * Day,
                    ["gradeList"] = new JArray(State.Grades.Select(g => new JObject
                    {
                        ["grade"] = g.grade, ["vipPointsRequired"] = g.points, ["bonusChip"] = g.bonus, ["bonusChipTime"] = g.minutes, ["bonusChipLimit"] = g.limit,
                        ["loginBonusCoupon"] = g.coupon, ["loginVipPoint"] = g.loginVip,
                    })),
                };
            }
            case "vip/list":
                return new JObject
                {
                    ["code"] = "OK",
                    ["itemList"] = new JArray(State.VipRewards.Select(r => new JObject { ["itemCode"] = r.code, ["name"] = r.name, ["imageUrl"] = "", ["vipPrice"] = N(r.vip), ["chipPrice"] = N(r.chip), ["isBuy"] = false })),
                };
            case "vip/submit":
            {
                var r = State.VipRewards.FirstOrDefault(x => x.code == S("itemCode"));
                if (r.code == null) return R("NOT_FOUND_ITEM");
                if (u.vipPoint < r.vip) return R("NOT_ENOUGH_VIP");
                if (u.chip < r.chip) return R("NOT_ENOUGH_CHIP");
                u.vipPoint -= r.vip; u.chip -= r.chip;
                Console.WriteLine($"[vip/submit] {u.userId} {r.code} {S("email")} {S("country")} {S("phone")}");
                return new JObject { ["code"] = "OK", ["userChip"] = u.chip, ["userVipPoint"] = u.vipPoint, ["userGrade"] = u.Grade };
            }
            case "social/connect":
            {
                string id = S("socialId");
                if (string.IsNullOrEmpty(id)) return R("SOCIAL_FAILED");
                var owner = State.Users.Values.FirstOrDefault(x => x.facebookId == id);
                if (owner != null && owner != u) return R("USERCHANGE");
                if (u.facebookId != null) return R("ALREADY_CONNECTED");
                u.facebookId = id;
                u.chip += 50000;
                return new JObject { ["code"] = "OK", ["bonusChip"] = 50000, ["userChip"] = u.chip };
            }
            case "social/invite/reward":
            {
                string id = S("inviteUserId");
                var inviter = State.Users.Values.FirstOrDefault(x => x != u && (x.facebookId == id || x.userId.ToString() == id));
                if (inviter != null && u.done.Add("invited")) inviter.chip += 10000;
                return R();
            }

            // ---- friends, blocks ----
            case "friend/list": return FriendPage(u.friends);
            case "friend/favorite/list": return FriendPage(u.favorites);
            case "user/block/list":
            {
                var all = u.blocks.Select(State.Find).Where(x => x != null).ToList();
                var page = Page(all, out int pages);
                return new JObject
                {
                    ["code"] = "OK", ["pageNumber"] = L("pageNumber"), ["totalPageCount"] = pages, ["blockTotalCount"] = all.Count, ["onlineFriendCount"] = 0,
                    ["blockList"] = new JArray(page.Select(x => new JObject { ["name"] = x.nickName, ["userId"] = x.userId, ["uniqueId"] = x.uniqueId, ["imageUrl"] = x.imageUrl })),
                };
            }
            case "friend/recommend/list":
                return new JObject
                {
                    ["code"] = "OK",
                    ["friends"] = new JArray(State.Users.Values.Where(x => x != u && !u.friends.Contains(x.userId) && !u.blocks.Contains(x.userId))
                        .OrderBy(_ => State.Rng.Next()).Take(10)
                        .Select(x => new JObject { ["name"] = x.nickName, ["userId"] = x.userId, ["uniqueId"] = x.uniqueId, ["imageUrl"] = x.imageUrl })),
                };
            case "friend/add":
            {
                var t = Target(true);
                if (t == null) return R("NOT_FOUND_USER");
                if (t == u || u.blocks.Contains(t.userId) || t.blocks.Contains(u.userId) || u.friends.Count >= 100) return R("CAN_NOT_ADD_FRIEND");
                return R(u.friends.Add(t.userId) ? "OK" : "ALREADY_FRIEND");
            }
            case "friend/remove":
            {
                long id = L("targetUserId");
                u.favorites.Remove(id);
                return R(u.friends.Remove(id) ? "OK" : "NOT_FOUND_USER");
            }
            case "friend/favorite/add":
            {
                long id = L("targetUserId");
                if (!u.friends.Contains(id)) return R("NOT_FOUND_USER");
                return R(u.favorites.Add(id) ? "OK" : "ALREADY_FAVORITE");
            }
            case "friend/favorite/remove": return R(u.favorites.Remove(L("targetUserId")) ? "OK" : "NOT_FOUND_USER");
            case "friend/luckybox/send":
            {
                var t = Target(true);
                if (t == null || !u.friends.Contains(t.userId)) return R("NOT_FOUND_USER");
                if (LuckyLeft(t.userId) > 0) return R("CAN_NOT_SEND");
                u.luckyBoxSent[t.userId] = State.Now;
                State.AddMessage(t, new Message { type = "NOTICE", senderUserId = u.userId, title = "Lucky Box", content = u.nickName + " sent you a lucky box.", noticeFlag = "LUCKYBOX", giftType = "LUCKYBOX" });
                State.Notify(t.userId, "NOTICE", u.nickName + " sent you a lucky box.", u);
                return R();
            }
            case "user/block":
            {
                var t = Target(true);
                if (t == null || t == u) return R("NOT_FOUND_USER");
                if (!u.blocks.Add(t.userId)) return R("ALREADY_BLOCKED");
                u.friends.Remove(t.userId); u.favorites.Remove(t.userId);
                return R();
            }
            case "user/unblock": return R(u.blocks.Remove(L("targetUserId")) ? "OK" : "NOT_FOUND_USER");

            // ---- messages, gifts, inbox ----
            case "message/send":
            {
                var t = Target(true);
                if (t == null || t == u) return R("NOT_FOUND_USER");
                if (!t.blocks.Contains(u.userId))
                {
                    State.AddMessage(t, new Message { type = "MESSAGE", senderUserId = u.userId, content = S("content") ?? "" });
                    State.Notify(t.userId, "MESSAGE", u.nickName + ": " + S("content"), u);
                }
                return R();
            }
            case "message/giftchip/send":
            {
                var t = Target(true);
                long chip = L("chip"), fee = chip / 10;
                if (t == null || t == u) return R("NOT_FOUND_USER");
                if (chip < 100000) return R("NOT_ENOUGH_GIFTCHIP");
                if (u.chip < chip + fee) return R("NOT_ENOUGH_USERCHIP");
                u.chip -= chip + fee;
                State.AddMessage(t, new Message { type = "GIFTCHIP", senderUserId = u.userId, title = "Gift chips", content = $"{u.nickName} sent you {N(chip)} chips.", noticeFlag = "GIFTCHIP", giftType = "CHIP", giftValue = chip.ToString(), giftStatus = "RECEIVED", chip = chip });
                State.AddMessage(u, new Message { type = "GIFTCHIP", senderUserId = t.userId, title = "Gift chips", content = $"You sent {N(chip)} chips to {t.nickName}.", noticeFlag = "GIFTCHIP", giftType = "CHIP", giftValue = chip.ToString(), giftStatus = "SENDED", chip = chip, isRead = true });
                State.Notify(t.userId, "GIFTCHIP", $"{u.nickName} sent you {N(chip)} chips.", u);
                return new JObject { ["code"] = "OK", ["userChip"] = u.chip };
            }
            case "message/accept": return NoticeAccept();
            case "message/giftchip/accept":
            {
                var m = u.inbox.FirstOrDefault(x => x.id == L("id") && x.type == "GIFTCHIP" && x.giftStatus != "SENDED");
                if (m == null) return R("NOT_FOUND_GIFTCHIP");
                if (m.isAccepted) return R("ALREADY_ACCEPTED");
                m.isAccepted = m.isRead = true;
                m.giftStatus = "ACCEPT";
                u.chip += m.chip;
                m.content = $"You received {N(m.chip)} chips from {State.Find(m.senderUserId)?.nickName}.";
                return new JObject { ["code"] = "OK", ["userChip"] = u.chip, ["giftChip"] = m.chip, ["content"] = m.content };
            }
            case "message/giftchip/confirm":
            {
                var m = u.inbox.FirstOrDefault(x => x.id == L("id") && x.type == "GIFTCHIP");
                if (m == null) return R("NOT_FOUND_GIFTCHIP");
                u.inbox.Remove(m);
                return R();
            }
            case "message/update":
            {
                var m = u.inbox.FirstOrDefault(x => x.id == L("messageNum"));
                if (m != null && S("actionType") == "DELETE") u.inbox.Remove(m);
                else if (m != null) m.isRead = true;
                return R();
            }
            case "message/list":    // guessed endpoint of the (missing) InBox_Panel: REQ_MessageList -> rows of MessageList
            {
                string type = S("messageType") ?? "NOTICE";
                long last = L("lastMessageId"), rows = L("rowCount") > 0 ? L("rowCount") : 20;
                var list = u.inbox.Where(m => m.type == type && (last <= 0 || m.id < last)).OrderByDescending(m => m.id).Take((int)rows).ToList();
                foreach (var m in list) m.isRead = true;
                return new JObject
                {
                    ["code"] = "OK", ["messageType"] = type, ["noticeCount"] = NoticeCount(), ["messageCount"] = u.inbox.Count(m => m.type == "MESSAGE"),
                    ["giftChipCount"] = u.inbox.Count(m => m.type == "GIFTCHIP" && m.giftStatus == "RECEIVED"),
                    ["messageList"] = new JArray(list.Select(m =>
                    {
                        var s = State.Find(m.senderUserId);
                        return new JObject
                        {
                            ["id"] = m.id, ["senderImageUrl"] = s?.imageUrl ?? "", ["senderUserId"] = m.senderUserId, ["senderUniqueId"] = s?.uniqueId, ["senderName"] = s?.nickName ?? "Selreria",
                            ["sendDate"] = m.sendDate, ["title"] = m.title, ["content"] = m.content, ["isAccepted"] = m.isAccepted,
                            ["noticeFlag"] = m.noticeFlag, ["giftType"] = m.giftType, ["giftStatus"] = m.giftStatus,
                        };
                    })),
                };
            }
            case "megaphone/list":   // guessed endpoint of the (missing) megaphone panel: REQ_MegaphoneList -> RES_MegaphoneList
                return new JObject
                {
                    ["code"] = "OK", ["remainCount"] = u.items.GetValueOrDefault("mega"),
                    ["list"] = new JArray(State.Megaphones.AsEnumerable().Reverse().Skip((int)Math.Max(0, L("pageNumber") - 1) * 20).Take(20)),
                };
            case "megaphone/write":  // guessed: REQ_MegaphoneWrite{content} spends a megaphone and pushes MEGAPHONE to everyone online
            {
                if (u.items.GetValueOrDefault("mega") <= 0) return R("NOT_ENOUGH_ITEM");
                u.items["mega"]--;
                State.Megaphones.Add(new JObject { ["name"] = u.nickName, ["userId"] = u.userId, ["imageUrl"] = u.imageUrl, ["content"] = S("content"), ["createdTime"] = State.Now });
                foreach (var id in State.ApiSockets.Keys.ToList()) State.Notify(id, "MEGAPHONE", S("content"), u);
                return new JObject { ["code"] = "OK", ["remainCount"] = u.items["mega"] };
            }

            // ---- missions ----
            case "mission":
                return new JObject
                {
                    ["code"] = "OK",
                    ["missionList"] = new JArray(State.Missions.Select(m => new JObject
                    {
                        ["missionType"] = m.type, ["missionCondition"] = "", ["title"] = m.title, ["description"] = m.title,
                        ["currentCount"] = Math.Min(u.Count(m.type), m.total), ["totalCount"] = m.total, ["giftType"] = m.giftType, ["giftValue"] = m.value.ToString(),
                        ["status"] = MissionStatus(m), ["imageUrl"] = "",
                    })),
                };
            case "mission/accept":
            {
                bool all = B("isAll");
                var due = State.Missions.Where(m => MissionStatus(m) == 1 && (all || m.type == S("missionType"))).ToList();
                if (due.Count == 0) return R("NOT_REWARD");
                long chips = 0;
                foreach (var m in due)
                {
                    u.done.Add("mission:" + m.type);
                    if (m.giftType == "VIP") u.vipPoint += m.value; else chips += m.value;
                }
                u.chip += chips;
                return new JObject { ["code"] = "OK", ["resultChip"] = chips, ["userChip"] = u.chip };
            }

            // ---- play entry ----
            case "playnow":
            {
                var tab = BestTab(false);
                return tab == null ? R("NOT_ENOUGH_CHIP") : Join(FreeTable(tab));
            }
            case "table/list":
                return new JObject
                {
                    ["code"] = "OK",
                    ["tableList"] = new JArray(State.Tables.Values.Where(t => !t.pontoon).Select(t => new JObject
                    {
                        ["tableId"] = t.tableId, ["playerCount"] = t.seats.Count, ["betChip"] = t.betChip, ["gameServerUrl"] = State.TongitsUrl,
                        ["minUserChip"] = t.minUserChip, ["name"] = "Table " + t.tableId, ["serverNo"] = 1,
                    })),
                };
            case "room/table/list":
            {
                string tab = S("tabId");
                if (!Tabs(false).Contains(tab)) tab = BestTab(false) ?? "t1";
                return new JObject
                {
                    ["code"] = "OK",
                    ["tabList"] = new JArray(Tabs(false).Select(id => new JObject { ["tabId"] = id, ["betChip"] = TabTable(id).betChip, ["minUserChip"] = TabTable(id).minUserChip, ["status"] = TabStatus(id), ["isRacing"] = false })),
                    ["tableList"] = new JArray(TablesOf(tab).Select(t => new JObject
                    {
                        ["tableId"] = t.tableId, ["playerCount"] = t.seats.Count, ["gameServerUrl"] = State.TongitsUrl,
                        ["userList"] = new JArray(t.seats.Values.Select(id => State.Find(id)?.imageUrl ?? "")),
                    })),
                };
            }
            case "smartseat/list":
                return new JObject
                {
                    ["code"] = "OK",
                    ["smartSeatList"] = new JArray(Tabs(false).Select(id => new JObject { ["id"] = id, ["isEnabled"] = TabStatus(id) == 2, ["betChip"] = TabTable(id).betChip })),
                };
            case "smartseat/join":
            case "smartseat/quickjoin":
            {
                string tab = S("id");
                if (!Tabs(false).Contains(tab)) return R("NOT_FOUND_TABLE");
                if (TabStatus(tab) != 2) return R("NOT_ENOUGH_CHIP");
                var table = FreeTable(tab);
                if (ep == "smartseat/join") return Join(table);
                // quick match: the match arrives ~2 s later as an api-socket QUICKMATH push, unless cancelled
                if (Quick.TryGetValue(u.userId, out var old)) old.Cancel();
                var cts = Quick[u.userId] = new CancellationTokenSource();
                long uid = u.userId;
                _ = Task.Delay(2000, cts.Token).ContinueWith(t =>
                {
                    if (!t.IsCanceled) State.Notify(uid, "QUICKMATH", "Match found", null, new JObject { ["tableId"] = table.tableId, ["gameServerUrl"] = State.TongitsUrl });
                });
                return R();
            }
            case "smartseat/cancel":
                if (Quick.Remove(u.userId, out var q)) q.Cancel();
                return R();
            case "pontoon/list":
            {
                string tab = S("tabId");
                if (!Tabs(true).Contains(tab)) tab = BestTab(true) ?? "p1";
                var first = TabTable(tab);
                return new JObject
                {
                    ["code"] = "OK", ["tabId"] = tab, ["betChip"] = first.betChip, ["minUserChip"] = first.minUserChip, ["maxUserChip"] = first.maxUserChip,
                    ["tabList"] = new JArray(Tabs(true).Select(id => new JObject { ["tabId"] = id, ["status"] = TabStatus(id) })),
                    ["tableList"] = new JArray(TablesOf(tab).Select(t => new JObject
                    {
                        ["tableId"] = t.tableId, ["playerCount"] = t.seats.Count, ["gameServerUrl"] = State.PontoonUrl,
                        ["userList"] = new JArray(t.seats.Select(s => new JObject { ["imageUrl"] = State.Find(s.Value)?.imageUrl ?? "", ["chairNumber"] = s.Key })),
                    })),
                };
            }
            case "pontoon/table/list":
            {
                string at = PontoonGame.TableOf(u.userId), tab = at != null && State.Tables.TryGetValue(at, out var cur) && cur.pontoon ? cur.tabId : BestTab(true) ?? "p1";
                return new JObject { ["code"] = "OK", ["tabList"] = new JArray(TablesOf(tab).Select(t => new JObject { ["tabId"] = t.tableId, ["status"] = TabStatus(t.tabId) })) };
            }
            case "pontoon/table/join":
            {
                string id = S("tabId");
                Table table = id != null && State.Tables.TryGetValue(id, out var t) && t.pontoon ? t : Tabs(true).Contains(id) ? FreeTable(id) : null;
                if (table == null) return R("NOT_FOUND_TABLE");
                return TabStatus(table.tabId) != 2 ? R("NOT_ENOUGH_CHIP") : Join(table);
            }
            case "item/table/list":
                return new JObject
                {
                    ["code"] = "OK",
                    ["itemList"] = new JArray(State.TableItems.Select(i => new JObject { ["itemCode"] = i.Key, ["itemName"] = i.Value.name, ["buyChip"] = i.Value.price })),
                };
        }
        return null;
    }

    // ---- sign-in ----

    /// <summary>guestsignin / socialsignin: a social id (device id for guests) finds or makes a user; SELRERIA signs up or logs in by e-mail; a bare stored token resumes.</summary>
    static JObject SignIn()
    {
        string platform = Enum("socialPlatform", SocialNames), socialId = S("socialId"), token = S("accessToken");
        // clientVersion is a platform and a target letter, then Application.version: a version below 1 must update,
        // and 9 or above is a release whose server is still in maintenance (30 minutes left)
        string cv = S("clientVersion") ?? "";
        if (Version.TryParse(cv.Substring(Math.Min(2, cv.Length)), out var ver) && (ver.Major < 1 || ver.Major >= 9))
            return ver.Major < 1 ? R("CLIENT_VERSION_ERROR") : new JObject { ["code"] = "MAINTENANCE", ["maintanenceRemainTime"] = "30" };
        State.Tokens.TryGetValue(token ?? "", out var byToken);
        User user;
        string code = "OK";
        bool isNew = false;
        if (platform == "SELRERIA")
        {
            string email = (S("email") ?? socialId)?.Trim().ToLowerInvariant(), pw = S("socialToken");
            var owner = State.Users.Values.FirstOrDefault(x => x.email == email);
            if (B("isLogin"))
            {
                if (owner == null || owner.password != pw) return R("LOGIN_FAILED");
                user = owner;
            }
            else
            {
                if (owner != null) return R("SOCIAL_ALREADY");
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(pw)) return R("SOCIAL_FAILED");
                // signing up from a social account attaches the e-mail to it; otherwise a new user
                if (!State.Users.TryGetValue(L("userId"), out user) || user.email != null || user.isBot) { user = State.NewUser(S("name") ?? email); isNew = true; }
                user.email = email; user.password = pw;
                if (!string.IsNullOrEmpty(S("name"))) user.nickName = S("name");
            }
        }
        else if (!string.IsNullOrEmpty(socialId) && platform != null)
        {
            string key = platform + ":" + socialId;
            user = State.Users.Values.FirstOrDefault(x => x.socialKey == key || (platform == "FACEBOOK" && x.facebookId == socialId));
            if (user == null)
            {
                user = State.NewUser(S("name") ?? (platform == "GUEST" ? "Guest" : "Player") + State.Rng.Next(1000, 10000));
                user.socialKey = key;
                if (platform == "FACEBOOK") user.facebookId = socialId;
                isNew = true;
            }
            if (byToken == user) code = "SIGNED";
        }
        else if (!string.IsNullOrEmpty(token))
        {
            if (byToken == null) return R("INVALID_TOKEN");
            if (byToken.accessToken != token) return new JObject { ["code"] = "EXPIRED_TOKEN", ["userId"] = byToken.userId, ["refreshToken"] = byToken.refreshToken };
            user = byToken;
            code = "SIGNED";
        }
        else return R("SOCIAL_FAILED");

        if (!string.IsNullOrEmpty(S("deviceId"))) user.deviceId = S("deviceId");
        user.lastAccess = State.Now;
        int grade = State.GradeIndex(user.vipPoint);
        bool loginVip = user.loginDay != State.Today;
        if (loginVip)
        {
            user.loginDay = State.Today;
            user.vipPoint += State.Grades[grade].loginVip;
            State.Add(user, "LOGIN", 1);
        }
        var res = new JObject
        {
            ["code"] = code, ["userId"] = user.userId, ["websocketUrl"] = State.ApiSocketUrl, ["httpUrl"] = $"http://{State.Host}{Prefix}",
            ["refreshToken"] = user.refreshToken, ["tableId"] = user.tableId, ["gameServerUrl"] = user.gameServerUrl,
            ["clientVersion"] = S("clientVersion"), ["maintanenceRemainTime"] = "0", ["locale"] = S("locale") ?? "en",
            ["isNewPlayer"] = isNew, ["isLoginVipPoint"] = loginVip, ["isUpdateUserGrade"] = State.GradeIndex(user.vipPoint) != grade, ["isInsider"] = false,
            ["isSound"] = true, ["isSoundEffect"] = true, ["isFriendNotification"] = true, ["isNotificationInGame"] = true, ["isSignUp"] = user.email != null,
            ["isFirstYear"] = false, ["isChristmas"] = false, ["isDecember"] = false, ["isNewYear"] = false, ["isAdmop"] = false,
        };
        if (code == "OK")
        {
            string secured = State.NewToken(), once = State.NewToken();
            State.Pending[secured] = (user.userId, once);
            res["securedUserId"] = secured;
            res["token"] = once;
        }
        return res;
    }

    // ---- shop ----

    static JObject ItemList(string flag)
    {
        var list = new JArray();
        switch (flag)
        {
            case "CHIP":
                foreach (var i in State.ChipItems)
                    list.Add(new JObject
                    {
                        ["itemCode"] = i.code, ["name"] = i.code == "ai_001" ? "Jackpot Ticket" : N(i.chip) + " Chips", ["itemFlag"] = flag, ["itemValue"] = i.chip.ToString(),
                        ["isInstant"] = i.code == "ac_007", ["isSoldOut"] = i.code == "ac_007" && u.done.Contains(i.code),
                        ["remainCount"] = State.LimitedLeft.GetValueOrDefault(i.code), ["remainDay"] = "",
                    });
                break;
            case "ETC":
                foreach (var i in State.EtcItems)
                    list.Add(new JObject { ["itemCode"] = i.code, ["name"] = "Package " + N(i.chip), ["itemFlag"] = flag, ["itemValue"] = i.chip.ToString(), ["isSoldOut"] = u.done.Contains(i.code), ["remainDay"] = "" });
                break;
            case "CARD":
                foreach (var (code, name) in State.CardBacks)
                    list.Add(new JObject
                    {
                        ["itemCode"] = code, ["name"] = name, ["itemFlag"] = flag,
                        ["remainDay"] = u.cards.TryGetValue(code, out var exp) && exp > State.Now ? State.Remain(exp) : "",
                        ["itemDetailList"] = new JArray(State.CardPrices.Select(p => new JObject { ["itemCode"] = $"{code}_{p.days}", ["chip"] = p.chip, ["useDayCount"] = p.days })),
                    });
                break;
            case "ITEM":
                foreach (var i in State.ShopItems)
                    list.Add(new JObject { ["itemCode"] = i.code, ["name"] = i.name, ["itemFlag"] = flag, ["itemValue"] = i.price.ToString(), ["remainDay"] = "" });
                break;
        }
        return new JObject { ["code"] = "OK", ["itemList"] = list, ["jackpotTicketCount"] = u.items.GetValueOrDefault("jackpot") };
    }

    /// <summary>item/buy: free chips (signed "userId,time"), cash purchases (a new orderId; billing itself is not checked) and chip purchases.</summary>
    static JObject ItemBuy()
    {
        string sent = S("itemCode") ?? "", code = Regex.Replace(sent, @"^[fi]([ci])_(\d\d)$", m => $"a{m.Groups[1]}_0{m.Groups[2]}");
        if (code == "ic_rbox" || code == "fc_rbox") code = "rbox";
        int grade = State.GradeIndex(u.vipPoint);
        long randomChip = 0;
        if (code == "unityad" || Enum("buyType", BuyNames) == "FREECHIP")
        {
            try { if (Crypto.Decrypt(S("signedData")).Split(',')[0] != u.userId.ToString()) return R("BILLING_ERROR"); }
            catch (Exception) { return R("BILLING_ERROR"); }
            u.chip += 1000L * (grade + 1);
        }
        else if (B("isCash"))
        {
            string order = S("orderId");
            if (string.IsNullOrEmpty(order)) return R("BILLING_ERROR");
            if (u.done.Contains("order:" + order)) return R("EXISTS_ITEM");
            var chipItem = State.ChipItems.FirstOrDefault(i => i.code == code);
            var etc = State.EtcItems.FirstOrDefault(i => i.code == code);
            if (code == "rbox") { randomChip = State.Rng.Next(1, 101) * 10000L; u.chip += randomChip; u.vipPoint += 50; }
            else if (code == "ai_001")
            {
                if (u.items.GetValueOrDefault("jackpot") > 0) return R("EXISTS_ITEM");
                u.items["jackpot"] = 1; u.vipPoint += chipItem.vip;
            }
            else if (chipItem.code != null)
            {
                if (chipItem.limit == 1 && !u.done.Add(code)) return R("EXISTS_ITEM");
                if (State.LimitedLeft.TryGetValue(code, out var left)) { if (left <= 0) return R("NOT_FOUND_ITEM"); State.LimitedLeft[code] = left - 1; }
                u.chip += chipItem.chip; u.vipPoint += chipItem.vip;
            }
            else if (etc.code != null)
            {
                if (!u.done.Add(code)) return R("EXISTS_ITEM");
                u.chip += etc.chip; u.vipPoint += etc.vip;
            }
            else return R("NOT_FOUND_ITEM");
            u.done.Add("order:" + order);
        }
        else
        {
            var card = Regex.Match(code, @"^(bcard_\d+)_(\d+)$");
            var shop = State.ShopItems.FirstOrDefault(i => i.code == code && i.price > 0);
            long price;
            if (card.Success && State.CardBacks.Any(c => c.code == card.Groups[1].Value) && State.CardPrices.Any(p => p.days.ToString() == card.Groups[2].Value))
                price = State.CardPrices.First(p => p.days.ToString() == card.Groups[2].Value).chip;
            else if (shop.code != null) price = shop.price;
            else if (code == "ai_001") price = 100000;
            else return R("NOT_FOUND_ITEM");
            if (code == "ai_001" && u.items.GetValueOrDefault("jackpot") > 0) return R("EXISTS_ITEM");
            if (u.chip < price) return R("NOT_ENOUGH_USERCHIP");
            u.chip -= price;
            if (card.Success)
            {
                string back = card.Groups[1].Value;
                u.cards[back] = Math.Max(State.Now, u.cards.GetValueOrDefault(back)) + int.Parse(card.Groups[2].Value) * Day;
            }
            else if (shop.code != null) u.items["mega"] = u.items.GetValueOrDefault("mega") + shop.mega;
            else u.items["jackpot"] = 1;
        }
        return new JObject
        {
            ["code"] = "OK", ["itemCode"] = sent, ["userChip"] = u.chip, ["userGrade"] = u.Grade, ["isUpdateUserGrade"] = State.GradeIndex(u.vipPoint) != grade,
            ["userVipPoint"] = u.vipPoint, ["randomChip"] = randomChip,
        };
    }

    // ---- leaderboard ----

    /// <summary>leaderboard: the board asked for (0 = the active one) with its top players, and the caller's own rank and value.
    /// Players are the users who are not the Room's bots; ties share a rank (1 + those with more).</summary>
    static JObject LeaderBoard()
    {
        long id = L("leaderboardId");
        var board = id == 0 ? State.LeaderBoards[0] : State.LeaderBoards.FirstOrDefault(b => b.id == id);
        if (board.id == 0) return R("NOT_FOUND_LEADERBOARD");
        Func<User, long> value = board.type == "TONGITS" ? x => x.roomWinCount : x => x.chip;
        var players = State.Users.Values.Where(x => !x.isBot).OrderByDescending(value).ThenBy(x => x.userId).ToList();
        int Rank(User x) => players.Count(p => value(p) > value(x)) + 1;
        return new JObject
        {
            ["code"] = "OK", ["activeLeaderBoardId"] = State.LeaderBoards[0].id, ["name"] = u.nickName, ["imageUrl"] = u.imageUrl,
            ["rank"] = u.isBot ? 0 : Rank(u), ["rankValue"] = value(u),
            ["tabList"] = new JArray(State.LeaderBoards.Select((b, i) => new JObject
            {
                ["leaderboardId"] = b.id, ["tabOrder"] = i + 1, ["title"] = b.title, ["imageUrl"] = "", ["startDate"] = State.Now - 7 * Day, ["endDate"] = State.Now + 7 * Day,
                ["isOpen"] = true, ["rankingConditionType"] = b.type,
            })),
            ["rankList"] = new JArray(players.Take(State.LeaderBoardRows).Select(x => new JObject
            {
                ["userId"] = x.userId, ["imageUrl"] = x.imageUrl, ["name"] = x.nickName, ["rank"] = Rank(x), ["rankValue"] = value(x),
            })),
        };
    }

    // ---- inbox ----

    /// <summary>message/accept: opens a lucky box, redeems a coupon row, or takes a notice's gift and removes the row (a delete sends the same request).</summary>
    static JObject NoticeAccept()
    {
        var m = u.inbox.FirstOrDefault(x => x.id == L("id") && x.type == "NOTICE");
        if (m == null) return new JObject { ["code"] = "ALREADY_ACCEPTED_NOTICE", ["noticeCount"] = NoticeCount() };
        if (m.giftType == "LUCKYBOX")
        {
            long v = State.Rng.Next(1, 11) * 1000L;
            m.noticeFlag = "NOTICE"; m.giftType = "CHIP"; m.giftValue = v.ToString(); m.title = "Lucky Box"; m.content = $"You found {N(v)} chips in the lucky box!";
            return Row(m, "0");
        }
        string given = "0";
        if (m.noticeFlag == "COUPON" && !string.IsNullOrEmpty(S("couponNo")))
        {
            long gift = Coupon(S("couponNo"));
            if (gift < 0) return new JObject { ["code"] = "INVALID_COUPON", ["noticeCount"] = NoticeCount() };
            given = gift.ToString();
        }
        else if (m.noticeFlag != "COUPON")
        {
            long v = long.TryParse(m.giftValue, out var n) ? n : 0;
            if (m.giftType == "CHIP") u.chip += v;
            else if (m.giftType == "VIP") u.vipPoint += v;
            given = m.giftValue;
        }
        m.isAccepted = true;
        u.inbox.Remove(m);
        return Row(m, given);
    }

    static JObject Row(Message m, string giftValue) => new()
    {
        ["code"] = "OK", ["id"] = m.id, ["title"] = m.title, ["content"] = m.content, ["noticeFlag"] = m.noticeFlag, ["giftType"] = m.giftType,
        ["giftValue"] = giftValue, ["userChip"] = u.chip, ["noticeCount"] = NoticeCount(), ["isAccepted"] = m.isAccepted,
    };

    static int NoticeCount() => u.inbox.Count(x => x.type == "NOTICE");

    /// <summary>Chips of a coupon the user has not used yet (paid at once), or -1.</summary>
    static long Coupon(string no)
    {
        no = no?.Trim().ToUpperInvariant() ?? "";
        if (!State.Coupons.TryGetValue(no, out var chip) || !u.done.Add("coupon:" + no)) return -1;
        u.chip += chip;
        return chip;
    }

    // ---- helpers ----

    static JObject R(string code = "OK") => new() { ["code"] = code };
    static string S(string k) { var t = req[k]; return t == null || t.Type == JTokenType.Null ? null : (string)t; }
    static long L(string k) => long.TryParse(S(k), out var v) ? v : 0;
    static bool B(string k) => string.Equals(S(k), "true", StringComparison.OrdinalIgnoreCase);
    static string Enum(string k, string[] names) => req[k]?.Type == JTokenType.Integer ? names.ElementAtOrDefault((int)req[k]) : S(k)?.ToUpperInvariant();
    static string N(long v) => v.ToString("N0", CultureInfo.InvariantCulture);

    /// <summary>The request's targetUserId (0 or absent = the user himself, unless a target is required).</summary>
    static User Target(bool required = false)
    {
        long id = L("targetUserId");
        if (id == 0 && !required) return u;
        return State.Users.TryGetValue(id, out var t) ? t : null;
    }

    static JObject FriendPage(HashSet<long> ids)
    {
        var all = ids.Select(State.Find).Where(x => x != null).ToList();
        var page = Page(all, out int pages);
        return new JObject
        {
            ["code"] = "OK", ["pageNumber"] = L("pageNumber"), ["totalPageCount"] = pages, ["totalFriendCount"] = all.Count, ["onlineFriendCount"] = all.Count(Online),
            ["friends"] = new JArray(page.Select(f => new JObject
            {
                ["name"] = f.nickName, ["userId"] = f.userId, ["uniqueId"] = f.uniqueId, ["imageUrl"] = f.imageUrl, ["grade"] = f.Grade, ["userChip"] = f.chip,
                ["lastAccessDate"] = f.lastAccess, ["isOnline"] = Online(f) ? "On" : "Off", ["favorite"] = u.favorites.Contains(f.userId) ? "true" : "false",
                ["remainLuckyBoxSeconds"] = LuckyLeft(f.userId),
            })),
        };
    }

    static bool Online(User f) => f.isBot || State.ApiSockets.ContainsKey(f.userId);

    static List<User> Page(List<User> all, out int pages)
    {
        int rows = (int)Math.Max(1, L("rowCount")), page = (int)Math.Max(1, L("pageNumber"));
        pages = (all.Count + rows - 1) / rows;
        return all.Skip((page - 1) * rows).Take(rows).ToList();
    }

    static long LuckyLeft(long target) => u.luckyBoxSent.TryGetValue(target, out var at) ? Math.Max(0, (at + Day - State.Now) / 1000) : 0;

    static int BonusLeft()
    {
        if (u.bonusDay != State.Today) { u.bonusDay = State.Today; u.bonusLeft = State.Grades[State.GradeIndex(u.vipPoint)].limit; }
        return u.bonusLeft;
    }

    static long BonusRemain() => Math.Max(0, State.Grades[State.GradeIndex(u.vipPoint)].minutes * 60 - (State.Now - u.lastBonus) / 1000);

    static int MissionStatus((string type, string title, long total, string giftType, long value) m) =>
        u.done.Contains("mission:" + m.type) ? 2 : u.Count(m.type) >= m.total ? 1 : 0;

    static long EventCount(string t) => t.StartsWith("CASHBACK") ? u.lostSumChip : u.Count(t);

    static string CardBack(User t)
    {
        if (t.cardBack != "PLAIN" && !(t.cards.TryGetValue(t.cardBack, out var exp) && exp > State.Now)) t.cardBack = "PLAIN";
        return t.cardBack;
    }

    static IEnumerable<string> Tabs(bool pontoon) => State.Tables.Values.Where(t => t.pontoon == pontoon).Select(t => t.tabId).Distinct();
    static IEnumerable<Table> TablesOf(string tab) => State.Tables.Values.Where(t => t.tabId == tab);
    static Table TabTable(string tab) => TablesOf(tab).First();

    /// <summary>0: not enough chips, 1: too many chips, 2: may enter.</summary>
    static int TabStatus(string tab) { var t = TabTable(tab); return u.chip < t.minUserChip ? 0 : u.chip > t.maxUserChip ? 1 : 2; }
    static string BestTab(bool pontoon) => Tabs(pontoon).LastOrDefault(t => TabStatus(t) == 2);
    static Table FreeTable(string tab) => TablesOf(tab).FirstOrDefault(t => t.seats.Count < (t.pontoon ? 5 : 3)) ?? TabTable(tab);
    static JObject Join(Table t) => new() { ["code"] = "OK", ["tableId"] = t.tableId, ["gameServerUrl"] = t.pontoon ? State.PontoonUrl : State.TongitsUrl };
}
