// Scene "Pontoon": the table jobs, run as the Player joins the client to the engine and the server stand-ins, then the
// client rules they rest on (chip stacks, the chip bar, the play buttons, the hand's points, the chat codes).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives a Unity Pontoon client through whole table flows against a game server, sometimes with a
/// second player on a raw socket, then checks client rules in a scene run with no server. Start
/// resets the static fields of PGameInfo and loads a scene. The server jobs then chain
/// SignInAndPick, Enter and Sit before they bet or press play buttons. Nearly every wait goes
/// through Harness.Until with a timeout and a label, polling state the client changes as server
/// messages arrive. xUnit makes a new instance for each test and calls Dispose after it, which
/// closes the Bot's socket when one was made and then the client's game socket.
/// </summary>
public class PontoonTests : IDisposable
{
	/// <summary>
	/// Set only by the jobs that need a second player, so it stays null in the rest, which is why
	/// Dispose uses the null-conditional call.
	/// </summary>
	Bot bot;

	public void Dispose()
	{
		bot?.Dispose();
		// UnityEngine.Object converts to false when the instance is null or destroyed, so the
		// socket is closed only while a live MasterAgent exists.
		if (MasterAgent.Instance) MasterAgent.Instance.GameSocketClose();
	}

	/// <summary>
	/// Looked up again on every use rather than cached, so after a change of table it finds the new
	/// scene's manager; the change-of-table job compares it with an earlier reference to tell the
	/// two apart.
	/// </summary>
	static PontoonManager PM => UnityEngine.Object.FindObjectOfType<PontoonManager>();
	static BettingManager BM => UnityEngine.Object.FindObjectOfType<BettingManager>();
	static Chair Chair(int n) => PGameAgent.Instance.GetChair(n);
	/// <summary>
	/// Fails the test with the component's name whenever the button's Press returns false, so a
	/// pressed control that was off or hidden stops the job at once.
	/// </summary>
	static void Press(Component c) => Assert.True(c.GetComponent<Button>().Press(), c.name + " is not pressable");
	static void Press(GameObject g) => Press(g.transform);
	/// <summary>
	/// Adds up ChipValue over every player's stack in the box: a box holding 100 for one player and
	/// 2,500 for another gives 2,600.
	/// </summary>
	static long Stack(ChipBundle b) => b.Dic.Values.Sum(s => s.ChipValue);

