// Scene "Room" (the three-seat rummy game) and its prefabs.
using System;
using System.Linq;
using System.Reflection;
using Com.Selreria.Casino.Service;
using UnityEngine;
using UnityEngine.UI;

public static partial class Tables
{
	/// <summary>
	/// Maps the scene name to Room, which builds the scene, and records each prefab's component
	/// list in Engine.Prefabs, keyed by its Resources path.
	/// </summary>
	static void RegisterRoom()
	{
		Engine.Scenes["Room"] = Room;
		// Cards and chips carry the tags by which the Room code finds their instances.
		RoomPrefab("Prefabs/Game/DeckCard", "DeckCard", typeof(Image), typeof(Button), typeof(CanvasGroup));
		RoomPrefab("Prefabs/Game/DeckCard_Panel", "DeckCardPanel", typeof(Image));
		RoomPrefab("Prefabs/Game/DumpCard_Panel", "DumpCardPanel", typeof(Image));
		// Seven chip prefabs, all tagged "Chip"; the path suffix is the bet value, the same text
		// Helper.GetBetChipCount and GetResultChipCount give as chipKind for a table bet of 10,
		// 50, …, 10000.
		foreach (var bet in new[] { 10, 50, 100, 500, 1000, 5000, 10000 }) RoomPrefab("Prefabs/Game/chip_" + bet, "Chip", typeof(Image));
		RoomPrefab("Prefabs/Game/HandCard", null, typeof(Image), typeof(Button));
		RoomPrefab("Prefabs/Game/PlayerHandCard", null, typeof(Image), typeof(Button), typeof(CanvasGroup));
		RoomPrefab("Prefabs/Game/ResultCard", null, typeof(Image), typeof(Button));    // GameInit clears result cards by their buttons
		RoomPrefab("Prefabs/Game/ChattingMessage_Text", null, typeof(Text));
		RoomPrefab("Prefabs/Game/PotChipListItem_Panel", null, typeof(PotListItem));
		RoomPrefab("Game/DirtyLookEmoji", null, typeof(DirtyLookEmoji));
		RoomPrefab("Game/SlipperEmoji", null, typeof(SlipperEmoji));
		// RoomPrefab returns the loaded prefab asset, so the three ImageList entries are filled on
		// the asset and not on an instance.
		Engine.Fill(RoomPrefab("Prefabs/Popup/Mission_Tutorial_Panel", null, typeof(Image), typeof(MissionTutorialPopup)).GetComponent<MissionTutorialPopup>(), "ImageList", 3);
	}

	/// <summary>
	/// Records the component types under the path, then loads the prefab and sets its tag; a null
	/// tag keeps the prefab's own tag.
	/// </summary>
	static GameObject RoomPrefab(string path, string tag, params Type[] types)
	{
		Engine.Prefabs[path] = types;
		var prefab = Resources.Load<GameObject>(path);
		if (tag != null) prefab.tag = tag;
		return prefab;
	}

	/// <summary>
	/// Master runs first so the shared MasterAgent exists; RoomManager gets the Canvas and
	/// GameService before its panels are set up, because the GameAgent copy further down reads
	/// RoomManager's fields as they stand at that point.
	/// </summary>
	static void Room()
	{
		Master();
		var canvas = Engine.Placeholder("Canvas", typeof(Canvas));
		var service = Engine.Placeholder("GameService", typeof(GameService)).GetComponent<GameService>();
		var rm = Engine.Placeholder("RoomManager", typeof(Canvas), typeof(RoomManager)).GetComponent<RoomManager>();
		rm.Canvas = canvas;
		rm.Service = service;

		// The seats: LEFT is chair 1, RIGHT chair 2, CENTER chair 3 (PLAYER_POSITION); an empty seat shows its Sit button only.
		var seats = new[] { (rm.LeftUserPanel, 1), (rm.RightUserPanel, 2), (rm.CenterUserPanel, 3) };
		// For each seat: add the drop handlers, hide every profile child but the Sit button, tag
		// that button "SIT_<chair>" and store it in the matching RoomManager field; e.g. chair 2
		// gives tag "SIT_2" and RightUserSitButton.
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
			// Any chair other than 1 or 2, here only 3, goes to CenterUserSitButton.
			if (chair == 1) rm.LeftUserSitButton = sit; else if (chair == 2) rm.RightUserSitButton = sit; else rm.CenterUserSitButton = sit;
		}
		rm.PlayerMeldPanel.tag = "PlayerMeld";
		rm.PlayerMeldPanel.AddComponent<DropObject>();
		rm.LeftUserMeldPanel.tag = "LeftPlayerMeld";
		rm.RightUserMeldPanel.tag = "RightPlayerMeld";
		rm.DumpPanel.AddComponent<DumpDrop>();
		rm.HandCardPanel.AddComponent<PlayerPanelDrop>();
		rm.DrawButton = rm.MainPanel.transform.Find("Draw_Button").GetComponent<Button>();

