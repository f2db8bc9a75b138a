// Scene "Room" (the three-seat rummy game): its jobs run as the Player joins them (commands typed into Program.Run,
// the server stand-in on loopback), then the client rules they rest on (meld, lay-off, discard, points, sorting, hand-over).
using System;
using System.Linq;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test signs in a fresh guest and drives the table through Program.Run commands and
/// RoomManager calls, or feeds GameAgent directly in the rule tests. xUnit calls Dispose after
/// every test.
/// </summary>
public class RoomTests : IDisposable
{
	/// <summary>The player leaves the table with the test (as the leave button does) and the connection closes: no round
	/// plays on for him, holding its bots (which then sit at two tables, sharing their chips).</summary>
	public void Dispose()
	{
		// Nothing to close when no MasterAgent exists.
		if (MasterAgent.Instance == null) return;
		// The leave request is sent only while still in Room. The socket is closed in either case.
		if (Harness.Scene == "Room") MasterAgent.Instance.GameSocketSend(new REQ_Out(GameInfo.tableId, 0), null);
		MasterAgent.Instance.GameSocketClose();
	}

	// ---- the person at the Player ----

	static string Run(string command)
	{
		var r = Program.Run(command);
		// Any Program.Run answer starting with "error" fails the test, with the command and its
		// answer in the message.
		Assert.False(r.StartsWith("error"), command + ": " + r);
		return r;
	}

	/// <summary>Frames while real time passes (for the server's replies and pushes).</summary>
	static void Pause(double seconds = 0.3) { var end = DateTime.Now.AddSeconds(seconds); Harness.Until(() => DateTime.Now > end); }

	/// <summary>A new guest in the lobby enters a table of the tab as the lobby row does (room/table/list, then JoinGameRoom).</summary>
	static string Enter(string tab, Func<RoomList, bool> row = null)
	{
		Harness.Start("Login");
		Object.FindObjectOfType<NewLoginManager>().GuestLoginButton();
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the lobby");
		RoomList table = null;
		// If the asked tab also appears in the list after it, it is queried twice. A later tab is
		// tried only when no row of the earlier one matches.
		foreach (var t in new[] { tab, "t1", "t2", "t3", "t4", "t5" })     // the tab asked for, else another (tables still in play are busy)
		{
			RES_RoomList list = null;
			MasterAgent.Instance.HttpSend<RES_RoomList>("room/table/list", false, new REQ_RoomList { tabId = t }, r => list = r);
			Harness.Until(() => list != null, 10, "the table list");
			// The default row picks an empty table. A caller's row, such as a known table id, is
			// tested in every tab tried.
			if ((table = list.tableList.FirstOrDefault(row ?? (x => x.playerCount == 0))) != null) break;
		}
		MasterAgent.Instance.JoinGameRoom(table.gameServerUrl, table.tableId, GAME_TYPE.TONGITS);
		Harness.Until(() => Harness.Scene == "Room", 20, "the room");
		return table.tableId;
	}

	static string Join(string tab, Func<RoomList, bool> row = null)
	{
		var id = Enter(tab, row);
		// Enter waits only for the scene, so Join also waits until the client has joined and its
		// own Player exists.
		Harness.Until(() => GameInfo.isJoin && Me != null, 20, "the join");
		return id;
	}

	static void Sit(int chair)
	{
		Run("call RoomManager SitButtonClick " + chair);
		Harness.Until(() => Me.IS_Sit && !GameInfo.isSit, 20, "the seat");
	}

	/// <summary>Bets when betting opens, picks a dealer card, and waits for the deal.</summary>
	static void Deal()
	{
		Harness.Until(() => Agent.BetButton.gameObject.activeSelf, 20, "the bet button");
		Run("call RoomManager BetButtonClick");
		Harness.Until(() => Agent.DealerPanel.activeSelf, 20, "the dealer cards");
		Run("call RoomManager DealerCardClick CENTER");
		// Twelve is the lowest hand after the deal; the hitter holds 13. isShuffle must also have
		// cleared, so the hand is settled before any move.
		Harness.Until(() => Me.handCards.cards.Count >= 12 && !GameInfo.isShuffle, 30, "the deal");
	}

	/// <summary>The server stacks this table's next deal (the stand-in's test message TRIG): I get a four of a kind and two
	/// cards of a run whose third card the bot before me holds and discards to me; on a mission table, three of the four.</summary>
	static void Rig() => MasterAgent.Instance.GameSocketSend(new RigDeal(), null);

	/// <summary>
	/// The constructor sets clientStatus, so sending a new instance is the whole request.
	/// </summary>
	class RigDeal : BaseMessage { public RigDeal() { clientStatus = "TRIG"; } }

	/// <summary>
	/// Waits out the shuffle too, the same guard Deal uses, so a turn is not played while cards
	/// still move.
	/// </summary>
	static void MyTurn() => Harness.Until(() => Me.IS_Turn && !GameInfo.isShuffle, 40, "my turn");

	static void Click(params string[] cards)
	{
		foreach (var c in cards) Run("click RoomManager/HandCardPanel/" + c);
		// One pause after all the taps lets the raised positions and choice list settle.
		Harness.Wait(0.4f);
	}

	/// <summary>Lowers the raised cards (the client raises the ones that meld with a discard it offers).</summary>
	static void Lower() => Click(Me.handCards.GetChoiceCards.Keys.ToArray());

