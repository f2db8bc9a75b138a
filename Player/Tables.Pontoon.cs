// Scene "Pontoon" (the blackjack-style game) and its prefabs.
using System;
using System.Linq;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Service;
using UnityEngine;
using UnityEngine.UI;

public static partial class Tables
{
	/// <summary>
	/// Besides the scene, three prefab paths get their root components directly, without loading
	/// them now, unlike the lobby tables' prefab helpers.
	/// </summary>
	static void RegisterPontoon()
	{
		Engine.Scenes["Pontoon"] = Pontoon;
		Engine.Prefabs["Prefabs/Game/ChattingMessage_Text"] = new[] { typeof(Text) };
		Engine.Prefabs["Game/DirtyLookEmoji"] = new[] { typeof(Animation) };
		Engine.Prefabs["Game/SlipperEmoji"] = new[] { typeof(Animation) };
	}

	/// <summary>
	/// The order of these values sets the order of ChipList, the chip names ("Chip_10" and so on)
	/// and the sprite paths ("Pontoon/chip_10"). The seven values size ChipList.
	/// </summary>
	static readonly string[] PChipValues = { "10", "50", "100", "500", "1000", "2000", "10000" };

	/// <summary>
	/// The chairs are made before PontoonManager so its ChairList can be replaced. The agent's
	/// object fields are cleared before pontoonManager and bettingManager are set.
	/// </summary>
	static void Pontoon()
	{
		Master();
		var canvas = Engine.Placeholder("Canvas", typeof(Canvas));
		Engine.Placeholder("@ObjectPool");
		Engine.Placeholder("GameService", typeof(GameService));
		var agent = Engine.Placeholder("PGameAgent", typeof(PGameAgent)).GetComponent<PGameAgent>();
		// Enumerable.Range(1, 5) yields 1 through 5, which makes Chair_1 to Chair_5.
		var chairs = Enumerable.Range(1, 5).Select(n => PChair(n)).ToArray();
		var go = Engine.Placeholder("PontoonManager", typeof(PontoonManager), typeof(BettingManager));
		var pm = go.GetComponent<PontoonManager>();
		var bm = go.GetComponent<BettingManager>();
		// The agent's scene references are handed over by PontoonManager.Awake; in the editor they are empty.
		foreach (var f in typeof(PGameAgent).GetFields().Where(f => typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))) f.SetValue(agent, null);
		// These two assignments come after the loop that nulls every Object-typed field of
		// PGameAgent. Placed before it, they would be cleared again.
		agent.pontoonManager = pm;
		agent.bettingManager = bm;

		pm.Canvas = canvas;
		// The chairs already in ChairList are destroyed before the array is replaced with the five
		// chairs built above.
		foreach (var g in pm.ChairList) UnityEngine.Object.DestroyImmediate(g);
		pm.ChairList = chairs.Select(c => c.gameObject).ToArray();
		// There are thirteen ranks times four suits, 52 names in rank order ("AS", "AD", "AH",
		// "AC", "2S"…), plus "back", for 53 cards. Each sprite is loaded from "Pontoon/Card/" plus
		// the name.
		pm.cards = (from r in "A23456789TJQK" from s in "SDHC" select r + "" + s).Append("back")
			.Select(c => new PontoonManager.Card { name = c, sprite = Resources.Load<Sprite>("Pontoon/Card/" + c) }).ToArray();
		pm.ChipPrefab = PPrefab("Chip", typeof(Image));
		pm.ChipSetPrefab = PChipSet(PPrefab("ChipSet", typeof(ChipSet)).GetComponent<ChipSet>()).gameObject;
		pm.ChipBundlePrefab = PBundle(PPrefab("ChipBundle", typeof(ChipBundle)).GetComponent<ChipBundle>(), P_CHIPBUNDLE_TYPE.NONE).gameObject;
		pm.CardPrefab = PPrefab("Card", typeof(Image));
		pm.CardSetPrefab = PCardSet(PPrefab("CardSet", typeof(CardSet)).GetComponent<CardSet>(), P_CARDSET_TYPE.GENERAL).gameObject;
		pm.DealerChipSetPrefab = PChipSet(PPrefab("DealerChipSet", typeof(ChipSet)).GetComponent<ChipSet>()).gameObject;
		pm.DumpCardAnim = PPrefab("DumpCardAnim", typeof(Image), typeof(Animation));
		// The dealer's hand and chip stack are scene objects, not pool templates, so they are set
		// up in place.
		PCardSet(pm.DealerCard, P_CARDSET_TYPE.DEALER);
		PBundle(pm.DealerChip, P_CHIPBUNDLE_TYPE.NONE);

