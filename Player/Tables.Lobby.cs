// The lobby scenes ("NewLobby", the older "Lobby") and the lobby's prefabs.
using System;
using Com.Selreria.Casino.Service;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Tables
{
	static void RegisterLobby()
	{
		// The scene table maps the name that SceneManager.LoadScene receives to this builder. The
		// older "Lobby" scene gets its own entry in RegisterOldLobby.
		Engine.Scenes["NewLobby"] = NewLobby;
		// The prefab entries are added here, including the older lobby's popups, so registering
		// the new lobby also covers the prefabs the older one loads.
		LobbyPrefabs();
	}

	/// <summary>
	/// The order of steps matters. First come the shared objects and sounds, then the manager
	/// placeholders. Their cross references, array counts and hidden panels are set next. The
	/// button listeners are added last, because each one needs the lobby, events, facebook and
	/// bonus objects to exist already.
	/// </summary>
	static void NewLobby()
	{
		Master();
		Sounds(LobbySounds);
		Engine.Placeholder("UnityAdsHelper", typeof(UnityAdsHelper));
		Engine.Placeholder("LoadImageTest", typeof(LoadImageTest));
		var canvas = Engine.Placeholder("Canvas", typeof(Canvas));
		var lobby = Engine.Placeholder("NewLobbyManager", typeof(NewLobbyManager), typeof(NotificationService)).GetComponent<NewLobbyManager>();
		var events = Engine.Placeholder("LobbyEventManager", typeof(LobbyEventManager)).GetComponent<LobbyEventManager>();
		var facebook = Engine.Placeholder("FacebookManager", typeof(FacebookManager)).GetComponent<FacebookManager>();
		var bonus = Engine.Placeholder("BonusChipPanel", typeof(New_BonusChip)).GetComponent<New_BonusChip>();
		// The chained assignment gives both managers the same Canvas object.
		lobby.Canvas = events.Canvas = canvas;
		lobby.FacebookManager = facebook.gameObject;
		lobby.BonusChipPanel = bonus.gameObject;
		lobby.ShopItemInit = Engine.Placeholder("ShopItemInit", typeof(ShopItemInit));
		lobby.FriendRecommendList = Engine.Placeholder("FriendRecommendList", typeof(FriendRecommendPanel));
		lobby.notificationService = lobby.GetComponent<NotificationService>();
		lobby.MegaPhonePanel = null;    // nothing in the lobby reads it; the megaphone is the Megaphone_Panel popup
		// This sizes GradeImageList to six entries.
		Engine.Fill(lobby, "GradeImageList", 6);
		Engine.Fill(lobby, "EventImages", 2);
		lobby.SearchingPanel.GetComponent<SearchingModalPopup>();
		// These three panels start off; the lobby shows them only when its code activates them.
		lobby.SearchingPanel.SetActive(false);
		lobby.LoadingPanel.SetActive(false);
		lobby.VipText.SetActive(false);
		facebook.LobbyManager = lobby.gameObject;
		bonus.Lobby = lobby;
		bonus.RemainTimeTextMinSec.text = "Min";
		// Smart seat: the scene holds the stake popup inactive; its lobby button shows it.
		var seats = Engine.Placeholder("SmartSeat_Panel", typeof(New_SmartSeatPopup));
		var stakes = seats.GetComponent<New_SmartSeatPopup>();
		// This sizes the seat popup's Chips array to seven, so the loop below visits seven chips.
		Engine.Fill(stakes, "Chips", 7);
		// Each chip's "Cover_Image" child must exist, or Find returns null and the SetActive call
		// throws.
		foreach (var chip in stakes.Chips) chip.transform.Find("Cover_Image").gameObject.SetActive(false);
		// With worldPositionStays set to false, the popup keeps its local position and scale under
		// the canvas instead of keeping its world placement.
		seats.transform.SetParent(canvas.transform, false);
		// The popup is hidden after it is parented. Only the SmartSeatButton listener below turns
		// it back on.
		seats.SetActive(false);
		// The lobby's buttons, wired as the editor wired them.
		LobbyButton(lobby.userImage.gameObject, () => events.UserImage_Click(lobby.userIdText));
		LobbyButton(lobby.UserGradeImage.gameObject, events.GradeIcon_Click);
		LobbyButton(lobby.InBoxButton, events.InBox_Click);
		LobbyButton(lobby.MissionButton, events.Mission_Click);
		LobbyButton(lobby.LimitIcon, events.LimitIcon_Click);
		LobbyButton(lobby.JackPotChipParent, lobby.Jackpot_ButtonClick);
		LobbyButton(facebook.FacebookIcon, facebook.Facebook_Click);
		LobbyButton(bonus.gameObject, bonus.BonusChipButtonAct);
		// The SearchingPanel needs a "CancelButton" child; its listener cancels through the
		// panel's SearchingModalPopup.
		LobbyButton(lobby.SearchingPanel.transform.Find("CancelButton").gameObject, lobby.SearchingPanel.GetComponent<SearchingModalPopup>().CancelButtonAct);
		// Each pair makes a named button placeholder, adds the listener and moves the button under
		// the canvas. LobbyButton returns the object so the call can be chained. The
		// SmartSeatButton lambda tests seats with Unity's bool conversion, which is false once the
		// object is destroyed.
		foreach (var (name, action) in new (string, UnityAction)[]
		{
			("PlayNowButton", events.PlayNow_Click), ("PontoonButton", lobby.PontoonRoomList), ("SmartSeatButton", () => { if (seats) seats.SetActive(true); }),
			("ShopButton", events.Shop_Click), ("MiniSlotButton", events.MiniSlot_Click), ("FriendButton", events.Friend_Click), ("MegaphoneButton", events.Megaphone_Click),
			("LeaderBoardButton", events.LeaderBoard_Click), ("RewardButton", events.Reward_Click), ("HowToPlayButton", events.HowToPlay_Click),
			("NoticeButton", events.Notice_Click), ("SettingButton", events.Setting_Click),
		})
			LobbyButton(Engine.Placeholder(name), action).transform.SetParent(canvas.transform, false);
	}

	/// <summary>
	/// The object must carry a Button, whose click gets the action.
	/// </summary>
	static GameObject LobbyButton(GameObject g, UnityAction action)
	{
		// AddListener adds to any listeners already there. Wiring the same object twice would run
		// both actions on each click.
		g.GetComponent<Button>().onClick.AddListener(action);
		return g;
	}

	/// <summary>A prefab's root (path -> components), made now so that its array fields can get their editor counts.</summary>
	static GameObject LobbyPrefab(string path, params Type[] types)
	{
		// The type list is stored before the load, under the same path. Calling again for a path
		// replaces its earlier list.
		Engine.Prefabs[path] = types;
		return Resources.Load<GameObject>(path);
	}

	static void LobbyFill(Component c, params (string field, int count)[] fields)
	{
		// The pairs are applied in the order given, each as a separate Engine.Fill call.
		foreach (var (field, count) in fields) Engine.Fill(c, field, count);
	}

	static void LobbyPrefabs()
	{
		// These seven prefabs only need their root components; the loaded object is not used
		// further.
		LobbyPrefab("Prefabs/Modal_Panel", typeof(ModalPopup));
		LobbyPrefab("Prefabs/Popup/JackpotNumber_Image", typeof(Image));
		LobbyPrefab("Prefabs/Popup/JackpotComma_Image", typeof(Image));
		LobbyPrefab("Prefabs/Particle/ChipChange", typeof(Text), typeof(Outline));
		LobbyPrefab("Prefabs/Common/Friend_Item", typeof(FriendRecommendInfo), typeof(Button), typeof(Image));
		LobbyPrefab("Prefabs/Popup/Notification_Panel", typeof(NotificationPopup), typeof(Text));
		LobbyPrefab("Prefabs/Popup/Megaphone_Panel", typeof(MegaphoneManager));

		var profile = LobbyPrefab("Prefabs/Popup/UserProfile_Panel", typeof(UserProfilePopup)).GetComponent<UserProfilePopup>();
		// Each pair sizes one array of the profile popup, for example GradeIconList to six and
		// CardItemList to eight.
		LobbyFill(profile, ("GradeIconList", 6), ("AddImage", 2), ("BlockImage", 2), ("CardItemList", 8), ("ProfileTabImage", 2), ("InventoryTabImage", 2),
			("RankingImageList", 3), ("IsFriendImageList", 2), ("IsBlockImageList", 2));
		foreach (var g in profile.AddImage) g.SetActive(false);
		foreach (var g in profile.BlockImage) g.SetActive(false);
		profile.EditPhotoButton.gameObject.SetActive(false);
		// The card items are parented first, so hiding InventoryPanel on the next line hides them
		// as well.
		LobbyParent(profile.InventoryPanel, profile.CardItemList);
		profile.InventoryPanel.SetActive(false);

		var shop = LobbyPrefab("Prefabs/Popup/Shop_Panel", typeof(ShopPopup)).GetComponent<ShopPopup>();
		// Ten price labels: SetItemPrice puts the store's 13th product (the random box, after the chip packages) in RandomPriceText.
		LobbyFill(shop, ("PriceTextList", 10), ("EarnChipPopupTextList", 6), ("BonusChipIconList", 5), ("CardTypeList", 3), ("CardItemList", 6),
			("ItemPriceText", 3), ("ItemButtons", 3), ("EtcPriceText", 3), ("EtcButtons", 3));
		// This needs at least three entries in CardTypeList, which the line above provides. Entry
		// 0 gets "7 Days", entry 1 "15 Days" and entry 2 "30 Days", each set on its "Day_Text"
		// child.
		for (int i = 0; i < 3; i++) shop.CardTypeList[i].transform.Find("Day_Text").GetComponent<Text>().text = new[] { "7 Days", "15 Days", "30 Days" }[i];
		LobbyParent(shop.ShopPanel, shop.PriceTextList);
		LobbyParent(shop.CardPanel, shop.CardItemList);
		LobbyParent(shop.CardDetailPanel, shop.CardTypeList);
		// Both lists go through the params overload, so item prices and buttons end up under the
		// same ItemPanel.
		LobbyParent(shop.ItemPanel, shop.ItemPriceText, shop.ItemButtons);
		LobbyParent(shop.EtcPanel, shop.EtcPriceText, shop.EtcButtons);
		shop.randomChipPopup.gameObject.SetActive(false);
		// These panels start hidden; the shop shows them when its code activates them.
		foreach (var g in new[] { shop.JackpotBuyPanel, shop.CardDetailPanel, shop.EarnChipPopup, shop.CardPanel, shop.ItemPanel, shop.EtcPanel, shop.LimitOffer1SoldOut, shop.LimitOffer2SoldOut })
			g.SetActive(false);

		var slot = LobbyPrefab("Prefabs/Popup/MiniSlot", typeof(MiniSlotPopup)).GetComponent<MiniSlotPopup>();
		// This sizes the mini slot's arrays; for example SlotItemImageList and PayTableTextList
		// get seven each, and ResultImageList gets five.
		LobbyFill(slot, ("SlotItemList", 3), ("SlotSpinningItemList", 3), ("SlotResultItemList", 3), ("SlotItemImageList", 7), ("SlotSpinningItemImageList", 7),
			("BackLightImageList", 2), ("AutoImageList", 2), ("EffectChipMaterialList", 7), ("SlotLogoImageList", 2), ("BetButton", 2), ("ResultImageList", 5),
			("ResultNeonList", 2), ("PayTableTextList", 7));
		LobbyParent(slot.PayTable, slot.PayTableTextList);
		// ResultText is wrapped in a one-element array so it can pass through the params
		// Component[][] overload together with ResultImageList.
		LobbyParent(slot.ResultPanel, slot.ResultImageList, new Component[] { slot.ResultText });
		LobbyParent(slot.ResultPanel, slot.ResultNeonList);
		foreach (var g in slot.BackLightImageList) g.SetActive(false);
		// PayTable and ResultPanel are hidden after their children are moved under them, so those
		// children are hidden too.
		slot.PayTable.SetActive(false);
		slot.ResultPanel.SetActive(false);

		var rooms = LobbyPrefab("Prefabs/Popup/SelectRoom_Panel", typeof(UserRoomList_Popup)).GetComponent<UserRoomList_Popup>();
		// This sizes the arrays to seven tabs of each kind and twelve list rows.
		LobbyFill(rooms, ("ON_TabList", 7), ("OFF_TabList", 7), ("Active_OFF_Tab_ImageList", 7), ("InActive_OFF_Tab_ImageList", 7), ("ItemList", 12));
		foreach (var g in rooms.ON_TabList) g.SetActive(false);
		// Each row is set up before it is moved under ListParent.
		foreach (var g in rooms.ItemList) LobbyRoomRow(g, rooms);
		LobbyParent(rooms.ListParent, rooms.ItemList);
		// The standalone row prefab has no popup. LobbyLink destroys the child made for that field
		// and leaves the field null.
		LobbyRoomRow(LobbyPrefab("Prefabs/Popup/UserRoomListItem", typeof(UserRoomListItem)), null);

		var pontoon = LobbyPrefab("Prefabs/Popup/PontoonRoomList_Panel", typeof(P_RoomListPanel)).GetComponent<P_RoomListPanel>();
		LobbyFill(pontoon, ("ON_TabList", 4), ("OFF_TabList", 4), ("Active_OFF_Tab_ImageList", 4), ("InActive_OFF_Tab_ImageList", 4));
		foreach (var g in pontoon.ON_TabList) g.SetActive(false);
		pontoon.BlockPanel.SetActive(false);
		// The scroll view's row template: four rooms a row, five chairs a room.
		var row = pontoon.verticleScroll.prefab.GetComponent<PT_UserRoomList>();
		// The row's panel reference is pointed at the pontoon popup itself, after the placeholder
		// child made for it is destroyed.
		row.RoomList_Panel = LobbyLink(row.RoomList_Panel, pontoon);
		// Each scroll row holds four rooms (see 289 for the five chairs per room).
		Engine.Fill(row, "UserRoomList", 4);
		foreach (var room in row.UserRoomList)
		{
			room.RoomList_Panel = LobbyLink(room.RoomList_Panel, pontoon);
			Engine.Fill(room, "UserImageList", 5);
			// Each room's cover starts hidden.
			room.CoverImage.SetActive(false);
		}

		// The older lobby's popups.
		var smartSeat = LobbyPrefab("Prefabs/Popup/SmartSeat_Panel", typeof(SmartSeat)).GetComponent<SmartSeat>();
		LobbyFill(smartSeat, ("Arrow_R_Sprite", 2), ("Arrow_L_Sprite", 2));
		// Here the field holds a GameObject, not a Component. That is why this template is
		// relinked by hand instead of through LobbyLink, which takes only components.
		var tables = LobbyPrefab("Prefabs/Popup/RoomList_Panel", typeof(RoomListPopup));
		var template = tables.GetComponent<RoomListPopup>().ItemTemplate;
		// The object made for the field is destroyed right away, and the field is then pointed at
		// the popup's root.
		UnityEngine.Object.DestroyImmediate(template.RoomList_Panel);
		template.RoomList_Panel = tables;
		LobbyPrefab("Prefabs/Popup/CouponPopup", typeof(CouponPopup));
	}

	/// <summary>A reference the editor set to another object of the prefab: the child made for the field goes.</summary>
	static T LobbyLink<T>(T made, T target) where T : Component
	{
		// DestroyImmediate removes the object at once, not at the end of the frame. made must not
		// be null, or reading made.gameObject throws.
		UnityEngine.Object.DestroyImmediate(made.gameObject);
		return target;
	}

	/// <summary>Moves objects (listed in a component's arrays) under a panel, as the prefab holds them.</summary>
	static void LobbyParent(GameObject panel, params Component[][] lists)
	{
		// Lists are handled in argument order. worldPositionStays is false, so each object keeps
		// its local layout under the panel.
		foreach (var list in lists) foreach (var c in list) c.transform.SetParent(panel.transform, false);
	}

	/// <summary>
	/// This overload is chosen for GameObject[] arguments; the params overload takes only Component
	/// arrays.
	/// </summary>
	static void LobbyParent(GameObject panel, GameObject[] list)
	{
		foreach (var g in list) g.transform.SetParent(panel.transform, false);
	}

	/// <summary>A row of the Tongits table list: three seat pictures, the join cover hidden.</summary>
	static void LobbyRoomRow(GameObject g, UserRoomList_Popup popup)
	{
		var item = g.GetComponent<UserRoomListItem>();
		// When popup is null (the standalone prefab at 276), the field ends up null.
		item.userRoomList_Popup = LobbyLink(item.userRoomList_Popup, popup);
		// Each Tongits row gets three seat images.
		Engine.Fill(item, "UserImageList", 3);
		item.CoverImage.SetActive(false);
	}
}