	static void Drag(string card, string onto) { Run("drag RoomManager/HandCardPanel/" + card + " RoomManager/" + onto); Pause(); }

	static void DrawFromDeck()
	{
		int n = Me.handCards.cards.Count;
		Run("drag RoomManager/DeckPanel/DeckCard_Panel(Clone)#-1/DeckCard(Clone) RoomManager/HandCardPanel");
		// Waits for exactly one more card, so the new card is in the hand when later code compares
		// hands.
		Harness.Until(() => Me.handCards.cards.Count == n + 1, 10, "the drawn card");
	}

	/// <summary>Plays a turn that only draws and discards (a hitter's first turn only discards).</summary>
	static void DrawAndDiscard()
	{
		MyTurn();
		// A hitter's first turn already counts as drawn. Everyone else lowers any cards raised for
		// an offered discard, then draws from the deck.
		if (!Me.IS_Pick) { Lower(); DrawFromDeck(); }
		// Lowering again leaves only the tapped card raised, since a discard must be exactly one
		// card.
		Lower();
		var card = Loose.First();
		Click(card);
		Drag(card, "DumpPanel");
		Harness.Until(() => !Me.IS_Turn, 10, "the hand-over");
	}

	static GameAgent Agent => GameAgent.Instance;
	static Player Me => Agent.GetPlayer();
	/// <summary>
	/// Groups cards by their first character, the rank, and takes the first rank held four times.
	/// It throws when none is held, which is why the meld tests rig the deal first.
	/// </summary>
	static string[] Four => Me.handCards.cards.Keys.GroupBy(c => c[0]).First(g => g.Count() == 4).ToArray();
	/// <summary>My cards of a rank I hold fewer than three of, high ones first.</summary>
	static string[] Loose => Me.handCards.cards.Keys.Where(c => Me.handCards.cards.Keys.Count(x => x[0] == c[0]) < 3).Reverse().ToArray();
	static GameObject Seat(Player p) => p.UserProfilePanel;
	static string Text(GameObject g, string path) => g.transform.Find(path).GetComponent<Text>().text;
	/// <summary>A child by name, or null (Find would make a missing one under a placeholder, as the scene would have held it).</summary>
	static GameObject Child(GameObject g, string name) => g.transform.Cast<Transform>().FirstOrDefault(c => c.name == name)?.gameObject;

	// ---- 1. join ----

	[Fact]
	public void SpectatorSeesTheRunningTable()
	{
		var id = Join("t2");
		Sit(3);
		Deal();
		DrawAndDiscard();
		// a second guest joins the same table and only watches
		Join("t2", t => t.tableId == id);
		Assert.Equal(3, Agent.GetPlayers.Values.Count(p => p.IS_Sit));
		foreach (var panel in new[] { Agent.LeftUserPanel, Agent.RightUserPanel, Agent.CenterUserPanel })
		{
			Assert.NotEqual("", Text(panel, "UserProfile_Panel/PlayerBox_Panel/UserName_Text"));
			Assert.NotEqual("", Text(panel, "UserProfile_Panel/PlayerBox_Panel/UserChip_Text"));
			Assert.True(panel.transform.Find("HandCard_Panel").childCount > 0);
		}
		// A running table shows from 1 to 14 cards left in the deck.
		Assert.InRange(Agent.DeckPanel.transform.childCount, 1, 14);
		Assert.True(Agent.DumpPanel.transform.childCount >= 1);
		// For example, a pot of 300 with a bet of 100 expects 2 chip objects.
		Assert.Equal(GameInfo.potList[0].chip / GameInfo.betChip - 1, Agent.PotPanel.transform.childCount);   // a chip less than the bets in the pot
		Assert.False(Agent.CenterUserSitButton.gameObject.activeInHierarchy);
	}

	[Fact]
	public void JoinWithoutEnoughChipsIsRefused()
	{
		// Tab t7's tables ask for more chips than a new guest holds, so the join is refused.
		Enter("t7");
		Harness.Until(() => Object.FindObjectOfType<ModalPopup>() != null, 20, "the refusal");
		Assert.Equal("game.joinMinChip", Object.FindObjectOfType<ModalPopup>().Messagetext.text);
		Assert.False(GameInfo.isJoin);
		Run("call ModalPopup OKButtonAct");
		Harness.Until(() => Harness.Scene == "NewLobby", 20, "the lobby");
	}

	[Fact]
	public void ReconnectRebuildsTheRunningTable()
	{
		var id = Join("t3");
		Sit(3);
		Deal();
		// Sorted, so the comparison after the rejoin ignores the order the cards are shown in.
		var hand = Me.handCards.cards.Keys.OrderBy(c => c).ToArray();
		MasterAgent.Instance.GameSocketClose();    // the connection drops
		Harness.Until(() => Harness.Scene == "NewLobby", 20, "the lobby");
		MasterAgent.Instance.JoinGameRoom(UserInfo.gameServerUrl, id, GAME_TYPE.TONGITS);
		Harness.Until(() => Harness.Scene == "Room" && GameInfo.isJoin && Me != null && Me.IS_Sit, 20, "the rejoin");
		Assert.True(Me.IS_Sit);
		Assert.Equal(3, Me.chairNumber);
		Assert.Equal(hand, Me.handCards.cards.Keys.OrderBy(c => c).ToArray());
		Assert.Equal(hand.Length, Agent.HandCardPanel.transform.childCount);
		// Both other seats are rebuilt with at least 12 card backs each.
		Assert.Equal(2, Agent.GetPlayers.Values.Count(p => p.userId != UserInfo.userId && p.HandCardPanel.transform.childCount >= 12));
		Assert.True(Agent.DeckPanel.transform.childCount > 0);
	}