		// The play bar's order is surrender, double, split, stay, hit.
		pm.PlayButtonList = new[] { pm.SurrenderButton, pm.DoubleButton, pm.SplitButton, pm.StayButton, pm.HitButton }.Select(b => b.gameObject).ToArray();
		foreach (var b in pm.PlayButtonList) b.GetComponent<Button>().interactable = false;    // the play bar starts off
		pm.BetButtonList = new[] { pm.StandUpButton, pm.ClearBetButton, pm.RebetButton, pm.DealButton }.Select(b => b.gameObject).ToArray();
		PWire(pm.HitButton, pm.Hit_Act); PWire(pm.StayButton, pm.Stay_Act); PWire(pm.DoubleButton, pm.Double_Act);
		PWire(pm.SplitButton, pm.Split_Act); PWire(pm.SurrenderButton, pm.Surrender_Act); PWire(pm.StandUpButton, pm.Stand_Act);
		PWire(pm.ClearBetButton, bm.ClearBet); PWire(pm.RebetButton, bm.Rebet); PWire(pm.DealButton, bm.DealAct);
		// The deal effect button and the deal button both call DealAct.
		PWire(pm.DealEffectButton.GetComponent<Button>(), bm.DealAct); PWire(pm.DealReadyButton.GetComponent<Button>(), bm.DealCancelAct);
		Engine.Fill(pm, "Menus", 5);
		// Zip pairs the five menu entries with five names; Menus[0] becomes "MenuButton".
		foreach (var (b, name) in pm.Menus.Zip(new[] { "MenuButton", "LeaveButton", "TableButton", "ShopButton", "SettingButton" })) b.name = name;
		PWire(pm.Menus[0], () => pm.MenuButtonClick()); PWire(pm.Menus[1], pm.LeaveButton); PWire(pm.Menus[2], pm.TableButton);
		PWire(pm.Menus[3], pm.ShopButton); PWire(pm.Menus[4], pm.SettingButton);
		Engine.Fill(pm, "Emoticons", 7);
		// Emoticons[1] to [6] get numbers 3 to 8 (the index after Skip plus 3); the dirty-look and
		// slipper buttons get 12 and 13. Emoticons[0] has no sprite set and is only wired at 561.
		// For example, Emoticons[1] loads "Game/btn_emoji_n3".
		var emoji = pm.Emoticons.Skip(1).Select((b, i) => (b, n: i + 3)).Append((pm.DirtyLookEmoticon, 12)).Append((pm.SlipperEmoticon, 13));
		foreach (var (b, n) in emoji)
		{
			// The result is dropped; the call is made only for what GetComponent does to the
			// button.
			b.gameObject.GetComponent<EmoticonDrag>();
			b.GetComponent<Image>().sprite = Resources.Load<Sprite>("Game/btn_emoji_n" + n);
		}
		PWire(pm.Emoticons[0], () => pm.EmoticonButtonClick());

		Engine.Fill(pm, "InsuranceChipAreaList", 5);
		Engine.Fill(pm, "InsuranceChipList", 5);
		// Each of the five insurance chip stacks becomes an INSURANCE bundle.
		foreach (var b in pm.InsuranceChipList) PBundle(b, P_CHIPBUNDLE_TYPE.INSURANCE);
		var ins = pm.InsurancePanel;
		foreach (var f in new[] { "Insurance_Object", "YesButtonList", "NoButtonList", "UserInfoList" }) Engine.Fill(ins, f, 5);
		for (int i = 0; i < 5; i++)
		{
			// n is declared inside the loop, so each listener keeps its own seat number. A lambda
			// capturing i would see 5 after the loop ends.
			int n = i + 1;
			// Seats are named "Insurance_1" to "Insurance_5". Each seat's yes and no buttons and
			// its user info are moved under its object.
			ins.Insurance_Object[i].name = "Insurance_" + n;
			ins.Insurance_Object[i].SetActive(false);
			foreach (var g in new[] { ins.YesButtonList[i], ins.NoButtonList[i], ins.UserInfoList[i].gameObject }) g.transform.SetParent(ins.Insurance_Object[i].transform, false);
			PWire(ins.YesButtonList[i].GetComponent<Button>(), () => ins.YesInsuranceButton(n));
			PWire(ins.NoButtonList[i].GetComponent<Button>(), () => ins.InActiveInsuranceButton(n));
		}

