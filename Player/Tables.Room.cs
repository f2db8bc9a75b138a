// Scene "Room" (the three-seat rummy game) and its prefabs.
using System;
using System.Reflection;
using Com.Selreria.Casino.Service;
using UnityEngine;
using UnityEngine.UI;

public static partial class Tables
{
	static void RegisterRoom()
	{
		Engine.Scenes["Room"] = Room;
		Engine.Prefabs["Prefabs/Game/DeckCard"] = new[] { typeof(Image), typeof(Button), typeof(CanvasGroup) };
		Engine.Prefabs["Prefabs/Game/DeckCard_Panel"] = new[] { typeof(Image) };
		Engine.Prefabs["Prefabs/Game/DumpCard_Panel"] = new[] { typeof(Image) };
		Engine.Prefabs["Prefabs/Game/HandCard"] = new[] { typeof(Image), typeof(Button) };
		Engine.Prefabs["Prefabs/Game/PlayerHandCard"] = new[] { typeof(Image), typeof(Button), typeof(CanvasGroup) };
		Engine.Prefabs["Prefabs/Game/ResultCard"] = new[] { typeof(Image) };
		Engine.Prefabs["Prefabs/Game/ChattingMessage_Text"] = new[] { typeof(Text) };
		Engine.Prefabs["Prefabs/Game/PotChipListItem_Panel"] = new[] { typeof(PotListItem) };
		Engine.Prefabs["Prefabs/Particle/ChipChange"] = new[] { typeof(Text), typeof(Outline) };
		Engine.Prefabs["Game/DirtyLookEmoji"] = new[] { typeof(DirtyLookEmoji) };
		Engine.Prefabs["Game/SlipperEmoji"] = new[] { typeof(SlipperEmoji) };
		foreach (var bet in new[] { 10, 50, 100, 500, 1000, 5000, 10000 }) Engine.Prefabs["Prefabs/Game/chip_" + bet] = new[] { typeof(Image) };
	}

	// The tags the prefabs carry, by which the Room code finds their instances.
	static readonly (string path, string tag)[] RoomPrefabTags =
	{
		("Prefabs/Game/DeckCard", "DeckCard"), ("Prefabs/Game/DeckCard_Panel", "DeckCardPanel"), ("Prefabs/Game/DumpCard_Panel", "DumpCardPanel"),
		("Prefabs/Game/chip_10", "Chip"), ("Prefabs/Game/chip_50", "Chip"), ("Prefabs/Game/chip_100", "Chip"), ("Prefabs/Game/chip_500", "Chip"),
		("Prefabs/Game/chip_1000", "Chip"), ("Prefabs/Game/chip_5000", "Chip"), ("Prefabs/Game/chip_10000", "Chip"),
	};