	// ---- 2. sit, stand, leave ----

	[Fact]
	public void SittingTurnsTheSeatsAndStandingUpAsksFirst()
	{
		Join("t1");
		Sit(1);
		// chair 1 was on the left: the seats turn until it is in the middle
		Assert.Equal(UserInfo.userId.ToString(), Text(Agent.CenterUserPanel, "UserProfile_Panel/Picture_Panel/Picture_Image/UserId_Text"));
		Assert.Equal("SIT_1", Agent.CenterUserPanel.transform.Find("UserProfile_Panel/Sit_Button").tag);
		Assert.False(Agent.LeftUserSitButton.gameObject.activeSelf || Agent.RightUserSitButton.gameObject.activeSelf || Agent.CenterUserSitButton.gameObject.activeSelf);
		Harness.Until(() => Agent.GetPlayers.Count == 3, 20, "the other seats");
		Assert.Equal(PLAYER_POSITION.LEFT, Agent.GetPlayers.Values.First(p => p.chairNumber == 2).position);
		Run("call RoomManager StandButtonClick");
		Assert.Equal("game.stand", Object.FindObjectOfType<ModalPopup>().Messagetext.text);
		Run("call ModalPopup OKButtonAct");
		Harness.Until(() => !Me.IS_Sit, 10, "the stand");
		// int.MinValue marks a player with no chair.
		Assert.Equal(int.MinValue, Me.chairNumber);
		Assert.True(Agent.LeftUserPanel.transform.Find("UserProfile_Panel/Sit_Button").CompareTag("SIT_1"));   // seats turned back
		Harness.Until(() => Agent.LeftUserSitButton.gameObject.activeInHierarchy, 10, "the free seats");
	}

	[Fact]
	public void LeavingGoesBackToTheLobby()
	{
		var id = Join("t1");
		var url = UserInfo.gameServerUrl;
		Run("call RoomManager LeaveButtonClick");      // a spectator leaves at once
		Harness.Until(() => Harness.Scene == "NewLobby", 20, "the lobby");
		MasterAgent.Instance.JoinGameRoom(url, id, GAME_TYPE.TONGITS);
		Harness.Until(() => Harness.Scene == "Room" && GameInfo.isJoin, 20, "the join");
		Sit(3);
		Run("call RoomManager LeaveButtonClick");      // from a seat, after a confirmation
		Assert.Equal("game.leave", Object.FindObjectOfType<ModalPopup>().Messagetext.text);
		Run("call ModalPopup OKButtonAct");
		Harness.Until(() => Harness.Scene == "NewLobby", 20, "the lobby");
		Assert.Equal("", UserInfo.tableId);
	}

	// ---- 3. ante and dealer card ----

	[Fact]
	public void BetTheAnteAndPickADealerCard()
	{
		Join("t4");
		Sit(3);
		Harness.Until(() => Agent.BetButton.gameObject.activeSelf, 20, "the bet button");
		long chips = Me.userChip, pot = Helper.ToNumber<long>(Agent.PotChipText.text);
		Run("call RoomManager BetButtonClick");
		Assert.False(Agent.BetButton.gameObject.activeSelf);
		Harness.Until(() => Me.IS_Bet, 10, "the bet");
		Assert.Equal(Helper.FormatComma(chips - GameInfo.betChip), Text(Seat(Me), "PlayerBox_Panel/UserChip_Text"));
		Harness.Until(() => Agent.DealerPanel.activeSelf, 20, "the dealer cards");
		// The pot grows by three antes, one per seat, by the time the dealer cards appear.
		Assert.Equal(Helper.FormatComma(pot + 3 * GameInfo.betChip), Agent.PotChipText.text);
		Run("call RoomManager DealerCardClick LEFT");
		Harness.Until(() => Agent.DealerPanel.transform.Find("LeftCard_Button").GetComponent<Image>().sprite != null, 10, "my dealer card");
		Harness.Until(() => Agent.DealerPanel.GetComponentsInChildren<Button>().All(b => b.GetComponent<Image>().sprite != null), 20, "the other dealer cards");
	}

	// ---- 4. the deal ----