		var tables = pm.TableListPanel.GetComponent<TableListPanel>();
		foreach (var f in new[] { "TableList", "TableIdList", "TableON_List", "TableOFF_List" }) Engine.Fill(tables, f, 4);
		for (int i = 0; i < 4; i++)
		{
			// label is a per-iteration copy, so each table button moves to its own label.
			var label = tables.TableIdList[i];
			label.transform.SetParent(tables.TableList[i].transform, false);
			PWire(tables.TableList[i].GetComponent<Button>(), () => tables.MoveTable(label));
		}
		pm.PlaceYourBet.GetComponent<PlaceYourBetPanel>();
		foreach (var a in new[] { pm.PontoonAnim, pm.SixCardAnim, pm.LuckySevenAnim })
		{
			var anim = a.GetComponent<PontoonAnimation>();
			// Each animation waits 0.3 seconds per phase and 1 second at the end.
			anim.LaurelTime = anim.CardTime = anim.BGTime = anim.BGWaitTime = anim.PontoonTime = 0.3f; anim.DoneTime = 1f;
		}
		// All these panels and animations start hidden, including the insurance panel.
		foreach (var g in new[] { pm.PlaceYourBet, pm.NoMoreBet, pm.PlayNowPanel, pm.TableListPanel, ins.gameObject, pm.NoticeText.gameObject, pm.PontoonAnim, pm.SixCardAnim, pm.LuckySevenAnim })
			g.SetActive(false);

		// The chip bar: a chip per value, named "Chip_<value>", each with its cover and value images.
		bm.chips = PChipValues.Select(v => new BettingManager.Chip { name = v, sprite = Resources.Load<Sprite>("Pontoon/chip_" + v) }).ToArray();
		// ChipList gets one chip per value, seven in all.
		Engine.Fill(bm, "ChipList", PChipValues.Length);
		for (int i = 0; i < PChipValues.Length; i++)
		{
			// chip is declared in the loop, so each button's listener selects its own chip.
			var chip = bm.ChipList[i];
			chip.name = "Chip_" + PChipValues[i];
			chip.transform.SetParent(bm.ListParentObject.transform, false);
			PWire(chip.GetComponent<Button>(), () => bm.SelectChip(chip));
		}
		// Each chip needs "InActive_Cover" and "Value_OFF_Image" children, kept in the same order
		// as ChipList.
		bm.ChipInActiveCover = bm.ChipList.Select(c => c.transform.Find("InActive_Cover").gameObject).ToArray();
		bm.ChipValueOFF = bm.ChipList.Select(c => c.transform.Find("Value_OFF_Image").gameObject).ToArray();
		Engine.Fill(bm, "ArrowList", 2);
		// ArrowList[0] is wired to the left action and ArrowList[1] to the right.
		PWire(bm.ArrowList[0], bm.LeftButton); PWire(bm.ArrowList[1], bm.RightButton);

		foreach (var c in chairs)
		{
			// IndexOf plus one gives seat numbers 1 to 5, matching Chair_n. Chair_3's bet area,
			// for example, calls Bet("BET_3").
			int n = Array.IndexOf(chairs, c) + 1;
			PWire(c.SitArea.GetComponent<Button>(), () => pm.Sit_Act(n));
			PWire(c.BetArea.GetComponent<Button>(), () => bm.Bet("BET_" + n));
			PWire(c.PairArea.GetComponent<Button>(), () => bm.Bet("PAIR_" + n));
			PWire(c.MAX_Button.GetComponent<Button>(), () => bm.MaxBet("MAX_" + n));
			PWire(c.DOUBLE_Button.GetComponent<Button>(), () => bm.DoubleBet("DOUBLE_" + n));
		}