		// Buttons and trays: Emoticons[0] and Menus[0] are the toggles; an emoticon is a "btn_<name>" sprite to drag.
		Engine.Fill(rm, "Menus", 6);
		rm.Emoticons = new Button[12];
		// Index 0 is the toggle, with no sprite and no drag component; indices 1 to 11 get sprite
		// "Game/btn_emoji_n<i>" and EmoticonDrag (i = 5 gives "Game/btn_emoji_n5"). The two
		// special emoticons continue the sprite numbering at 12 and 13.
		for (int i = 0; i < rm.Emoticons.Length; i++) rm.Emoticons[i] = i == 0 ? Dragged(rm.transform, "Emoticons0") : Dragged(rm.transform, "Emoticons" + i, "Game/btn_emoji_n" + i, typeof(EmoticonDrag));
		rm.DirtyLookEmoticon = Dragged(rm.transform, "DirtyLookEmoticon", "Game/btn_emoji_n12", typeof(EmoticonDrag));
		rm.SlipperEmoticon = Dragged(rm.transform, "SlipperEmoticon", "Game/btn_emoji_n13", typeof(EmoticonDrag));
		Engine.Fill(rm, "HitterWinText", 6);
		string[] effects = { "WIN", "TONGITWIN", "DRAW", "BURN", "WINSTREAK", "FIGHT", "FOLD", "BIGPOTWIN_10", "BIGPOTWIN_50", "BIGPOTWIN_100",
			"BIGPOTWIN_500", "BIGPOTWIN_1000", "BIGPOTWIN_2000", "BIGPOTWIN_10000" };
		// Each effect name needs a child at "Effects/<name>" under RoomManager, since .gameObject
		// is read straight from the Find result.
		rm.effects = Array.ConvertAll(effects, n => new RoomManager.Effect { name = n, effect = rm.transform.Find("Effects/" + n).gameObject });

		// Panels that the table opens itself.
		var items = rm.TableItemPanel.GetComponent<TableItemPopup>();
		Engine.Fill(items, "GiftItemList", 6);
		// Gift images get TableItemDrag and no sprite; the seats' TableItemDrop tells them from
		// emoticons by that component.
		foreach (var item in items.GiftItemList) Dragged(item.transform, "Gift_Image", null, typeof(TableItemDrag));
		var info = rm.RoomInfoPanel.GetComponent<RoomInfoBoxPopup>();
		// Each of the six lists gets three entries, one per chair.
		foreach (var list in new[] { "SeatList", "UserImage", "UserNameText", "WinCountText", "LostCountText", "ChipText" }) Engine.Fill(info, list, 3);
		info.SpectatorTemplate = info.transform.Find("Spectator_List/Spectator_Item").GetComponent<SpectatorItem>();
		rm.PotInfoPanel.GetComponent<PotInfoPanel>();
		var mission = rm.Mission.GetComponent<MissionPopup>();
		Engine.Fill(mission, "Cards", 5);
		Engine.Fill(mission, "MultiFlyList", 8);
		rm.MissionResult.GetComponent<MissionResultPopup>();
		// Hides every listed panel until the code opens it; mission.Cards is appended, so the Fill
		// of "Cards" above must run before this.
		foreach (var off in new GameObject[] { rm.DealerPanel, rm.DrawActionPanel, rm.HitterWinPanel, rm.SortPanel, rm.BlockPanel, rm.NetworkPanel, rm.ClockPanel,
			rm.LoadingPanel, rm.PotInfoPanel, rm.RoomInfoPanel, rm.DrawImage, rm.HitterWinTextPanel, rm.WinStreakPanel, rm.BigGestWinPanel, rm.WinPanel,
			rm.LosePanel, rm.CoinButton, rm.MangoButton, rm.BonusPanel, rm.BonusPanelBackImage, rm.ResultChipPanel, rm.LeftResultPanel, rm.RightResultPanel,
			rm.CenterResultPanel, rm.TableItemPanel, rm.BackgroundActiveImage, rm.BetButton.gameObject, rm.DrawButton.gameObject,
			rm.SuitSortButton.gameObject, rm.NumberSortButton.gameObject, rm.Warning_Text.gameObject, mission.CompleteObejct, mission.FailedObject }.Concat(mission.Cards))
			off.SetActive(false);

		// GameAgent's panels are RoomManager's (RoomManager.Awake hands them over; the editor left them unset).
		var agent = Engine.Placeholder("GameAgent", typeof(GameAgent)).GetComponent<GameAgent>();
		// Copies each public GameAgent field from the RoomManager field of the same name, ignoring
		// case, only when the types match; GameAgent's ChattingPanel is read from RoomManager's
		// ChattiongPanel.
		foreach (var f in typeof(GameAgent).GetFields())
		{
			var from = typeof(RoomManager).GetField(f.Name == "ChattingPanel" ? "ChattiongPanel" : f.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (from != null && from.FieldType == f.FieldType) f.SetValue(agent, from.GetValue(rm));
		}

		var chat = Engine.Placeholder("ChattingManager", typeof(ChattingManager)).GetComponent<ChattingManager>();
		foreach (var off in new[] { chat.ClosePanel, chat.ChattingMessageBoxPanel, chat.BackgroundPanel, chat.LastChatMessageText }) off.SetActive(false);
		// Both managers end up pointing at the chat manager's panel, replacing the ChattingPanel
		// value copied in the loop above.
		rm.ChattiongPanel = agent.ChattingPanel = chat.ChattingPanel;
	}

	/// <summary>A thing to drag (an emoticon, a table item): a plain object, not a placeholder, since the seats' drop
	/// handlers tell emoticons from table items by which drag component the object has.</summary>
	static Button Dragged(Transform parent, string name, string sprite = null, Type drag = null)
	{
		// Parented with worldPositionStays false so it takes local values under parent; with no
		// sprite path the Image sprite stays null, and the drag type is added only when given.
		var g = new GameObject(name);
		g.transform.SetParent(parent, false);
		g.AddComponent<Image>().sprite = sprite == null ? null : Resources.Load<Sprite>(sprite);
		g.AddComponent<CanvasGroup>();
		if (drag != null) g.AddComponent(drag);
		return g.AddComponent<Button>();
	}
}