	[Fact]
	public void TheDealShowsMyCardsAndTheHandSortsAndSelects()
	{
		Join("t1");
		Sit(3);
		Deal();
		Assert.All(Me.handCards.cardsGameObject, c => Assert.Equal(c.Key, c.Value.GetComponent<Image>().sprite.name));
		Assert.All(Agent.GetPlayers.Values.Where(p => p != Me), p => Assert.Equal("PLAIN", p.HandCardPanel.GetComponentsInChildren<Button>()[0].GetComponent<Image>().sprite.name));
		var hitter = Agent.GetPlayers.Values.Single(p => p.HitterImage.sprite.name == "player_hitter_on");
		Assert.True(hitter.IS_Turn && hitter.IS_Pick);
		Assert.Equal(13, hitter.CardCount);
		Run("call RoomManager SortButtonClick");      // by suit
		Harness.Until(() => Agent.SortPanel.activeSelf, 10, "the sort by suit");      // the cards have moved and take taps again
		var bySuit = Me.handCards.cards.Values.ToList();
		// By suit means suit first, then rank within it. The by-number sort below reverses the two
		// keys.
		Assert.Equal(bySuit.OrderBy(c => c.suit).ThenBy(c => c.rank).Select(c => c.name), bySuit.Select(c => c.name));
		Assert.True(Agent.NumberSortButton.gameObject.activeSelf);
		Run("call RoomManager SortButtonClick");      // by number
		Harness.Until(() => Agent.SortPanel.activeSelf, 10, "the sort by number");
		var byNumber = Me.handCards.cards.Values.ToList();
		Assert.Equal(byNumber.OrderBy(c => c.rank).ThenBy(c => c.suit).Select(c => c.name), byNumber.Select(c => c.name));
		// The hand's key order and the panel's child order must match, since taps and drags find
		// cards by name under the panel.
		Assert.Equal(Me.handCards.cards.Keys, Enumerable.Range(0, Agent.HandCardPanel.transform.childCount).Select(i => Agent.HandCardPanel.transform.GetChild(i).name));
		var card = Loose[0];
		Click(card);
		// A raised card sits at y 75 and a lowered one at -10. A raised card carries exactly one
		// DragObject.
		Assert.Equal(75f, Me.handCards.cardsGameObject[card].GetComponent<RectTransform>().anchoredPosition.y);
		Assert.Single(Me.handCards.cardsGameObject[card].GetComponents<DragObject>());
		Click(card);
		Assert.Equal(-10f, Me.handCards.cardsGameObject[card].GetComponent<RectTransform>().anchoredPosition.y);
		Assert.Empty(Me.handCards.GetChoiceCards);
	}

	// ---- 5. draw from the deck, take the discard ----

	static void FirstDrawingTurn()
	{
		MyTurn();
		// The hitter first plays a discard-only turn, then waits for its next turn, which begins
		// with a draw.
		if (Me.IS_Pick) { DrawAndDiscard(); MyTurn(); }    // the hitter begins with 13 cards and draws nothing
	}

	[Fact]
	public void DrawFromTheDeck()
	{
		Join("t5");
		Sit(3);
		Deal();
		FirstDrawingTurn();
		Lower();
		int deck = Agent.DeckPanel.transform.childCount;
		var before = Me.handCards.cards.Keys.ToList();
		DrawFromDeck();
		var card = Me.handCards.cards.Keys.Except(before).Single();
		Assert.Equal(card, Agent.HandCardPanel.transform.Find(card).GetComponent<Image>().sprite.name);
		// Drawing removes one card object from the deck panel.
		Assert.Equal(deck - 1, Agent.DeckPanel.transform.childCount);
		Assert.True(Me.IS_Pick);
		Assert.False(Agent.DrawButton.gameObject.activeSelf);
	}

	[Fact]
	public void TakeTheDiscardWhichMustThenBeMelded()
	{
		Join("t5");
		Sit(3);
		Rig();
		Deal();
		FirstDrawingTurn();
		Assert.True(Me.IS_PickDumpCardEnabled);             // the bot before me discards a card I can meld
		// Rig gives me two cards of a run whose third card the previous bot discards, so the
		// client raises exactly those two.
		var raised = Me.handCards.GetChoiceCards.Keys.ToArray();
		Assert.Equal(2, raised.Length);                     // and the client raises the two it melds with
		var pile = Agent.DumpPanel.transform;
		// Waits until the top discard carries a DumpDrag, meaning it can be dragged.
		Harness.Until(() => pile.GetChild(pile.childCount - 1).GetComponentsInChildren<DumpDrag>().Length == 1, 10, "the discard offered");
		var top = pile.GetChild(pile.childCount - 1).GetComponentsInChildren<DumpDrag>()[0].name;
		Run($"drag RoomManager/DumpPanel/DumpCard_Panel(Clone)#-1/{top} RoomManager/HandCardPanel");
		Pause(0.5);
		Assert.True(Me.IS_PickDump && Me.handCards.cards.ContainsKey(top));
		Assert.DoesNotContain(top, pile.GetComponentsInChildren<Button>().Select(b => b.name));
		var other = Loose.First(c => c != top && !raised.Contains(c));
		Lower();
		Click(other);
		Drag(other, "DumpPanel");                           // refused: the taken card must be melded first
		Assert.True(Me.IS_Turn && Me.handCards.cards.ContainsKey(other));
		Click(raised.Append(top).ToArray());
		// Dragging the taken card together with the two raised ones makes my first meld.
		Drag(top, "PlayerMeldPanel");
		Assert.Equal(raised.Append(top).OrderBy(c => c), MeldCards(1).OrderBy(c => c));
		Assert.False(Me.IS_PickDump);
	}

	/// <summary>
	/// Melds are named Meld_{chair}_{index}, and index 1 is the player's first meld.
	/// </summary>
	static string[] MeldCards(int index) => Child(Agent.PlayerMeldPanel, $"Meld_{Me.chairNumber}_{index}").GetComponentsInChildren<Button>().Select(b => b.name).ToArray();

	// ---- 6, 7. meld and lay off ----

	static void ReadyToMeld()
	{
		MyTurn();
		if (!Me.IS_Pick) { Lower(); DrawFromDeck(); }
		// Lowers any cards raised for an offered discard, so only the cards a test taps are
		// selected.
		Lower();
	}

