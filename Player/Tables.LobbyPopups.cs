// The lobby popups of missions, inbox, friends, VIP, events, settings, help, jackpot and leaderboard: each prefab's root
// components, and (made now, as the editor saved them) its list counts, the rows of its scroll lists and the
// objects the prefab holds hidden until the code shows them.
using System;
using OneP.InfinityScrollView;
using UnityEngine;
using UnityEngine.UI;

public static partial class Tables
{
	static void RegisterLobbyPopups()
	{
		Popup<Mission_Panel>("Prefabs/Popup/Mission_Panel");
		var mission = Popup<MissionItem>("Prefabs/Popup/MissionItem");
		PopupFill(mission, ("IconImageList", 14), ("IconTextList", 14), ("GiftIconList", 3), ("Accept_ButtonList", 2));
		foreach (var g in mission.Accept_ButtonList) g.GetComponent<Button>();
		mission.Accept_ButtonList[1].SetActive(false);
		mission.Complete_Button.SetActive(false);

		// Inbox (lobby "_test" path; the tables and the older lobby load the other): one row template. The code only
		// ever shows the OK button (a sent gift's record) by leaving it as the prefab holds it.
		foreach (var path in new[] { "Prefabs/Popup/InBox_Panel_test", "Prefabs/Popup/InBox_Panel" })
		{
			var inbox = Popup<InBox_Panel>(path);
			var row = ScrollRow<InBoxItem>(inbox.verticleScroll_Notice, "InBoxPanel", inbox);
			Engine.Fill(row, "ButtonList", 5);
			string[] tags = { "ACCEPT_BUTTON", "OPEN_BUTTON", "REPLY_BUTTON", "RECEIVE_BUTTON", "OK_BUTTON" };
			for (int i = 0; i < tags.Length; i++)
			{
				row.ButtonList[i].name = row.ButtonList[i].tag = tags[i];
				row.ButtonList[i].GetComponent<Button>();
				row.ButtonList[i].SetActive(tags[i] == "OK_BUTTON");
			}
		}
		Popup<CheckMessagePopup>("Prefabs/Popup/CheckMessage_Panel");
		Popup<SendMessagePopup>("Prefabs/Popup/SendMessage_Panel").BlockImage.SetActive(false);
		Popup<SendChipPopup>("Prefabs/Popup/SendChip_Panel").BlockImage.SetActive(false);
		// The older lobby's message list: no code reads its root; it holds GeneralMessage rows.
		var messages = Popup("Prefabs/Popup/Message_Panel").transform.Find("List");
		for (int i = 0; i < 2; i++) messages.Find("GeneralMessage" + i).GetComponent<GeneralMessage>();

		// Friends: the two scroll lists (friends/favourites, blocks) under ListPanel, each with its row template.
		foreach (var path in new[] { "Prefabs/Popup/Friend_Panel_Test", "Prefabs/Popup/Friend_Panel" })
		{
			var friends = Popup<FriendPopup>(path);
			Engine.Fill(friends, "OnOffSprite", 2);
			foreach (var scroll in new[] { friends.verticleScroll, friends.blockverticleScroll })
			{
				scroll.transform.SetParent(friends.ListPanel.transform, false);
				var row = ScrollRow<FriendItem>(scroll, "FriendPopup", friends);
				Engine.Fill(row, "OnOffSprite", 2);
				// A block row shows the player and the unblock button only; a friend row all but that button.
				if (scroll == friends.verticleScroll) row.UnblockButton.SetActive(false);
				else foreach (var g in new[] { row.ItemFavoriteImage, row.FavoriteButton, row.DateText, row.ChipText, row.LuckyBoxButton, row.MessageButton, row.FriendImage }) g.SetActive(false);
				scroll.gameObject.SetActive(false);
			}
		}

		var vip = Popup<VipPopup>("Prefabs/Popup/VIP_Panel");
		PopupFill(vip, ("VIPIconList", 6), ("VipPointsRequiredList", 6), ("ExpirationDateList", 6), ("ExtraBonusChipList", 6),
			("BonusChipsTimeList", 6), ("BonusChipsLimitList", 6), ("LoginBonusCouponList", 6), ("LoginVipPointList", 6));
		var reward = Popup<VipRewardPopup>("Prefabs/Popup/VipReward_Panel");
		Engine.Fill(reward, "vipRewardList", 3);
		foreach (var item in reward.vipRewardList) item.transform.SetParent(reward.RewardPanel.transform, false);
		PopupFill(Popup<VipRewardRegistPopup>("Prefabs/Popup/VipRewardRegist_Popup"), ("ButtonList", 3), ("ButtonRadioList", 2), ("ButtonTextList", 3));
		PopupFill(Popup<UpgradePopup>("Prefabs/Popup/Upgrade_Panel"), ("ImageList", 5));

		var banner = Popup<EventPopup>("Prefabs/Popup/EventPopup");
		banner.EventImage.gameObject.SetActive(false);
		banner.BottomImage.SetActive(false);
		var events = Popup<OpenEvent_Panel>("Prefabs/Popup/OpenEvent_Panel");
		PopupFill(events, ("TabList", 3), ("TabTextList", 3), ("EventPanelList", 3), ("Panel_02_GetLoadImageList", 3), ("Panel_02_GetLoadSpriteList", 2),
			("Panel_03_CoinList", 20));
		UnityEngine.Object.DestroyImmediate(events.Canvas);    // Awake finds the scene's Canvas
		events.Panel_02_slider.maxValue = 180000;
		foreach (var g in events.Panel_03_CoinList) g.SetActive(false);
		foreach (var g in new[] { events.Panel_01_Submit_Button, events.Panel_01_Complete_Button, events.Panel_03_SubmitButton, events.Panel_03_CompleteButton, events.Panel_03_CompleteImage })
			g.SetActive(false);
		PopupFill(Popup<EventRegistPopup>("Prefabs/Popup/EventRegist_Popup"), ("ButtonList", 3), ("ButtonRadioList", 2), ("ButtonTextList", 3));

		// Settings; the Q&A form (QandAPopup, which no code opens) is taken to sit inside it.
		Popup<SettingPopup>("Prefabs/Popup/Setting_Panel").transform.Find("QandA_Panel").GetComponent<QandAPopup>();
		var tutorial = Popup<New_TutorialPopup>("Prefabs/Popup/New_Tutorial_Panel");
		PopupFill(tutorial, ("TabList", 3), ("TabText", 3), ("GameUIList", 3), ("GameRoomList", 3), ("MissionRoomList", 3));
		foreach (var (list, parent) in new[] { (tutorial.GameUIList, tutorial.GameUIListParent), (tutorial.GameRoomList, tutorial.GameRoomListParent), (tutorial.MissionRoomList, tutorial.MissionRoomListParent) })
			foreach (var g in list) { g.transform.SetParent(parent, false); g.SetActive(false); }
		Popup<JackpotPopup>("Prefabs/Popup/Jackpot_Panel");

		// Leaderboard: two board tabs (each title on its tab) and ten ranker rows, rank 1 first.
		var board = Popup<LeaderBoard_Panel>("Prefabs/Popup/LeaderBoard_Panel");
		PopupFill(board, ("TabList", 2), ("TabTextList", 2), ("RankerList", 10));
		for (int i = 0; i < board.TabList.Length; i++) board.TabTextList[i].transform.SetParent(board.TabList[i].transform, false);
	}

	/// <summary>A prefab's root (path -> components), made now so that the editor's values can be set on it.</summary>
	static GameObject Popup(string path, params Type[] types)
	{
		Engine.Prefabs[path] = types;
		return Resources.Load<GameObject>(path);
	}

	static T Popup<T>(string path) where T : Component => Popup(path, typeof(T)).GetComponent<T>();

	static void PopupFill(Component c, params (string field, int count)[] fields)
	{
		foreach (var (field, count) in fields) Engine.Fill(c, field, count);
	}

	/// <summary>The row template of a scroll list (its prefab object with the row component), pointing back at the popup.</summary>
	static T ScrollRow<T>(InfinityScrollView scroll, string popupField, Component popup) where T : InfinityBaseItem
	{
		var row = scroll.prefab.GetComponent<T>();
		UnityEngine.Object.DestroyImmediate(row.transform.Find(popupField).gameObject);    // the child made for the field
		typeof(T).GetField(popupField).SetValue(row, popup);
		return row;
	}
}