	static void Room()
	{
		Master();
		foreach (var (path, tag) in RoomPrefabTags) Resources.Load<GameObject>(path).tag = tag;
		var canvas = Engine.Placeholder("Canvas", typeof(Canvas));
		var service = Engine.Placeholder("GameService", typeof(GameService)).GetComponent<GameService>();
		var rm = Engine.Placeholder("RoomManager", typeof(Canvas), typeof(RoomManager)).GetComponent<RoomManager>();
		rm.Canvas = canvas;
		rm.Service = service;

		// The seats: LEFT is chair 1, RIGHT chair 2, CENTER chair 3 (PLAYER_POSITION); an empty seat shows its Sit button only.
		var seats = new[] { (rm.LeftUserPanel, 1), (rm.RightUserPanel, 2), (rm.CenterUserPanel, 3) };
		foreach (var (panel, chair) in seats)
		{
			panel.AddComponent<EmoticonDrop>();
			panel.AddComponent<TableItemDrop>();
			var profile = panel.transform.Find("UserProfile_Panel");
			foreach (var name in new[] { "Player_Image", "Timer_Panel", "Status_Panel", "Picture_Panel", "PictureSide_Image", "PlayerBox_Panel", "Winner_Image",
				"Crown_Image", "DrawText_Image", "Gift_Panel", "VIP_Panel", "Race_Image", "Complete_Image" })
				profile.Find(name).gameObject.SetActive(false);
			var sit = profile.Find("Sit_Button").GetComponent<Button>();
			sit.gameObject.tag = "SIT_" + chair;
			if (chair == 1) rm.LeftUserSitButton = sit; else if (chair == 2) rm.RightUserSitButton = sit; else rm.CenterUserSitButton = sit;
		}
		rm.PlayerMeldPanel.tag = "PlayerMeld";
		rm.PlayerMeldPanel.AddComponent<DropObject>();
		rm.LeftUserMeldPanel.tag = "LeftPlayerMeld";
		rm.RightUserMeldPanel.tag = "RightPlayerMeld";
		rm.DumpPanel.AddComponent<DumpDrop>();
		rm.HandCardPanel.AddComponent<PlayerPanelDrop>();
		rm.DrawButton = rm.MainPanel.transform.Find("Draw_Button").GetComponent<Button>();

		// Buttons and trays: emoticons are "btn_<name>" sprites; Emoticons[0] and Menus[0] are the toggles.
		Engine.Fill(rm, "Menus", 6);
		Engine.Fill(rm, "Emoticons", 12);
		for (int i = 1; i < rm.Emoticons.Length; i++) Emoticon(rm.Emoticons[i], "btn_emoji_n" + i);
		Emoticon(rm.DirtyLookEmoticon, "btn_emoji_n12");
		Emoticon(rm.SlipperEmoticon, "btn_emoji_n13");
		Engine.Fill(rm, "HitterWinText", 6);
		string[] effects = { "WIN", "TONGITWIN", "DRAW", "BURN", "WINSTREAK", "FIGHT", "FOLD", "BIGPOTWIN_10", "BIGPOTWIN_50", "BIGPOTWIN_100",
			"BIGPOTWIN_500", "BIGPOTWIN_1000", "BIGPOTWIN_2000", "BIGPOTWIN_10000" };
		rm.effects = Array.ConvertAll(effects, n => new RoomManager.Effect { name = n, effect = rm.transform.Find("Effects/" + n).gameObject });

		// Panels that the table opens itself.
		var items = rm.TableItemPanel.GetComponent<TableItemPopup>();
		Engine.Fill(items, "GiftItemList", 6);
		foreach (var item in items.GiftItemList) item.transform.Find("Gift_Image").gameObject.AddComponent<TableItemDrag>();
		var info = rm.RoomInfoPanel.GetComponent<RoomInfoBoxPopup>();
		foreach (var list in new[] { "SeatList", "UserImage", "UserNameText", "WinCountText", "LostCountText", "ChipText" }) Engine.Fill(info, list, 3);
		info.SpectatorTemplate = info.transform.Find("Spectator_List/Spectator_Item").GetComponent<SpectatorItem>();
		rm.PotInfoPanel.GetComponent<PotInfoPanel>();
		foreach (var off in new GameObject[] { rm.DealerPanel, rm.DrawActionPanel, rm.HitterWinPanel, rm.SortPanel, rm.BlockPanel, rm.NetworkPanel, rm.ClockPanel,
			rm.LoadingPanel, rm.PotInfoPanel, rm.RoomInfoPanel, rm.DrawImage, rm.HitterWinTextPanel, rm.WinStreakPanel, rm.BigGestWinPanel, rm.WinPanel,
			rm.LosePanel, rm.CoinButton, rm.MangoButton, rm.BonusPanel, rm.BonusPanelBackImage, rm.ResultChipPanel, rm.LeftResultPanel, rm.RightResultPanel,
			rm.CenterResultPanel, rm.TableItemPanel, rm.MissionResult, rm.BackgroundActiveImage, rm.BetButton.gameObject, rm.DrawButton.gameObject,
			rm.SuitSortButton.gameObject, rm.NumberSortButton.gameObject, rm.Warning_Text.gameObject })
			off.SetActive(false);

		// GameAgent's panels are RoomManager's (RoomManager.Awake hands them over; the editor left them unset).
		var agent = Engine.Placeholder("GameAgent", typeof(GameAgent)).GetComponent<GameAgent>();
		foreach (var f in typeof(GameAgent).GetFields())
		{
			var from = typeof(RoomManager).GetField(f.Name == "ChattingPanel" ? "ChattiongPanel" : f.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (from != null && from.FieldType == f.FieldType) f.SetValue(agent, from.GetValue(rm));
		}

		var chat = Engine.Placeholder("ChattingManager", typeof(ChattingManager)).GetComponent<ChattingManager>();
		foreach (var off in new[] { chat.ClosePanel, chat.ChattingMessageBoxPanel, chat.BackgroundPanel, chat.LastChatMessageText }) off.SetActive(false);
		rm.ChattiongPanel = agent.ChattingPanel = chat.ChattingPanel;
	}

	static void Emoticon(Button b, string sprite)
	{
		b.GetComponent<Image>().sprite = Resources.Load<Sprite>("Game/" + sprite);
		b.gameObject.AddComponent<EmoticonDrag>();
		b.gameObject.AddComponent<CanvasGroup>();
	}
}