	[Fact]
	public void MeldASetAndTheClientRefusesCardsThatFormNone()
	{
		Join("t4");
		Sit(3);
		Rig();
		Deal();
		ReadyToMeld();
		var four = Four;
		Click(four[0], four[1]);
		// Two cards never form a meld.
		Drag(four[0], "PlayerMeldPanel");                   // two cards: refused
		Click(four[0], four[1], Loose[0]);
		Drag(four[0], "PlayerMeldPanel");                   // three that are neither a set nor a run: refused
		Assert.Equal(0, Agent.PlayerMeldPanel.transform.childCount);
		// After both refusals the meld panel is empty and every selected card is lowered again.
		Assert.Empty(Me.handCards.GetChoiceCards);
		Click(four.Take(3).ToArray());
		Drag(four[0], "PlayerMeldPanel");
		Assert.Equal(four.Take(3).OrderBy(c => c), MeldCards(1).OrderBy(c => c));
		Assert.DoesNotContain(four[0], Me.handCards.cards.Keys);
		Assert.Equal("player_meld_on", Me.MeldImage.sprite.name);
		var score = Agent.ScoreText.text;
		// The score text changing or the turn still being mine ends the wait. The assertion then
		// requires the turn to still be mine.
		Harness.Until(() => Agent.ScoreText.text != score || Me.IS_Turn, 10, "the meld's score");
		Assert.True(Me.IS_Turn);                            // the server took the meld: no restore, still my turn
	}

	[Fact]
	public void LayOffOntoAMeldAndTheClientRefusesACardThatDoesNotFit()
	{
		Join("t4");
		Sit(3);
		Rig();
		Deal();
		ReadyToMeld();
		var four = Four;
		Click(four.Take(3).ToArray());
		Drag(four[0], "PlayerMeldPanel");
		var meld = "PlayerMeldPanel/Meld_" + Me.chairNumber + "_1";
		// A card more than one rank away from the set's rank fits no way onto it. For a set of 7s,
		// that means a 5 or lower, or a 9 or higher.
		var misfit = Loose.First(c => Math.Abs(new Card(c).rank - new Card(four[0]).rank) > 1);
		Click(misfit);
		Drag(misfit, meld);
		Assert.Equal(3, MeldCards(1).Length);
		Assert.Contains(misfit, Me.handCards.cards.Keys);
		Lower();
		Click(four[3]);
		Drag(four[3], meld);
		Assert.Equal(four.OrderBy(c => c), MeldCards(1).OrderBy(c => c));
		Assert.DoesNotContain(four[3], Me.handCards.cards.Keys);
		// The server answers the lay-off by lighting my block image.
		Harness.Until(() => Me.BlockImage.sprite.name == "player_block_on", 10, "the lay-off's answer");
	}

	// ---- 8. discard and the turn hand-over ----

	[Fact]
	public void DiscardHandsTheTurnToTheNextPlayerAndTheBotsPlayByPushes()
	{
		Join("t3");
		Sit(3);
		Deal();
		ReadyToMeld();
		int deck = Agent.DeckPanel.transform.childCount, pile = Agent.DumpPanel.transform.childCount;
		var card = Loose[0];
		Click(card);
		Drag(card, "DumpPanel");
		// The discard ends my turn and takes the card from my hand.
		Assert.False(Me.IS_Turn || Me.handCards.cards.ContainsKey(card));
		Assert.Equal(card, Agent.DumpPanel.transform.GetChild(Agent.DumpPanel.transform.childCount - 1).GetChild(0).name);
		Harness.Until(() => Agent.GetPlayers.Values.Any(p => p.chairNumber == 1 && p.IS_Turn), 10, "the next turn");
		MyTurn();                                            // both bots drew and discarded
		// Each of the two bots drew one deck card, so the deck is down by two. The pile is up by
		// three: my discard and one from each bot.
		Assert.Equal(deck - 2, Agent.DeckPanel.transform.childCount);
		Assert.Equal(pile + 3, Agent.DumpPanel.transform.childCount);
		Assert.All(Agent.GetPlayers.Values.Where(p => p != Me), p => Assert.False(p.IS_Turn));
	}

	// ---- 9. Draw, Fight or Fold, the result and the pot ----

	[Fact]
	public void CallingDrawEndsTheRoundWithItsResultAndThePotPayout()
	{
		Join("t2");
		Sit(3);
		Deal();
		FirstDrawingTurn();
		Assert.True(Agent.DrawButton.gameObject.activeSelf);
		var chips = Agent.GetPlayers.Values.ToDictionary(p => p.userId, p => Helper.ToNumber<long>(p.UserChipText.text));
		// The sum covers every pot entry, including chips carried over from earlier rounds.
		long pot = GameInfo.potList.Sum(p => p.chip);    // this round's antes and what earlier rounds left in it
		Run("call RoomManager DrawButtonClick");
		Harness.Until(() => Agent.WinPanel.activeSelf || Agent.LosePanel.activeSelf, 20, "the result");
		var winner = Agent.GetPlayers.Values.Single(p => p.WinnerImage.activeSelf);
		// Card images are picked out by their two-character names, such as "KH".
		var shown = winner.ResultPanel.GetComponentsInChildren<Image>().Select(i => i.name).Where(n => n.Length == 2).OrderBy(c => c);
		if (winner == Me) Assert.Equal(Me.handCards.cards.Keys.OrderBy(c => c), shown); else Assert.NotEmpty(shown);
		long bet = GameInfo.betChip;
		foreach (var p in Agent.GetPlayers.Values.Where(p => p != winner))
			Harness.Until(() => Helper.ToNumber<long>(p.UserChipText.text) == chips[p.userId] - bet, 10, "a loser's chips");
		// The winner gains each loser's bet and the whole pot. With a bet of 100 and a pot of 300,
		// that is 500 more, while each loser loses 100.
		Harness.Until(() => Helper.ToNumber<long>(winner.UserChipText.text) == chips[winner.userId] + 2 * bet + pot, 20, "the winner's chips with the pot");
		Assert.Empty(GameInfo.potList);
	}