		Sounds("button", "EC_Join", "EC_Sit", "EC_ChipThrow", "EC_ChipBring", "EC_GameStart", "EC_ShufflePick", "EC_Shuffle", "EC_MyTurn", "Bust", "bigWin",
			"Insurance", "EC_EmoticonMove", "VC_Angry", "VC_Hul", "VC_Sad", "VC_Smile", "VC_Lovely");
		var chat = Engine.Placeholder("ChattingManager", typeof(ChattingManager)).GetComponent<ChattingManager>();
		// The chat panel opens at (0, 0) and closes at (0, -200).
		chat.OpenPosVec = new Vector2(0, 0); chat.ClosePosVec = new Vector2(0, -200);
		PWire(chat.OpenPanel.GetComponent<Button>(), chat.ChatPanelOpen);
		PWire(chat.ClosePanel.GetComponent<Button>(), chat.ChatPanelClose);
		// The close button, message box, background and last-message text all start off, leaving
		// the open button to show the chat.
		chat.ClosePanel.SetActive(false); chat.ChattingMessageBoxPanel.SetActive(false); chat.BackgroundPanel.SetActive(false); chat.LastChatMessageText.SetActive(false);
	}

	/// <summary>A seat: "Chair_n" with its card hands (one plain, two split), bet, pair and double chip stacks.</summary>
	static Chair PChair(int n)
	{
		var c = Engine.Placeholder("Chair_" + n, typeof(Chair), typeof(EmoticonDrop)).GetComponent<Chair>();
		// Each of these seven arrays is sized to three, one entry for the plain hand and one for
		// each split hand.
		foreach (var f in new[] { "CardArea", "DoubleBetArea_01", "DoubleBetArea_02", "BetChip", "DoubleBetChip_01", "DoubleBetChip_02", "Card" }) Engine.Fill(c, f, 3);
		foreach (var b in c.BetChip.Append(c.PairChip)) PBundle(b, P_CHIPBUNDLE_TYPE.NONE);
		// The double-bet stacks (three under each of the two double areas) are DOUBLE bundles.
		foreach (var b in c.DoubleBetChip_01.Concat(c.DoubleBetChip_02)) PBundle(b, P_CHIPBUNDLE_TYPE.DOUBLE);
		// Card[0] is the plain hand; Card[1] and Card[2] are SPLIT hands.
		for (int i = 0; i < 3; i++) PCardSet(c.Card[i], i == 0 ? P_CARDSET_TYPE.GENERAL : P_CARDSET_TYPE.SPLIT);
		// As laid out in the scene: the player's details under the info panel, the stacks and hands in their areas.
		foreach (var g in new[] { c.UserPhotoArea, c.UserImage.gameObject, c.UserIdText.gameObject, c.UserNameText.gameObject, c.UserChipText.gameObject })
			g.transform.SetParent(c.UserInfoObejct.transform, false);
		for (int i = 0; i < 3; i++)
		{
			c.BetChip[i].transform.SetParent(c.BetArea.transform, false);
			c.Card[i].transform.SetParent(c.CardArea[i].transform, false);
			c.DoubleBetChip_01[i].transform.SetParent(c.DoubleBetArea_01[i].transform, false);
			c.DoubleBetChip_02[i].transform.SetParent(c.DoubleBetArea_02[i].transform, false);
			// The second double areas are grouped under DoubleBetArea_02_Object, so that object
			// shows or hides all three at once.
			c.DoubleBetArea_02[i].transform.SetParent(c.DoubleBetArea_02_Object.transform, false);
		}
		c.PairChip.transform.SetParent(c.PairArea.transform, false);
		// PairChip goes under PairArea first, and PairArea then goes under BetArea, so the pair
		// chip moves with the bet area.
		c.PairArea.transform.SetParent(c.BetArea.transform, false);
		var arrow = c.BetAnimation.GetComponent<BetArrow>();
		// The bet arrow's end position is 20 and its speed 0.5.
		arrow.EndPos = 20; arrow.Speed = 0.5f;
		return c;
	}

	/// <summary>A prefab the scene refers to: an inactive object the pool copies.</summary>
	static GameObject PPrefab(string name, params Type[] types)
	{
		var g = Engine.Placeholder(name, types);
		// The template stays inactive, so only the copies made from it are shown.
		g.SetActive(false);
		return g;
	}

	static ChipSet PChipSet(ChipSet s)
	{
		// Each chip set gets ten chips; its point text and owner image are moved under their
		// holder objects.
		Engine.Fill(s, "ChipList", 10);
		s.ChipPointText.transform.SetParent(s.ChipPointObject.transform, false);
		s.OwnerImage.transform.SetParent(s.PhotoObject.transform, false);
		return s;
	}

	static ChipBundle PBundle(ChipBundle b, P_CHIPBUNDLE_TYPE type)
	{
		b.type = type;
		// Each bundle holds five chip sets of ten chips, 50 chip objects in all.
		Engine.Fill(b, "ChipSetList", 5);
		foreach (var s in b.ChipSetList) PChipSet(s);
		return b;
	}

	static CardSet PCardSet(CardSet s, P_CARDSET_TYPE type)
	{
		s.Type = type;
		// A hand holds up to ten cards.
		Engine.Fill(s, "CardList", 10);
		s.Sum_BG.transform.SetParent(s.CardPointObject.transform, false);
		s.Sum_LightBG.transform.SetParent(s.CardPointObject.transform, false);
		s.SumText.transform.SetParent(s.Sum_BG.transform, false);
		// Only direct children are switched off. Sum_BG, Sum_LightBG and SumText were moved under
		// CardPointObject before this loop, so they keep their own active flags.
		foreach (Transform t in s.transform) t.gameObject.SetActive(false);
		return s;
	}

	/// <summary>
	/// This adds to the button's existing click listeners.
	/// </summary>
	static void PWire(Button b, UnityEngine.Events.UnityAction a) => b.onClick.AddListener(a);
}