	/// <summary>A new client: a process's first state of the game's statics, then the scene.</summary>
	static void Start(string scene)
	{
		// Every static field of PGameInfo, public or not, is reset: strings become null and every
		// other field a new instance made by Activator.CreateInstance. A field type with neither a
		// parameterless constructor nor value semantics would make that call throw.
		foreach (var f in typeof(PGameInfo).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			f.SetValue(null, f.FieldType == typeof(string) ? null : Activator.CreateInstance(f.FieldType));
		// The scene loads only after the reset, so its startup reads the fresh statics.
		Harness.Start(scene);
	}

	/// <summary>A new guest in the lobby, and an empty table of the tab's Pontoon list (the tab the server offers when "").</summary>
	static P_RoomList SignInAndPick(string tab = "")
	{
		Start("Login");
		// Signs in as a guest through the login scene's own button handler.
		UnityEngine.Object.FindObjectOfType<NewLoginManager>().GuestLoginButton();
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the lobby");
		PRES_RoomList list = null;
		// Asks the server over HTTP for the tab's table list; the callback stores the reply, and
		// the next line polls for it.
		MasterAgent.Instance.HttpSend<PRES_RoomList>("pontoon/list", false, new PREQ_RoomList { tabId = tab }, r => list = r);
		Harness.Until(() => list != null, 10, "the table list");
		// First throws when no table has zero players, which fails the job before any join.
		return list.tableList.First(t => t.playerCount == 0);
	}

	/// <summary>Joins the table as P_UserRoom.JoinRoom does, and waits for the join reply.</summary>
	static void Enter(P_RoomList room)
	{
		MasterAgent.Instance.JoinGameRoom(room.gameServerUrl, room.tableId, GAME_TYPE.PONTOON);
		// Waits for both the scene and the join flag, because the Pontoon scene alone does not
		// show that the join reply has been handled.
		Harness.Until(() => Harness.Scene == "Pontoon" && PGameInfo.isJoin, 20, "the join");
	}

	static void Sit(int n)
	{
		// The sit area must be active before the press, or Press would fail the job while the
		// chair is still being drawn.
		Harness.Until(() => Chair(n).SitArea.activeInHierarchy, 5, "chair " + n + "'s sit area");
		Press(Chair(n).SitArea);
		Harness.Until(() => Chair(n).Is_Sit, 10, "chair " + n);
	}

	static void Bet(GameObject area, ChipBundle stack, long total)
	{
		// A press on a box bets the chip selected on the chip bar, and the wait compares the box's
		// running total, not the step: after 2,000, one press of a 10,000 chip waits for 12,000.
		Press(area);
		Harness.Until(() => Stack(stack) == total, 10, "the bet on " + area.name);
	}

	/// <summary>The server's next cards for this table (the stand-in's test message PRIG), in the order it deals them.</summary>
	static void Rig(string cards)
	{
		// Goes out on the game socket with a null callback, so nothing waits for a reply to the
		// rig.
		MasterAgent.Instance.GameSocketSend(new RigCards { cards = cards }, null);
	}

	/// <summary>
	/// The constructor sets clientStatus, which is the code the server reads to route the message.
	/// </summary>
	class RigCards : BaseMessage { public string cards; public RigCards() { clientStatus = "PRIG"; } }

	// ---------------- the jobs ----------------

	[Fact]
	public void JoinShowsLimitsShoeSeatedPlayersAndTheRoundInProgress()
	{
		var room = SignInAndPick();
		// The bot takes chair 1 as user 101, and the client joins only after the bot has seen
		// PSHS0, so the join lands in a round already under way.
		bot = new Bot(room, 101, 1);
		Harness.Until(() => bot.Seen("PSHS0"), 15, "the bot's round");
		Enter(room);
		Assert.False(PM.LoadingPanel.activeSelf);
		Assert.Equal("MIN <color=#8080ff>10,000</color>", PM.MinBetText.text);
		Assert.Equal("MAX <color=#8080ff>1,000,000</color>", PM.MaxBetText.text);
		Assert.InRange(int.Parse(PM.ShoeCountText.text), 1, 309);    // the round's cards are out of the shoe
		Assert.Equal("Maria", Chair(1).UserNameText.text);
		Assert.False(Chair(1).SitArea.activeSelf);
		// The play-now panel is up while that round runs and must close once the next betting
		// opens.
		Assert.True(PM.PlayNowPanel.activeSelf);
		Harness.Until(() => !PM.PlayNowPanel.activeSelf, 40, "the next betting");
		Assert.True(PM.PlaceYourBet.activeSelf);
		// Someone else's box takes no bet of ours.
		Sit(3);
		// Seated in chair 3, the player presses chair 1's box; the refusal shows as the notice
		// code pontoon.PBTS77.
		Press(Chair(1).BetArea);
		Harness.Until(() => PM.NoticeText.text.text == "pontoon.PBTS77", 10, "the refusal");
	}

	[Fact]
	public void SitInTwoChairsThenStandUpDuringBetting()
	{
		Enter(SignInAndPick());
		Sit(3);
		Sit(4);
		// The first chair taken is the main chair and carries the player's name; the second chair
		// shows an empty name.
		Assert.True(Chair(3).Is_MainChair);
		Assert.Equal(UserInfo.userName, Chair(3).UserNameText.text);
		Assert.False(Chair(4).Is_MainChair);
		Assert.Equal("", Chair(4).UserNameText.text);
		Assert.Equal(3, PGameInfo.mainChairNumber);
		Harness.Until(() => PGameInfo.Is_BettingTime, 10, "the betting");
		Bet(Chair(4).BetArea, Chair(4).BetChip[0], 10000);
		// The starting balance of 500,000 less the 10,000 bet.
		Assert.Equal(490000, UserInfo.userChip);
		Press(PM.StandUpButton);
		Harness.Until(() => !Chair(3).Is_Sit && !Chair(4).Is_Sit, 10, "the stand");
		Assert.False(PGameInfo.isSit);
		Assert.True(Chair(3).SitArea.activeSelf && Chair(4).SitArea.activeSelf);
		// Standing up also removes the bet placed on chair 4.
		Assert.Equal(0, Chair(4).BetChip[0].Dic.Count);
	}

	[Fact]
	public void ChangeTableThenLeaveToTheLobby()
	{
		var room = SignInAndPick();
		Enter(room);
		Sit(3);
		// Menus[2] opens the table list only when the player is standing; while seated it shows
		// just the pontoon.tableMove notice.
		Press(PM.Menus[2]);
		Assert.Equal("pontoon.tableMove", PM.NoticeText.text.text);
		Press(PM.StandUpButton);
		Harness.Until(() => !PGameInfo.isSit, 10, "the stand");
		Press(PM.Menus[2]);
		var tables = PM.TableListPanel.GetComponent<TableListPanel>();
		Harness.Until(() => tables.gameObject.activeSelf, 10, "the table list");
		// FindIndex gives -1 when every listed id is the current table, and the next line would
		// then throw.
		int other = Array.FindIndex(tables.TableIdList, t => t.text != room.tableId);
		string target = tables.TableIdList[other].text;
		Press(tables.TableList[other]);
		Harness.Until(() => PGameInfo.isJoin && PGameInfo.tableId == target, 20, "the other table");
		Sit(2);
		// Menus[1] leaves the table for the lobby, which also clears the join flag and the user's
		// table id.
		Press(PM.Menus[1]);
		Harness.Until(() => Harness.Scene == "NewLobby", 20, "the lobby");
		Assert.False(PGameInfo.isJoin);
		Assert.Equal("", UserInfo.tableId);
	}

	[Fact]
	public void TheNewTableIsDrawnAfterAChangeOfTable()
	{
		Enter(SignInAndPick("p2"));
		Sit(3);
		Press(PM.StandUpButton);
		Harness.Until(() => !PGameInfo.isSit, 10, "the stand");
		// Kept so the loop below can tell the old scene's manager from the new one.
		var old = PM;
		Press(PM.Menus[2]);
		var tables = PM.TableListPanel.GetComponent<TableListPanel>();
		Harness.Until(() => tables.gameObject.activeSelf, 10, "the table list");
		Press(tables.TableList[Array.FindIndex(tables.TableIdList, t => t.text != PGameInfo.tableId)]);
		// Slow frames: LoadGame's one second outlasts the new socket's first join prompt (GPS0, a second after it opens),
		// which must wait for the new scene; its join reply closes that scene's loading panel.
		for (var end = DateTime.Now.AddSeconds(20); !(PM != null && PM != old && !PM.LoadingPanel.activeSelf); Thread.Sleep(100))
		{
			Assert.True(DateTime.Now < end, "timed out waiting for the new table drawn");
			// Steps the engine by hand at thirty frames a second, with a 100 ms sleep between
			// steps, until a different manager exists with its loading panel closed.
			Engine.Step(1f / 30f);
		}
		// The p2 tab's limits, smaller than the default tab's 10,000 to 1,000,000.
		Assert.Equal("MIN <color=#8080ff>1,000</color>", PM.MinBetText.text);
		Assert.Equal("MAX <color=#8080ff>100,000</color>", PM.MaxBetText.text);
		Assert.NotEqual("", PM.ShoeCountText.text);
		Sit(2);
		Harness.Until(() => PGameInfo.Is_BettingTime, 10, "the betting");
		Bet(Chair(2).BetArea, Chair(2).BetChip[0], 1000);    // the chip bar starts on the table's minimum
	}

	[Fact]
	public void TheTableListOffersTheTablesOfTheTabThePlayerIsAt()
	{
		Enter(SignInAndPick("p2"));    // a guest's best tab is p3
		Press(PM.Menus[2]);
		var tables = PM.TableListPanel.GetComponent<TableListPanel>();
		Harness.Until(() => tables.gameObject.activeSelf, 10, "the table list");
		// Every listed table id starts with p2_, so the list follows the tab the player joined.
		Assert.All(tables.TableIdList, t => Assert.StartsWith("p2_", t.text));
	}

	[Fact]
	public void BetEveryWayOverTwoRoundsAndSurrenderEachFirstDecision()
	{
		Enter(SignInAndPick());
		Sit(3);
		var c = Chair(3);
		Harness.Until(() => PGameInfo.Is_BettingTime, 10, "the betting");
		// Before any round has been bet, the double-bet button is off; in the second round it bets
		// twice the last round's bet.
		Assert.False(c.DOUBLE_Button.GetComponent<Button>().interactable);
		Press(c.MAX_Button);    // the table's maximum, 1,000,000, is over the balance
		Harness.Until(() => PM.NoticeText.text.text == "modal.notEnoughChips", 10, "the refusal");
		// A refused maximum bet leaves the button usable.
		Assert.True(c.MAX_Button.GetComponent<Button>().interactable);
		// ChipList[5] bets 2,000 a press, and ChipList[6] below adds 10,000, taking the box from
		// 2,000 to 12,000.
		Press(BM.ChipList[5]);
		Bet(c.BetArea, c.BetChip[0], 2000);
		Bet(c.PairArea, c.PairChip, 2000);
		Press(BM.ChipList[6]);
		Bet(c.BetArea, c.BetChip[0], 12000);
		Press(PM.ClearBetButton);
		// Clearing returns both the main and the pair bet, so the balance is back at 500,000.
		Harness.Until(() => UserInfo.userChip == 500000 && Stack(c.BetChip[0]) == 0 && Stack(c.PairChip) == 0, 10, "the clear");
		// With no bet on the table the deal button stays hidden.
		Assert.False(PM.DealEffectButton.activeSelf);
		Bet(c.BetArea, c.BetChip[0], 10000);
		Rig("TS,6S,9C,8C");
		Press(PM.DealEffectButton);
		Harness.Until(() => PGameInfo.PlayingChairNumber == 3 && PM.SurrenderButton.interactable, 20, "the first decision");
		Press(PM.SurrenderButton);
		// 500,000 less the 10,000 bet, plus half of it returned, is 495,000.
		Harness.Until(() => UserInfo.userChip == 495000, 20, "half the bet back");

		Harness.Until(() => PGameInfo.Is_BettingTime, 30, "the second round");
		Assert.True(PM.RebetButton.interactable);
		Press(PM.RebetButton);
		// Rebet puts back the last round's 10,000.
		Harness.Until(() => Stack(c.BetChip[0]) == 10000, 10, "the rebet");
		Press(PM.ClearBetButton);
		Harness.Until(() => Stack(c.BetChip[0]) == 0 && c.DOUBLE_Button.activeSelf, 10, "the clear");
		Bet(c.DOUBLE_Button, c.BetChip[0], 20000);    // twice the last round's bet
		Rig("TS,6S,9C,8C");
		Press(PM.DealEffectButton);
		Harness.Until(() => PGameInfo.PlayingChairNumber == 3 && PM.SurrenderButton.interactable, 20, "the second round's first decision");
	}

	[Fact]
	public void AnotherPlayersClearLeavesMyBet()
	{
		var room = SignInAndPick();
		Enter(room);
		Sit(3);
		Harness.Until(() => PGameInfo.Is_BettingTime, 10, "the betting");
		Bet(Chair(3).BetArea, Chair(3).BetChip[0], 10000);
		bot = new Bot(room, 101, 1);
		Harness.Until(() => Chair(1).Is_Sit, 10, "the bot seated");
		// The bot bets on chair 1 with its own raw PBTC0 message, the same body the Bot sends on
		// its own when betting opens.
		bot.Send("PBTC0", new { chairNumber = 1, targetChairNumber = 1, betChip = 10000, betType = "BET" });
		Harness.Until(() => Stack(Chair(1).BetChip[0]) == 10000, 10, "the bot's bet");
		bot.Send("PBTC0", new { betType = "CLEAR" });
		Harness.Until(() => Stack(Chair(1).BetChip[0]) == 0, 10, "the bot's clear");
		// The bot's CLEAR must leave chair 3's own 10,000 bet and its bet flag in place.
		Assert.True(Chair(3).Is_Bet && Stack(Chair(3).BetChip[0]) == 10000);
	}

	[Fact]
	public void DealCancelThenNaturalPairAndInsurance()
	{
		Enter(SignInAndPick());
		Sit(3);
		Sit(4);
		Harness.Until(() => PGameInfo.Is_BettingTime, 10, "the betting");
		Bet(Chair(3).BetArea, Chair(3).BetChip[0], 10000);
		Bet(Chair(4).BetArea, Chair(4).BetChip[0], 10000);
		Bet(Chair(4).PairArea, Chair(4).PairChip, 10000);
		Press(PM.DealEffectButton);
		// The first press on the deal button brings up the ready button, and pressing that cancels
		// the deal.
		Harness.Until(() => PM.DealReadyButton.activeSelf, 10, "the deal");
		// Chair 1's sit area is hidden during the deal countdown and comes back once the deal is
		// cancelled.
		Assert.False(Chair(1).SitArea.activeSelf);
		Press(PM.DealReadyButton);
		Harness.Until(() => PM.DealEffectButton.activeSelf && Chair(1).SitArea.activeSelf, 10, "the cancel");
		Rig("AS,KS,8S,8D,AH");    // chair 3 a natural, chair 4 a pair, the dealer an ace
		Press(PM.DealEffectButton);
		Harness.Until(() => Chair(3).Card[0].Pontoon.activeSelf, 20, "the natural");
		Assert.Equal("AH", PGameAgent.Instance.DealerCard.Cards[0]);
		var ins = PM.InsurancePanel;
		Harness.Until(() => ins.gameObject.activeSelf, 10, "the insurance window");
		Assert.True(ins.Insurance_Object[3].activeSelf);
		Assert.False(ins.Insurance_Object[2].activeSelf);
		Press(ins.YesButtonList[3]);
		// Chair 3's insurance is 5,000, half of its 10,000 bet.
		Harness.Until(() => Stack(PM.InsuranceChipList[3]) == 5000, 10, "the insurance");
		// 500,000 - 30,000 bets + 25,000 natural + 110,000 pair - 5,000 insurance
		Assert.Equal(600000, UserInfo.userChip);
	}

	[Fact]
	public void ACancelledDealStartsNoRound()
	{
		Enter(SignInAndPick());
		Sit(3);
		Harness.Until(() => PGameInfo.Is_BettingTime, 10, "the betting");
		Bet(Chair(3).BetArea, Chair(3).BetChip[0], 10000);
		Press(PM.DealEffectButton);
		Harness.Until(() => PM.DealReadyButton.activeSelf, 10, "the deal");
		Press(PM.DealReadyButton);
		Harness.Until(() => PM.DealEffectButton.activeSelf, 10, "the cancel");
		var end = DateTime.Now.AddSeconds(3);    // past the two seconds the deal waits
		// The condition lets Until return at the start of play or once three seconds pass, so the
		// two asserts after it decide the outcome.
		Harness.Until(() => PGameInfo.Is_Play || DateTime.Now > end, 10, "three seconds");
		Assert.False(PGameInfo.Is_Play);
		Assert.True(PGameInfo.Is_BettingTime);
	}

	[Fact]
	public void PlaySplitDoubleStayHitBustThenDealerPaysAndClears()
	{
		Enter(SignInAndPick());
		Sit(3);
		Sit(4);
		Harness.Until(() => PGameInfo.Is_BettingTime, 10, "the betting");
		Bet(Chair(3).BetArea, Chair(3).BetChip[0], 10000);
		Bet(Chair(4).BetArea, Chair(4).BetChip[0], 10000);
		Rig("8S,8D,5S,6D,9C,3C,TH,KD,2C,TD,8C");
		Press(PM.DealEffectButton);
		Harness.Until(() => PGameInfo.PlayingChairNumber == 3 && PM.SplitButton.interactable, 20, "chair 3's turn");
		Press(PM.SplitButton);
		Harness.Until(() => Chair(3).Is_Split && PM.DoubleButton.interactable, 10, "the split hands");
		// The split keeps one 8 in each hand and deals each a new card: 3C to the first, TH to the
		// second.
		Assert.Equal(new[] { "8S", "3C" }, Chair(3).Card[1].Cards);
		Assert.Equal(new[] { "8D", "TH" }, Chair(3).Card[2].Cards);
		Press(PM.DoubleButton);    // 8, 3 and a bought K: 21 wins at once
		// CardIndex 2 marks the second split hand as the one now playing.
		Harness.Until(() => Chair(3).CardIndex == 2 && PM.StayButton.interactable, 10, "the second hand");
		Assert.Equal(P_CARD_RESULT.WIN, Chair(3).Card[1].CardResult);
		Assert.Equal("21", Chair(3).Card[1].SumText.text);
		Press(PM.StayButton);
		Harness.Until(() => PGameInfo.PlayingChairNumber == 4 && PM.HitButton.interactable, 10, "chair 4's turn");
		Press(PM.HitButton);
		Harness.Until(() => Chair(4).Card[0].CardCount == 3 && PM.HitButton.interactable, 10, "the hit");
		// After a hit, surrender is no longer offered.
		Assert.False(PM.SurrenderButton.interactable);
		Press(PM.HitButton);
		Harness.Until(() => Chair(4).Card[0].Bust.activeSelf, 10, "the bust");
		Harness.Until(() => Chair(3).Card[2].Win_Animation.activeSelf, 20, "the dealer's result");
		Assert.Equal("17", PGameAgent.Instance.DealerCard.CardPoint);
		// 500,000 - 20,000 bets - 10,000 split - 10,000 double + 40,000 (21) + 20,000 (18 over 17)
		Assert.Equal(520000, UserInfo.userChip);
		// After payment the table clears: the split hand is hidden and the dealer holds no cards.
		Harness.Until(() => !Chair(3).Card[2].gameObject.activeSelf && PGameAgent.Instance.DealerCard.CardCount == 0, 10, "the cleared table");
	}

	[Fact]
	public void EmoticonAndChatAtTheTable()
	{
		Enter(SignInAndPick());
		Sit(3);
		// Drags emoticon 1 onto the player's chair; the shown emoticon is found as a child named
		// emoji_n3 of the photo area.
		Assert.True(PointerInput.DragAndDrop(PM.Emoticons[1].gameObject, Chair(3).gameObject));
		Harness.Until(() => Chair(3).UserPhotoArea.transform.Cast<Transform>().Any(t => t.name == "emoji_n3"), 10, "the emoticon");
		var chat = UnityEngine.Object.FindObjectOfType<ChattingManager>();
		Assert.True(chat.input.Type("hello"));
		Harness.Until(() => chat.ListPanel.GetComponentsInChildren<Text>().Any(t => t.text == UserInfo.userName + " : hello"), 10, "the chat line");
		// The input box is emptied once the line is sent.
		Assert.Equal("", chat.input.text);
	}

	// ---------------- the rules (a scene on its own, no server) ----------------

	[Theory]
	[InlineData(1235, "1000 100 100 10 10 10 10")]    // rounded to 1,240
	[InlineData(99990, "10000 10000 10000 10000 10000 10000 10000 10000 10000 2000")]    // no more than ten chips
	[InlineData(250000, "10000 10000 10000 10000 10000 10000 10000 10000 10000 10000")]
	public void AChipStackShowsTheBiggestChipsFirst(long value, string chips)
	{
		Start("Pontoon");
		var set = Helper.LoadItem(ITEM.CHIP_SET, PM.gameObject).GetComponent<ChipSet>();
		set.AddChip(value);
		// Substring(5) drops the "Chip_" prefix of the sprite name, so "Chip_1000" is compared as
		// "1000".
		Assert.Equal(chips, string.Join(" ", set.ChipList.Where(c => c.activeSelf).Select(c => c.GetComponent<Image>().sprite.name.Substring(5))));
	}

	[Fact]
	public void ABoxStacksEachPlayersChipsApartAndClearsOnlyOnePlayers()
	{
		Start("Pontoon");
		var box = Chair(3).BetChip[0];
		Chair(3).BetArea.SetActive(true);    // as when the chair is taken
		box.AddChip(1, 100);
		box.AddChip(3, 2000);
		box.AddChip(3, 500);
		// Stacks are kept per player key: player 1 has 100, and player 3's two adds merge into one
		// stack of 2,500.
		Assert.Equal(new[] { 100L, 2500L }, box.Dic.Values.Select(s => s.ChipValue));
		// With two stacks in the box, player 3's sits at the second spot of the two-stack layout;
		// once player 1's is cleared it moves to the one-stack spot.
		Assert.Equal(Helper.CHIPSET_TWO[1], box.Dic[3].transform.localPosition);
		box.ClearOnlyMyChip(1);
		Assert.Equal(new[] { 3 }, box.Dic.Keys);
		Assert.Equal(Helper.CHIPSET_ONE[0], box.Dic[3].transform.localPosition);
	}

	[Theory]
	[InlineData(1_000_000, 10_000, 500_000, "Chip_10000", 7)]
	[InlineData(100_000, 1_000, 750, "Chip_1000", 4)]    // the table's chip is over the balance: selected but off
	[InlineData(1_000, 100, 5, "Chip_100", 0)]
	public void TheChipBarStartsOnTheTableMinimumAndEnablesWhatTheBalanceCovers(long max, long min, long balance, string selected, int enabled)
	{
		Start("Pontoon");
		UserInfo.userChip = balance;
		BM.BettingChipSetting(max, min);
		// The selected chip is the only one whose ValueBG_Image uses ActiveChipBG; Single throws
		// when none or several do.
		Assert.Equal(selected, BM.ChipList.Single(c => c.transform.Find("ValueBG_Image").GetComponent<Image>().sprite == BM.ActiveChipBG).name);
		Assert.Equal(enabled, BM.ChipList.Count(c => c.GetComponent<Button>().interactable));
	}

	[Theory]
	[InlineData(0, 0, 0, true, true)]
	[InlineData(0, 3, 0, true, false)]    // three cards bought on this hand
	[InlineData(2, 3, 2, true, true)]     // the second split hand counts its own
	[InlineData(2, 0, 3, true, false)]
	[InlineData(0, 0, 0, false, false)]   // the server allows no double
	public void TheDoubleButtonAllowsThreeBuysAHand(int hand, int doubles1, int doubles2, bool isDouble, bool on)
	{
		Start("Pontoon");
		var chair = Chair(3);
		chair.CardIndex = hand;
		chair.DoubleBetIndex_1 = doubles1;
		chair.DoubleBetIndex_2 = doubles2;
		// Split is switched on here, so the split button must be usable in every row.
		PGameInfo.Is_SplitON = true;
		PGameAgent.Instance.PlayButtonsOFF();
		PGameAgent.Instance.PlayButtonON(chair, isDouble);
		Assert.Equal(on, PM.DoubleButton.interactable);
		Assert.True(PM.SplitButton.interactable && PM.HitButton.interactable && PM.StayButton.interactable);
		Assert.False(PM.SurrenderButton.interactable);
	}

	[Theory]
	[InlineData(false, 0, true)]
	[InlineData(true, 0, false)]    // after the insurance window
	[InlineData(false, 3, false)]   // the chair already playing (a split hand going on)
	public void SurrenderIsOfferedOnlyOnAChairsFirstDecisionWithoutInsurance(bool insurance, int playing, bool on)
	{
		Start("Pontoon");
		Chair(3).UserId = UserInfo.userId = 7;
		PGameInfo.PlayingChairNumber = playing;
		PGameAgent.Instance.PlayButtonsOFF();
		// The insurance list names user 7 on chair 3 only when the row asks for an insurance
		// window.
		string list = insurance ? "[{\"userId\":7,\"chairList\":[3]}]" : "[]";
		// A PFRS0 message is built by hand and handed straight to the game service as if the
		// server had sent it; nextUserId 7 and chair 3 make it the player's turn.
		Com.Selreria.Casino.Service.GameService.Instance.ProcessRun("{\"serverStatus\":\"PFRS0\",\"isInsurance\":" + (insurance ? "true" : "false")
			+ ",\"insuranceTime\":1,\"insuranceChairList\":" + list + ",\"nextUserId\":7,\"nextChairNumber\":3,\"nextUserIsDouble\":true}");
		Harness.Until(() => PM.HitButton.interactable, 5, "the turn");
		Assert.Equal(on, PM.SurrenderButton.interactable);
	}

	[Theory]
	[InlineData("WAIT", "16", "16", null)]
	[InlineData("WIN", "20", "21", null)]    // a winning hand shows 21
	[InlineData("BUST", "25", null, "Bust")]
	[InlineData("PONTOON", "21", null, "Pontoon")]
	[InlineData("SIXCARD", "19", null, "SixCard")]
	[InlineData("LUCKYSEVEN", "21", null, "LuckySeven")]
	public void AHandShowsItsPointsOrItsBadge(string state, string points, string shown, string badge)
	{
		Start("Pontoon");
		var chair = Chair(3);
		chair.SetCard(0, new[] { "9S", "7D" }, points, Enum.Parse<P_CARD_RESULT>(state));
		chair.Card[0].ShowCard("9S");
		chair.Card[0].ShowCard("7D");
		var hand = chair.Card[0];
		// Null stands for a hidden sum, so the badge rows expect no number at all.
		Assert.Equal(shown, hand.Sum_BG.activeSelf ? hand.SumText.text : null);
		// Only the badge named in the row may be active; with no badge named, all four must be
		// off.
		foreach (var b in new[] { hand.Bust, hand.Pontoon, hand.SixCard, hand.LuckySeven }) Assert.Equal(b.name == badge, b.activeSelf);
	}

	[Theory]
	[InlineData("AS KS", "11 21", true)]
	[InlineData("7S 4D KS", "7 11 21", false)]
	public void TheDealerShowsPontoonOnlyForTwentyOneInTwoCards(string cards, string points, bool pontoon)
	{
		Start("Pontoon");
		var dealer = PGameAgent.Instance.DealerCard;
		var p = points.Split(' ');
		// Each card is shown with its running points, paired by position: "7S 4D KS" shows 7, then
		// 11, then 21.
		foreach (var (card, i) in cards.Split(' ').Select((c, i) => (c, i))) dealer.ShowCard(card, p[i]);
		Assert.Equal(pontoon, dealer.Pontoon.activeSelf);
		// A 21 in three cards shows the sum 21 instead of the pontoon badge.
		Assert.Equal(!pontoon, dealer.Sum_BG.activeSelf && dealer.SumText.text == "21");
	}

	[Theory]
	[InlineData("PCHS9", true)]
	[InlineData("TCHS0", false)]    // the other game's chat
	public void TheTableChatShowsItsOwnCodes(string status, bool shown)
	{
		Start("Pontoon");
		var chat = UnityEngine.Object.FindObjectOfType<ChattingManager>();
		// The chat callback gets the JSON straight; the row with TCHS0 expects no line to appear.
		MasterAgent.Instance.ChattingMessageCallBack.callback("{\"serverStatus\":\"" + status + "\",\"userName\":\"Ana\",\"message\":\"hi\"}");
		Assert.Equal(shown, chat.ListPanel.GetComponentsInChildren<Text>().Any(t => t.text == "Ana : hi"));
	}

	/// <summary>Another player on a raw socket: joins and sits, bets and deals when betting opens, stays on its turns.</summary>
	sealed class Bot : IDisposable
	{
		readonly WebSocketSharp.WebSocket ws;
		/// <summary>
		/// Every serverStatus the bot has received, written from the socket's message handler and
		/// read by the test's polling through Seen.
		/// </summary>
		readonly ConcurrentDictionary<string, bool> seen = new ConcurrentDictionary<string, bool>();
		readonly string table;

		public Bot(P_RoomList room, long id, int chair)
		{
			table = room.tableId;
			ws = new WebSocketSharp.WebSocket(room.gameServerUrl);
			// The token cookie carries the bot's user id as text.
			ws.SetCookie(new WebSocketSharp.Net.Cookie("token", id.ToString()));
			ws.OnMessage += (s, e) =>
			{
				// Each incoming message is AES-decrypted before it is parsed as JSON.
				var m = JObject.Parse(Helper.AesDecrypt(e.Data));
				string status = (string)m["serverStatus"];
				seen[status] = true;
				// When betting opens, the bot bets 10,000 on its own chair and at once asks for
				// the deal.
				if (status == "PBSS0")
				{
					Send("PBTC0", new { chairNumber = chair, targetChairNumber = chair, betChip = 10000, betType = "BET" });
					Send("PDEC0", new { isDeal = true });
				}
				else if ((long?)m["nextUserId"] == id && m["isDealerTurn"]?.Value<bool>() != true) Send("PHIC0", new { chairNumber = chair, hitType = "STAY" });
			};
			ws.Connect();
			// Join and sit are sent right after Connect, in that order.
			Send("PJOC0", new { });
			Send("PSIC0", new { chairNumber = chair });
		}

		public void Send(string status, object body)
		{
			var m = JObject.FromObject(body);
			// Both keys are written after the body's fields, so they replace any field of the same
			// name in the body.
			m["clientStatus"] = status;
			m["tableId"] = table;
			ws.Send(m.ToString());
		}

		/// <summary>
		/// True once any message with that serverStatus has arrived, however long ago.
		/// </summary>
		public bool Seen(string status) => seen.ContainsKey(status);
		public void Dispose() => ws.Close();
	}
}