	[Fact]
	public void AnswerABotsDrawWithFight()
	{
		Join("t2");
		Sit(3);
		Deal();
		// Keeps playing draw-and-discard turns until a bot calls Draw, which opens the answer
		// panel.
		while (!Agent.DrawActionPanel.activeSelf)
		{
			Harness.Until(() => Agent.DrawActionPanel.activeSelf || Me.IS_Turn && !GameInfo.isShuffle, 40, "a turn or a Draw");
			if (!Agent.DrawActionPanel.activeSelf) DrawAndDiscard();
		}
		Assert.True(GameInfo.isDraw);
		Run("call RoomManager FighButtonClick");
		Harness.Until(() => !Agent.DrawActionPanel.activeSelf, 10, "the answer");
		Assert.Equal("txt_fight", Me.DrawTextImage.sprite.name);
		Harness.Until(() => Me.ResultPanel.activeSelf, 20, "the result");
		// My result shows at least as many cards as my hand holds.
		Assert.True(Me.ResultPanel.GetComponentsInChildren<Image>().Count(i => i.name.Length == 2) >= Me.handCards.cards.Count);
	}

	// ---- 10. emoticons, chat, table items, pick-ups, room info, pots, card mission ----

	static void SitWithBots()
	{
		Join("t1");
		Sit(3);
		Harness.Until(() => Agent.GetPlayers.Values.Count(p => p.IS_Sit) == 3, 20, "the bots");
	}

	[Fact]
	public void EmoticonsChatRoomInfoAndPotList()
	{
		SitWithBots();
		// The table reset at betting clears emoticons, so sending them earlier would have them
		// wiped.
		Harness.Until(() => Agent.BetButton.gameObject.activeSelf, 20, "the betting");   // its table reset clears emoticons
		Run("call RoomManager EmoticonButtonClick false");
		var bot = Agent.GetPlayers.Values.First(p => p.chairNumber == 1);   // on the left
		Run("drag RoomManager/Emoticons3 RoomManager/LeftUserPanel");
		Harness.Until(() => Child(bot.UserPanel, "emoji_n3") != null, 10, "the emoticon on the bot");
		Run("drag RoomManager/Emoticons4 RoomManager/CenterUserPanel");
		Harness.Until(() => Child(Me.UserPanel, "emoji_n4") != null, 10, "the emoticon on me");
		Run("type ChattingManager/input hello");
		var chat = Object.FindObjectOfType<ChattingManager>();
		// A chat line reads as the sender's name, " : ", then the message. The input box is
		// emptied after sending.
		Harness.Until(() => chat.LastChatMessageText.GetComponent<Text>().text == Me.name + " : hello", 10, "the chat line");
		Assert.Equal("", chat.input.text);
		Run("call RoomManager RoomInfoButtonClick");
		Harness.Until(() => Agent.RoomInfoPanel.activeSelf, 10, "the room info");
		var info = Agent.RoomInfoPanel.GetComponent<RoomInfoBoxPopup>();
		Assert.Equal(Agent.GetPlayers.Values.Select(p => p.name).OrderBy(n => n), info.UserNameText.Select(t => t.text).OrderBy(n => n));
		Deal();
		Run("call RoomManager PotInfoButtonClick");
		var pots = Object.FindObjectOfType<RoomManager>().PotInfoPanel;
		Assert.True(pots.activeSelf);
		// Only one pot exists right after the deal.
		var pot = pots.GetComponentsInChildren<PotListItem>().Single();
		Assert.Equal(Helper.FormatComma(GameInfo.potList[0].chip), pot.ChipText.text);
		Assert.True(pot.PotBoxImage.activeSelf);             // a pot I put into is highlighted
	}


	[Fact]
	public void TableItemsToOnePlayerAndToEveryone()
	{
		SitWithBots();
		long chips = Helper.ToNumber<long>(Me.UserChipText.text);
		Run("call RoomManager TableItemButtonClick");
		var items = Agent.TableItemPanel.GetComponent<TableItemPopup>();
		Harness.Until(() => Text(items.GiftItemList[0], "ItemCode_Text") != "", 10, "the item list");
		// The first two gift items are read from the list, so the test needs no fixed item codes
		// or prices.
		string beer = Text(items.GiftItemList[0], "ItemCode_Text"), rose = Text(items.GiftItemList[1], "ItemCode_Text");
		long beerPrice = Helper.ToNumber<long>(Text(items.GiftItemList[0], "Chip_Area/Text")), rosePrice = Helper.ToNumber<long>(Text(items.GiftItemList[1], "Chip_Area/Text"));
		var bot = Agent.GetPlayers.Values.First(p => p.chairNumber == 1);
		Run("drag RoomManager/TableItemPanel/GiftItemList0/Gift_Image RoomManager/LeftUserPanel");
		// The item may still be flying inside the bot's user panel or already parked in its gift
		// panel, and either counts.
		Harness.Until(() => Child(bot.GiftPanel, beer) != null || Child(bot.UserPanel, beer) != null, 10, "the item flying to the bot");
		Harness.Until(() => Helper.ToNumber<long>(Me.UserChipText.text) == chips - beerPrice, 10, "the item's price");
		Run("call TableItemPopup Select RoomManager/TableItemPanel/GiftItemList1");
		Run("call TableItemPopup SendAllButton");
		// Sending to everyone buys one rose for each of the two other players. With a beer of 10
		// and a rose of 20, chips drop by 10 and then by 40 more.
		Harness.Until(() => Helper.ToNumber<long>(Me.UserChipText.text) == chips - beerPrice - 2 * rosePrice, 10, "two items' price");
		Harness.Until(() => Agent.GetPlayers.Values.Where(p => p != Me).All(p => p.GiftPanel.transform.Find("Gift_Image").GetComponent<Image>().sprite?.name == rose), 20, "the items parked");
	}

	[Fact]
	public void PickUpTheCoinAndTheMango()
	{
		SitWithBots();
		// Also waits for the coin to have a click handler before it is tapped.
		Harness.Until(() => Agent.CoinButton.activeSelf && Agent.CoinButton.GetComponent<Button>().onClick != null, 10, "the coin");
		Harness.Wait(0.6f);                                 // it lands, then takes taps
		Run("click RoomManager/CoinButton");
		Harness.Until(() => Agent.CoinButton.transform.parent.gameObject == Me.UserPanel, 10, "the coin to my seat");
		Deal();
		Harness.Until(() => Agent.MangoButton.activeSelf && Agent.MangoButton.transform.parent.gameObject == Me.UserPanel, 10, "the mango on my seat");
		Harness.Wait(0.6f);
		// Program.Run is used directly, so its answer is not checked. The win effect below is what
		// proves the tap.
		Program.Run("click " + Path(Agent.MangoButton));
		Harness.Until(() => Agent.MangoButton.transform.Cast<Transform>().Any(c => c.name == "WIN(Clone)"), 10, "the mango's win effect");
	}

	/// <summary>
	/// Builds the full hierarchy path from the root, parent names joined by "/", which is the form
	/// Program.Run commands take.
	/// </summary>
	static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

	[Fact]
	public void TheCardMissionAndItsResult()
	{
		// Picks an empty table whose id ends in "_6"; the test expects such a table to be a
		// mission table.
		Join("t5", t => t.tableId.EndsWith("_6") && t.playerCount == 0);
		Assert.True(GameInfo.isMission);
		Assert.Equal("MissionRoomTableImage", Agent.BackgroundLeft.sprite.name);
		Sit(3);
		Rig();
		Deal();
		var mission = Agent.Mission.GetComponent<MissionPopup>();
		Harness.Until(() => mission.Cards[0].GetComponent<Image>().sprite != null, 10, "the mission cards");
		// The shown mission cards, read by sprite name, equal the mission list in order.
		Assert.Equal(GameInfo.missionCards, mission.Cards.Where(c => c.activeSelf).Select(c => c.GetComponent<Image>().sprite.name));
		ReadyToMeld();
		Click(GameInfo.missionCards);
		Drag(GameInfo.missionCards[0], "PlayerMeldPanel");
		var result = Agent.MissionResult.GetComponent<MissionResultPopup>();
		Harness.Until(() => result.MissionChip.text != "", 10, "the mission result");
		Assert.Equal("mis_player_mission_on", Me.MissionImage.sprite.name);
		// A mission card turns fully white once it is melded.
		Assert.Equal(Color.white, mission.Cards[0].GetComponent<Image>().color);   // lit once melded
	}

	// ---- the rules (no server: the scene, and me seated at chair 3 in my turn with a hand) ----

	static Player Table(string hand)
	{
		Harness.Start("Room");
		// Set to the same id as the built Player, so the client takes this Player as its own.
		UserInfo.userId = 7;
		var me = new Player { userId = 7, name = "me", chairNumber = 3, IS_Sit = true, IS_Turn = true, IS_Pick = true };
		me.position = PLAYER_POSITION.CENTER;
		Agent.AddPlayer(me);
		// The player also lists itself among its table players.
		me.TablePlayers.Add(me.userId, me);
		// Cards are added one by one from the space-separated string, in the order written.
		foreach (var c in hand.Split(' ')) me.handCards.AddCard(c, false);
		return me;
	}

	static void Meld(params string[] cards) { Click(cards); Drag(cards[0], "PlayerMeldPanel"); }
	/// <summary>
	/// A meld exists exactly when its named child is under the meld panel.
	/// </summary>
	static bool Melded(string meld) => Child(Agent.PlayerMeldPanel, meld) != null;

	[Theory]
	[InlineData("QS KS AS", false)]        // the ace is low only
	public void OnlyASetOrARunCanBeMelded(string cards, bool melds)
	{
		Table(cards + " 9C JH");
		Meld(cards.Split(' '));
		Assert.Equal(melds, Melded("Meld_3_1"));
		// A melded group leaves the hand. A refused one keeps all its cards.
		Assert.Equal(melds, !cards.Split(' ').All(Me.handCards.cards.ContainsKey));
		Assert.Empty(Me.handCards.GetChoiceCards);
	}

	[Theory]
	[InlineData("5S 6S 7S", "4S", true)]   // below a run
	[InlineData("5S 6S 7S", "8S", true)]   // above it
	[InlineData("5S 6S 7S", "9S", false)]
	[InlineData("5S 6S 7S", "8D", false)]
	[InlineData("9S 9D 9H", "8S", false)]  // a neighbour in the suit of the set's first card
	public void OnlyACardThatFitsCanBeLaidOff(string meld, string card, bool fits)
	{
		Table(meld + " " + card + " JC");
		Meld(meld.Split(' '));
		Click(card);
		Drag(card, "PlayerMeldPanel/Meld_3_1");
		// A fitting card grows the meld to four cards. A refused one leaves three and stays in the
		// hand.
		Assert.Equal(fits ? 4 : 3, Child(Agent.PlayerMeldPanel, "Meld_3_1").GetComponentsInChildren<Button>().Length);
		Assert.Equal(fits, !Me.handCards.cards.ContainsKey(card));
	}

	[Fact]
	public void ADiscardIsOneCardAfterDrawing()
	{
		var me = Table("2S 7D KH");
		me.IS_Pick = false;
		Click("KH");
		Drag("KH", "DumpPanel");                // not drawn yet
		// Without a draw the discard is refused with the game.notPick warning.
		Assert.Equal("game.notPick", Agent.Warning_Text.text);
		me.IS_Pick = true;
		Click("KH", "7D");
		Drag("KH", "DumpPanel");                // two cards
		// Two raised cards are refused, and the hand keeps all three.
		Assert.Equal(3, me.handCards.cards.Count);
		Lower();
		Click("KH");
		Drag("KH", "DumpPanel");
		Assert.Equal(new[] { "2S", "7D" }, me.handCards.cards.Keys);
		Assert.Equal("KH", Agent.DumpPanel.GetComponentsInChildren<Button>().Single().name);
		// A single card after drawing goes to the pile and ends the turn.
		Assert.False(me.IS_Turn);
	}

	[Theory]
	[InlineData("AS 2S 3S 9D KH", 19)]     // the run counts nothing; K is 10
	[InlineData("5C 5H 5D 7S", 7)]
	[InlineData("QS KS AS", 21)]           // no run round the ace; A is 1
	[InlineData("4S 4D 5S 6S", 4)]         // 4S is in the run, 4D alone
	public void CardPointsLeaveOutSetsAndRuns(string hand, int points)
	{
		// Scoring "AS 2S 3S 9D KH" gives 9 + 10 = 19, since the run counts nothing. For "QS KS AS"
		// it gives 10 + 10 + 1 = 21.
		Table(hand).SetCardTotal();
		Assert.Equal("SCORE : " + points, Agent.ScoreText.text);
	}

	[Fact]
	public void ADiscardHandsTheTurnOn()
	{
		var me = Table("9D TD 2C");
		me.IS_Turn = false;
		var bot = new Player { userId = 8, chairNumber = 2, IS_Sit = true, IS_Turn = true, IS_Pick = true };
		// The bot's panels are set up before it joins the table, so the discard below has a seat
		// to come from.
		me.SetTablePlayerPanelInfo(bot);
		Agent.AddPlayer(bot);
		me.TablePlayers.Add(bot.userId, bot);
		// One card back under the bot's hand panel gives its discard a card object to take away.
		var back = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Game/HandCard"));
		back.transform.SetParent(bot.HandCardPanel.transform);
		// This message carries the bot's JD discard, hands the turn to user 7 at chair 3, and
		// lists 9D TD JD as a meld with that discard.
		Agent.Service.ProcessRun("{\"userId\":8,\"serverStatus\":\"TDUS0\",\"cardInfo\":\"JD\",\"nextUserId\":7,\"nextChairNumber\":3,\"nextIsDraw\":true," +
			"\"isPickDumpCardEnabled\":true,\"meldAbleCards\":\"9D TD JD\",\"isBlock\":false,\"burnUserInfoList\":[]}");
		Assert.False(bot.IS_Turn);
		Assert.True(me.IS_Turn && !me.IS_Pick && me.IS_PickDumpCardEnabled);
		Assert.True(Agent.DrawButton.gameObject.activeSelf);
		// The two hand cards named with the discard are raised for me.
		Assert.Equal(new[] { "9D", "TD" }, me.handCards.GetChoiceCards.Keys);      // raised: they meld with the discard
		Harness.Until(() => Agent.DumpPanel.GetComponentsInChildren<DumpDrag>().Length == 1, 10, "the discard draggable");   // which can be dragged
		// The same message for my discard, but naming no next user and chair 0.
		Agent.Service.ProcessRun("{\"userId\":7,\"serverStatus\":\"TDUS0\",\"cardInfo\":\"2C\",\"nextUserId\":0,\"nextChairNumber\":0,\"burnUserInfoList\":[]}");
		// No turn follows, so no player is left holding it.
		Assert.False(me.IS_Turn || bot.IS_Turn);                                   // the deck is out: no next turn
	}
}
