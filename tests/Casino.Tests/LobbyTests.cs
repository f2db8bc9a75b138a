// Scene "NewLobby" (and the older scene "Lobby"): the lobby load, profiles, Facebook, the play entries and the chip
// jobs, run as the Player joins the client to the engine and the server stand-in, and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Com.Selreria.Casino.Common;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test begins with Harness.Start, directly or through EnterLobby or EnterOldLobby. That call
/// resets the engine and the static user and game info. Values a test sets by hand, such as
/// UserInfo.tableId, the Facebook deep link or a recorded store purchase, are put back in a finally
/// so they are undone even when a wait times out.
/// </summary>
public class LobbyTests
{
	/// <summary>
	/// This is looked up anew on each use. After a scene load it gives the new scene's manager, or
	/// null while none exists, which the table test relies on.
	/// </summary>
	static NewLobbyManager Lobby => Object.FindObjectOfType<NewLobbyManager>();
	static T Find<T>() where T : Component => Object.FindObjectOfType<T>();
	/// <summary>
	/// This expects a Text on the object at the path. Use Shown instead where the object may not
	/// exist yet.
	/// </summary>
	static string TextAt(string path) => Program.Find(path).GetComponent<Text>().text;
	/// <summary>
	/// A path that Program.Find rejects with ArgumentException counts as not shown, so this can be
	/// polled before the object exists. activeInHierarchy also treats an object under an inactive
	/// parent as hidden.
	/// </summary>
	static bool Shown(string path) { try { return Program.Find(path).activeInHierarchy; } catch (ArgumentException) { return false; } }
	/// <summary>
	/// The lobby's chip label, with thousands commas. Every chip check below compares strings such
	/// as "500,000", the starting amount of a new guest.
	/// </summary>
	static string Chips => TextAt("NewLobbyManager/UserChipText");
	/// <summary>
	/// Program.Run returns its output as text. A command counts as done when that output has no
	/// "error" in it, so a command that reports one fails the test here rather than at a later
	/// wait.
	/// </summary>
	static void Run(string command) => Assert.DoesNotContain("error", Program.Run(command));

	/// <summary>A new guest signs in and the lobby has loaded.</summary>
	static void EnterLobby()
	{
		Harness.Start("Login");
		GameInfo.Clear();    // as a fresh run has it (a test that ended inside a table leaves it set)
		Find<NewLoginManager>().GuestLoginButton();
		// The && keeps Lobby from being read before the scene is NewLobby. The 30 seconds cover
		// the guest sign-in and the lobby load together.
		Harness.Until(() => Harness.Scene == "NewLobby" && Lobby.isLobby, 30, "the lobby");
	}

	/// <summary>Waits for the modal with this message, then presses its OK (once it has opened).</summary>
	static void Ok(string message)
	{
		// The modal is matched by its message text, so a different modal still on the Canvas is
		// not taken for this one. FirstOrDefault gives null until it appears.
		ModalPopup Modal() => GameObject.Find("Canvas").GetComponentsInChildren<ModalPopup>().FirstOrDefault(m => m.Messagetext.text == message);
		Harness.Until(() => Modal() != null, 20, message);
		// The half-second pauses let the popup finish opening before OK is pressed, and let the
		// OK's effects, such as a chip update or a scene change, run before the caller checks
		// them.
		Harness.Wait(0.5f);
		Modal().OKButtonAct();
		Harness.Wait(0.5f);
	}

	static ShopPopup OpenShop()
	{
		// The shop counts as ready once RandomPriceText is no longer empty, because the panel
		// exists before its prices are filled in.
		Run("call LobbyEventManager Shop_Click");
		Harness.Until(() => TextAt("Canvas/Shop_Panel(Clone)/RandomPriceText") != "", 10, "the shop's prices");
		return Find<ShopPopup>();
	}

	/// <summary>Another player, signed in over plain HTTP: returns its access token.</summary>
	static string OtherPlayer()
	{
		// This signs up a separate guest with a random socialId. It then trades that guest's
		// securedUserId and token at authenticate for an access token, whose response body is
		// returned as it is. Post later sends that body in the accessToken header.
		var res = Post("guestsignin", new { socialId = Guid.NewGuid().ToString("N"), socialPlatform = 0 });
		using var http = new HttpClient();
		var form = new FormUrlEncodedContent(new[] { KeyValuePair.Create("securedUserId", (string)res["securedUserId"]), KeyValuePair.Create("token", (string)res["token"]) });
		return http.PostAsync(Global.BASE_URL + "authenticate", form).Result.Content.ReadAsStringAsync().Result;
	}

	static JObject Post(string endpoint, object body, string token = "")
	{
		using var http = new HttpClient();
		var msg = new HttpRequestMessage(HttpMethod.Post, Global.BASE_URL + endpoint) { Content = new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json") };
		// The header is sent even when empty, which is the default for guestsignin, made before
		// any token exists.
		msg.Headers.Add("accessToken", token);
		// Every endpoint used here must answer with a JSON object. JObject.Parse throws otherwise,
		// which fails the test.
		return JObject.Parse(http.SendAsync(msg).Result.Content.ReadAsStringAsync().Result);
	}

	// ---- 1. lobby load and background work ----

	[Fact]
	public void TheLobbyShowsThePlayerAndKeepsTheJackpotFresh()
	{
		EnterLobby();
		Assert.Equal(UserInfo.userId.ToString(), TextAt("NewLobbyManager/userIdText"));
		Assert.Equal(UserInfo.userName, TextAt("NewLobbyManager/usernameText"));
		Assert.Equal("500,000", Chips);
		Assert.Equal("GradeImageList0", Lobby.UserGradeImage.sprite.name);
		// A new guest starts with both New_Image marks lit, on the inbox and on the missions.
		Assert.True(Shown("NewLobbyManager/InBoxButton/New_Image") && Shown("NewLobbyManager/MissionButton/New_Image"));
		Assert.Equal("CONNECT", TextAt("FacebookManager/FacebookIcon/Text"));
		Assert.True(UM_InAppPurchaseManager.Client.IsConnected);
		Assert.Contains(UM_InAppPurchaseManager.InAppProducts, p => p.id == "rbox");
		// The five recommended friends arrive after the lobby itself, hence the wait.
		Harness.Until(() => Program.Find("FriendRecommendList/FriendPanel").transform.childCount == 5, 10, "the recommended friends");
		// The jackpot: a digit image per digit and one per comma ("52,340,000"), rebuilt by the poll every 300 s.
		var digits = Lobby.JackPotChipParent.transform;
		// The comma count checks the grouping: "52,340,000" has two commas. Its 8 digits plus 2
		// commas give the 10 children the refresh wait below requires.
		Assert.Equal(2, digits.Cast<Transform>().Count(t => t.name == "JackpotComma_Image(Clone)"));
		var first = digits.GetChild(0).gameObject;
		Assert.StartsWith("jackpot_", first.GetComponent<Image>().sprite.name);
		// 299 seconds stays just short of the 300-second poll, so the first digit image must still
		// exist. A destroyed UnityEngine.Object tests false, so !first turns true only once the
		// poll has rebuilt the row.
		Harness.Wait(299);
		Assert.True(first);
		Harness.Until(() => !first && digits.childCount >= 10, 10, "the jackpot refresh");
	}

	[Fact]
	public void ATableLeftRunningIsJoinedAgainInsteadOfTheLobby()
	{
		EnterLobby();
		try
		{
			UserInfo.tableId = "t1_10_5";
			UserInfo.gameServerUrl = Global.LocalServer.Replace("http", "ws") + "/selreria-casino-tongit/tongit";
			// Reloading NewLobby with these values set must go straight to the game socket for
			// that table.
			SceneManager.LoadScene("NewLobby");
			Harness.Until(() => MasterAgent.Instance.IS_GameSocket && GameInfo.tableId == "t1_10_5", 15, "the game socket");
			Assert.True(Lobby == null || !Lobby.isLobby);    // no lobby request
		}
		finally { UserInfo.tableId = null; }
	}

	[Fact]
	public void PushesShowABannerLightTheInboxAndRefreshTheMegaphone()
	{
		EnterLobby();
		// The inbox mark is switched off first, so seeing it lit at the end shows that the message
		// push lit it.
		Lobby.NewMessage_Active(false);
		string other = OtherPlayer();
		Post("message/send", new { targetUserId = UserInfo.userId, content = "ready?" }, other);
		Harness.Until(() => Find<NotificationPopup>()?.GetComponent<Text>().text.EndsWith(": ready?") == true, 10, "the banner");
		// The banner text is the sender's name followed by ": ready?". Its colour (73, 255, 217),
		// given as 0..1 floats, is the one the client uses for a message.
		Assert.Equal(new Color(73f / 255f, 1f, 217f / 255f, 1f), Find<NotificationPopup>().GetComponent<Text>().color);    // a message's colour
		Assert.True(Shown("NewLobbyManager/InBoxButton/New_Image"));

		Run("call LobbyEventManager Megaphone_Click");
		// The other player must first buy a megaphone item (code "OK") before megaphone/write.
		// This client takes no action, so the list must be updated by the push alone.
		Assert.Equal("OK", (string)Post("item/buy", new { itemCode = "mega_01", isCash = false }, other)["code"]);
		Post("megaphone/write", new { content = "hello lobby" }, other);
		Harness.Until(() => Find<MegaphoneManager>().MessageListText.text.Contains(": hello lobby"), 10, "the megaphone list");
	}

	// ---- 2. profiles ----

	[Fact]
	public void OwnProfileTakesANewCommentAndPhoto()
	{
		EnterLobby();
		Run("call LobbyEventManager UserImage_Click NewLobbyManager/userIdText");
		var profile = Find<UserProfilePopup>();
		Harness.Until(() => profile.UserNameText.text == UserInfo.userName, 10, "the profile");
		// On one's own profile, the photo edit button and the pencil are shown, while the message
		// and add-friend controls are hidden.
		Assert.True(profile.EditPhotoButton.gameObject.activeSelf && profile.pencilIcon.activeSelf);
		Assert.False(profile.SendMessageButton.activeSelf || profile.AddImage.Any(g => g.activeSelf));
		// Typing fires onValueChanged and then onEndEdit. Edit_Comment then sends the comment,
		// which is checked at the end against user/profile read straight from the server.
		Run("type Canvas/UserProfile_Panel(Clone)/CommentInput Tongits all day");
		profile.Edit_Comment();
		profile.PressEditPhoto();
		// The upload counts as finished once imageUrl holds "/image/" followed by this player's
		// id.
		Harness.Until(() => UserInfo.imageUrl.Contains("/image/" + UserInfo.userId), 10, "the uploaded photo");
		Harness.Until(() => Lobby.userImage.sprite != null, 10, "the lobby's new picture");
		Assert.Equal("Tongits all day", (string)Post("user/profile", new { targetUserId = UserInfo.userId }, UserInfo.accessToken)["comment"]);
	}

	[Fact]
	public void AnotherPlayersProfileOffersFriendAndMessageButtons()
	{
		EnterLobby();
		Harness.Until(() => Program.Find("FriendRecommendList/FriendPanel").transform.childCount > 0, 10, "the recommended friends");
		var tile = Program.Find("FriendRecommendList/FriendPanel").GetComponentInChildren<FriendRecommendInfo>();
		Find<FriendRecommendPanel>().ShowProfile(tile.UserIdText);
		var profile = Find<UserProfilePopup>();
		Harness.Until(() => profile.UserNameText.text == tile.UserNameText.text, 10, "the profile");
		// On another player's profile, the comment cannot be edited, and the photo edit button and
		// grade icon are hidden.
		Assert.False(profile.CommentInput.interactable || profile.EditPhotoButton.gameObject.activeSelf || profile.GradeIconImage.gameObject.activeSelf);
		Assert.True(profile.AddImage[0].activeSelf && profile.BlockImage[0].activeSelf && profile.SendMessageButton.activeSelf);
		profile.PressTab("INVENTORY");
		Harness.Until(() => profile.InventoryPanel.activeSelf, 10, "the inventory");
		// A new player owns only the PLAIN card back in slot 0, so slot 1 stays off.
		Assert.Equal("PLAIN", TextAt("Canvas/UserProfile_Panel(Clone)/InventoryPanel/CardItemList0/ItemCode_Text"));
		Assert.False(profile.CardItemList[1].activeSelf);
	}

	[Fact]
	public void ABoughtCardBackShowsInTheInventoryAndCanBeChosen()
	{
		EnterLobby();
		var shop = OpenShop();
		shop.PressTab("CARD");
		Harness.Until(() => Shown("Canvas/Shop_Panel(Clone)/CardPanel/CardItemList0/Buy_Button"), 10, "the card backs");
		Run("click Canvas/Shop_Panel(Clone)/CardPanel/CardItemList0/Buy_Button");
		Run("click Canvas/Shop_Panel(Clone)/CardDetailPanel/CardTypeList0");
		// Buying bcard_02 takes two modals, a confirmation and then the bought notice. It costs
		// 50,000, so the chips go from 500,000 to 450,000.
		Ok("ShopCard.sure");
		Ok("ShopCard.itemBuy");
		Assert.Equal("450,000", Chips);
		// The profile is found right after the purchase, so the buy flow must open it on its own.
		var profile = Find<UserProfilePopup>();
		Harness.Until(() => profile.InventoryPanel.activeSelf && profile.CardItemList[1].activeSelf, 10, "the inventory");
		var card = profile.CardItemList[1].transform;
		Assert.Equal("bcard_02", card.Find("ItemCode_Text").GetComponent<Text>().text);
		// Cover_Image marks the card back in use. It is off on the bought card until that card is
		// chosen, and it turns off on PLAIN once the new one takes its place.
		Assert.False(card.Find("Cover_Image").gameObject.activeSelf);
		profile.SelectItem(card.Find("ItemCode_Text").GetComponent<Text>());
		Harness.Until(() => card.Find("Cover_Image").gameObject.activeSelf, 10, "the card in use");
		Assert.False(profile.CardItemList[0].transform.Find("Cover_Image").gameObject.activeSelf);
	}

	// ---- 3. Facebook ----

	[Fact]
	public void FacebookConnectPaysTheBonusAndTheInviteRewardThenInvites()
	{
		// The deferred link carries referral=101, whose invite reward is paid on connect. The
		// finally clears it and logs out, so later tests start with no Facebook session.
		Facebook.Unity.FB.Mobile.DeferredAppLink = "https://fb.me/selreria?referral=101";
		try
		{
			EnterLobby();
			Run("call FacebookManager Facebook_Click");
			// The invite reward modal comes first, then the invite info. Together with the connect
			// bonus, the chips end at 550,000, which is 50,000 over the starting 500,000.
			Ok("facebook.inviteReceive");
			Ok("facebook.inviteInfo");
			Harness.Until(() => TextAt("FacebookManager/FacebookIcon/Text") == "  INVITE" && Lobby.isLobby, 10, "the lobby again");
			Assert.Equal("550,000", Chips);
			Assert.False(Shown("FacebookManager/FacebookGetChip"));
			// Once connected, the same click sends invites instead and ends on facebook.success.
			Run("call FacebookManager Facebook_Click");
			Ok("facebook.success");
			Run("call FacebookManager FacebookLogOut");
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
		}
		finally { Facebook.Unity.FB.Mobile.DeferredAppLink = null; Facebook.Unity.FB.LogOut(); }
	}

	[Fact]
	public void FacebookConnectWithAnotherPlayersAccountGoesBackToLoginToSignInAsThem()
	{
		Harness.Start("Login");
		Find<NewLoginManager>().Facebook_Click();    // the account's owner signs in with Facebook
		Harness.Until(() => Harness.Scene == "NewLobby" && Lobby.isLobby, 30, "the owner's lobby");
		// The owner's id and device id are kept here, because EnterLobby calls Harness.Start,
		// which gives the device a new id.
		long owner = UserInfo.userId;
		string device = SystemInfo.deviceUniqueIdentifier;
		EnterLobby();    // a new guest on another device
		SystemInfo.deviceUniqueIdentifier = device;    // whose Facebook log-in (the stand-in's id comes from the device) is the owner's
		Run("call FacebookManager Facebook_Click");
		Harness.Until(() => Harness.Scene == "Login", 10, "the Login scene");
		Harness.Wait(0.5f);
		// Back at Login, the saved access token is empty, the API socket is closed and the sign-in
		// buttons are shown.
		Assert.Equal(("", false, true), (PlayerPrefs.GetString("NewAccessToken"), MasterAgent.Instance.IS_ApiSocket, Find<NewLoginManager>().ButtonsPanel.activeSelf));
		Run("click NewLoginManager/ButtonsPanel/FacebookButton");
		Harness.Until(() => Harness.Scene == "NewLobby" && Lobby.isLobby, 30, "the owner's lobby again");
		// A Facebook sign-in from the owner's device id must land in the owner's account.
		Assert.Equal(owner, UserInfo.userId);
	}

	// ---- 4. play entry ----

	[Fact]
	public void TheRoomListOpensOnTheBestTabBlocksPoorTabsAndJoins()
	{
		EnterLobby();
		Run("call LobbyEventManager PlayNow_Click");
		// ON_TabList and OFF_TabList are 0-based, so index 5 is t6, whose minimum is the guest's
		// whole 500,000.
		Harness.Until(() => TextAt("Canvas/SelectRoom_Panel(Clone)/MinChipText").Contains("500,000"), 10, "the default tab (t6)");
		var list = Find<UserRoomList_Popup>();
		Assert.True(list.ON_TabList[5].activeSelf && !list.OFF_TabList[5].activeSelf);
		// Tab index 6 is t7, which needs 1,000,000. Quick match is therefore off, the first room
		// shows its block image, and joining it anyway gives game.notPlayer.
		list.ActiveSelectTab(6);
		Harness.Until(() => TextAt("Canvas/SelectRoom_Panel(Clone)/MinChipText").Contains("1,000,000"), 10, "tab t7");
		Assert.False(list.QuickMatchButton.interactable);
		Assert.True(list.ItemList[0].GetComponent<UserRoomListItem>().BlockImage.activeSelf);
		Run("call UserRoomListItem JoinRoomButtonAct Canvas/SelectRoom_Panel(Clone)/ListParent/ItemList0");
		Ok("game.notPlayer");
		list.ActiveSelectTab(0);
		// ">1,000<" matches 1,000 as a whole value between markup tags, so 11,000 or 1,000,000
		// would not pass.
		Harness.Until(() => TextAt("Canvas/SelectRoom_Panel(Clone)/MinChipText").Contains(">1,000<"), 10, "tab t1");
		Run("call UserRoomListItem JoinRoomButtonAct Canvas/SelectRoom_Panel(Clone)/ListParent/ItemList0");
		// isRoomJoin is set by the join call itself, before the socket opens.
		Assert.True(list.isRoomJoin);
		Harness.Until(() => MasterAgent.Instance.IS_GameSocket && GameInfo.tableId.StartsWith("t1_"), 15, "the game socket");
	}

	[Fact]
	public void QuickMatchSearchesCancelsAndJoinsOnThePush()
	{
		EnterLobby();
		Run("call LobbyEventManager PlayNow_Click");
		var list = Find<UserRoomList_Popup>();
		Harness.Until(() => list.ON_TabList[5].activeSelf, 10, "the room list");
		// QuickMatch toggles. The first call starts a search and the second cancels it. After the
		// cancel, no table is joined even 3 s later, and the third call matches at t6.
		list.QuickMatch();
		Assert.True(Lobby.SearchingPanel.activeSelf);
		Assert.False(list.QuickMatchButton.interactable);
		Harness.Wait(1);
		list.QuickMatch();
		Harness.Until(() => !Lobby.SearchingPanel.activeSelf && list.QuickMatchButton.interactable, 10, "the cancel");
		Harness.Wait(3);
		Assert.False(MasterAgent.Instance.IS_GameSocket);
		list.QuickMatch();
		Harness.Until(() => MasterAgent.Instance.IS_GameSocket && GameInfo.tableId.StartsWith("t6_"), 15, "the match");
	}

	[Fact]
	public void SmartSeatJoinsByStakeAndReportsAStakeNoLongerAffordable()
	{
		EnterLobby();
		Run("click Canvas/SmartSeatButton");
		var seats = Find<New_SmartSeatPopup>();
		// Shade reads the chip image colour for stake index i. Waiting until index 6 (t7) is no
		// longer white shows that the stakes have been drawn.
		Color Shade(int i) => seats.Chips[i].transform.Find("Chip_Image").GetComponent<Image>().color;
		Harness.Until(() => Shade(6) != Color.white, 10, "the stakes (t7 is out of reach)");
		Assert.Equal(Color.white, Shade(5));
		// This purchase is made over HTTP, behind the client's back, and costs 100,000. The chips
		// drop from 500,000 to 400,000, below t6's minimum, while the popup still shows t6 as
		// open.
		Post("item/buy", new { itemCode = "ai_001", isCash = false }, UserInfo.accessToken);    // 100,000 chips gone meanwhile
		Run("click Canvas/SmartSeat_Panel/Chips5");
		Ok("modal.unableJoin");
		// The refused stake is not left marked as chosen.
		Assert.False(seats.Chips[5].transform.Find("Cover_Image").gameObject.activeSelf);
		Run("click Canvas/SmartSeat_Panel/Chips0");
		Harness.Until(() => MasterAgent.Instance.IS_GameSocket && GameInfo.tableId.StartsWith("t1_"), 15, "the game socket");
	}

	[Fact]
	public void ThePontoonListShowsLimitsAndJoins()
	{
		EnterLobby();
		Run("call NewLobbyManager PontoonRoomList");
		var list = Find<P_RoomListPanel>();
		// Pontoon tabs p1 to p4 are indices 0 to 3. The default is p3, with a 10,000,000 maximum,
		// and p4 has no maximum.
		Harness.Until(() => list.MaxChipText.text == "10,000,000", 10, "the default tab (p3)");
		list.ActiveSelectTab(3);
		Harness.Until(() => list.MaxChipText.text == "Unlimited Chip", 10, "tab p4");
		list.ActiveSelectTab(0);
		Harness.Until(() => list.MaxChipText.text == "100,000", 10, "tab p1");
		Run("call P_UserRoom JoinRoom");
		// At p1 the maximum is 100,000, below the player's 500,000 chips, so the join is refused
		// and the block panel is not left up.
		Ok("game.tooHighChip");
		Assert.False(list.BlockPanel.activeSelf);
		list.ActiveSelectTab(2);
		Harness.Until(() => list.MaxChipText.text == "10,000,000", 10, "tab p3");
		Run("call P_UserRoom JoinRoom");
		Harness.Until(() => MasterAgent.Instance.IS_GameSocket && GameInfo.tableId.StartsWith("p3_"), 15, "the game socket");
	}

	/// <summary>The older scene "Lobby", after its automatic sign-in.</summary>
	static LobbyManager EnterOldLobby()
	{
		Harness.Start("Lobby");
		// The info is cleared right after the start, so the wait below can only pass on the id
		// that the older scene's own sign-in sets.
		UserInfo.ClearInfo();
		GameInfo.Clear();
		var lobby = Find<LobbyManager>();
		// Requiring userId > 0 keeps a label and a cleared id that both read as zero from passing.
		Harness.Until(() => lobby.userId.text == UserInfo.userId.ToString() && UserInfo.userId > 0, 30, "the older lobby");
		return lobby;
	}

	[Fact]
	public void TheOlderLobbysTableListJoinsATable()
	{
		var lobby = EnterOldLobby();
		lobby.PressLogoImageAct();
		// List items are named item_<tableId>. The t2_50_1 table is joined directly through its
		// RoomListItem.
		Harness.Until(() => Shown("Canvas/RoomList_Panel(Clone)/item_t1_10_1"), 10, "the table list");
		Assert.Equal("1,000", TextAt("Canvas/RoomList_Panel(Clone)/item_t1_10_1/MinUserChip"));
		Program.Find("Canvas/RoomList_Panel(Clone)/item_t2_50_1").GetComponent<RoomListItem>().JoinRoom();
		Harness.Until(() => MasterAgent.Instance.IS_GameSocket && GameInfo.tableId == "t2_50_1", 15, "the game socket");
	}

	[Fact]
	public void TheOlderLobbysQuickStartJoinsATable()
	{
		EnterOldLobby().QuickStart_ButtonClick();
		Harness.Until(() => MasterAgent.Instance.IS_GameSocket && !string.IsNullOrEmpty(GameInfo.tableId), 15, "the game socket");
	}

	[Fact]
	public void ACouponPaysOnceAndABadOneIsRefused()
	{
		var lobby = EnterOldLobby();
		lobby.CouponButtonAct();
		var coupon = Find<CouponPopup>();
		coupon.OKButtonAct();    // empty: ignored
		// NOPE is refused. "welcome" pays 20,000 (500,000 to 520,000) and closes the popup.
		// "WELCOME" afterwards is refused.
		Run("type Canvas/CouponPopup(Clone)/CouponInput NOPE");
		coupon.OKButtonAct();
		Ok("coupon.invalid");
		Run("type Canvas/CouponPopup(Clone)/CouponInput welcome");
		coupon.OKButtonAct();
		Ok("coupon.getChip");
		Assert.Equal("520,000", lobby.UserChipText.text);
		// The coupon popup is destroyed after the payout, and a destroyed UnityEngine.Object tests
		// false.
		Assert.False(coupon);
		lobby.CouponButtonAct();
		Run("type Canvas/CouponPopup(Clone)/CouponInput WELCOME");
		Find<CouponPopup>().OKButtonAct();
		Ok("coupon.invalid");
	}

	// ---- 5. chips ----

	[Fact]
	public void TheTimedBonusPaysOnceAndRestartsTheTimer()
	{
		EnterLobby();
		var bonus = Find<New_BonusChip>();
		Assert.Equal("5 / 5", bonus.CountText.text);
		// One of the five bonuses pays 1,000 (500,000 to 501,000), leaves "4 / 5" and starts a
		// 10-second timer.
		bonus.BonusChipButtonAct();
		Harness.Until(() => Chips == "501,000", 10, "the bonus chips");
		Assert.Equal("4 / 5", bonus.CountText.text);
		Assert.Equal("10", bonus.RemainTimeText.text);
		Assert.True(bonus.RemainTimeText.gameObject.activeSelf && bonus.TimeSlider.value < 1);
		// While the timer runs, the chips must still be 501,000 two seconds later.
		bonus.BonusChipButtonAct();    // the timer runs: no request
		Harness.Wait(2);
		Assert.Equal(501000, UserInfo.userChip);
	}

	[Fact]
	public void AChipPackageIsCancelledUnpaidAndCreditedWhenPaid()
	{
		EnterLobby();
		var shop = OpenShop();
		Assert.Equal("$0.99", shop.PriceTextList[1].text);
		// Without a recorded purchase, the store reports a cancel and pays nothing.
		shop.InappPurchase("ac_001");
		Ok("modal.itemPurchaseCancel");
		Assert.Equal("500,000", Chips);
		// The recorded purchase lets the next buy of ac_001 succeed, paying 50,000. The finally
		// consumes it so that a later lobby load does not credit it again, as the next test shows
		// for ac_002.
		UM_InAppPurchaseManager.TestRecordPurchase("ac_001");
		try
		{
			shop.InappPurchase("ac_001");
			Harness.Until(() => Chips == "550,000", 10, "the paid chips");
		}
		finally { AndroidInAppPurchaseManager.Client.Consume("ac_001"); }
	}

	[Fact]
	public void AnUnfinishedPurchaseIsCreditedAtTheLobbyLoadAndConsumed()
	{
		// The purchase is recorded before sign-in. The lobby load credits the unconsumed ac_002
		// with 120,000 (500,000 to 620,000) and consumes it.
		UM_InAppPurchaseManager.TestRecordPurchase("ac_002");
		try
		{
			EnterLobby();
			Harness.Until(() => Chips == "620,000", 10, "the restored purchase");
			Assert.DoesNotContain(AndroidInAppPurchaseManager.Client.Inventory.Purchases, p => p.SKU == "ac_002");
		}
		finally { AndroidInAppPurchaseManager.Client.Consume("ac_002"); }
	}

	[Fact]
	public void TheJackpotTicketIsBookedOnce()
	{
		EnterLobby();
		var shop = OpenShop();
		// As a store purchase, ai_001 is cancelled. As a chip ticket, it books the jackpot for
		// 100,000 (500,000 to 400,000). After that, both routes answer shop.Booked and charge
		// nothing.
		shop.InappPurchase("ai_001");
		Ok("modal.itemPurchaseCancel");
		shop.InappPurchase_ChipTicket("ai_001");
		Ok("shop.jackpotBooking");
		Assert.Equal("1", shop.JackpotCountText.text);
		Assert.Equal("400,000", Chips);
		shop.InappPurchase("ai_001");
		Ok("shop.Booked");
		shop.InappPurchase_ChipTicket("ai_001");
		Ok("shop.Booked");
		Assert.Equal("400,000", Chips);
	}

	[Fact]
	public void ItemsRandomBoxAndEtcPackages()
	{
		EnterLobby();
		var shop = OpenShop();
		shop.PressTab("ITEM");
		Harness.Until(() => shop.ItemPanel.activeSelf, 10, "the items");
		// The first item costs 50,000 in chips, leaving 450,000.
		Assert.Equal("50,000", shop.ItemPriceText[0].text);
		Run("click Canvas/Shop_Panel(Clone)/ItemPanel/ItemButtons0");
		Ok("ShopItem.sure");
		Ok("ShopCard.successBuy");
		Assert.Equal("450,000", Chips);
		Run("click Canvas/Shop_Panel(Clone)/ItemPanel/ItemButtons2");    // the random box: a store purchase, unpaid
		Ok("modal.itemPurchaseCancel");
		shop.PressTab("ETC");
		Harness.Until(() => shop.EtcPanel.activeSelf, 10, "the packages");
		UM_InAppPurchaseManager.TestRecordPurchase("ae_003");
		try
		{
			// The recorded ae_003 package pays 2,000,000 (450,000 to 2,450,000) and then shows
			// Sold Out with its button off.
			Run("click Canvas/Shop_Panel(Clone)/EtcPanel/EtcButtons1");
			Harness.Until(() => shop.EtcPriceText[1].text == "Sold Out" && !shop.EtcButtons[1].interactable, 10, "the sold-out package");
			Assert.Equal("2,450,000", Chips);
		}
		finally { AndroidInAppPurchaseManager.Client.Consume("ae_003"); }
	}

	[Fact]
	public void TheRewardedVideoPaysFreeChips()
	{
		EnterLobby();
		OpenShop().FreeChipButtonClick();
		// The bronze reward pays 1,000, giving 501,000.
		Harness.Until(() => Find<NotificationPopup>()?.GetComponent<Text>().text == "freeChipReward.bronze", 10, "the reward banner");
		Assert.Equal("501,000", Chips);
	}

	[Fact]
	public void TheMiniSlotStepsItsBetSpinsAndAutoSpins()
	{
		EnterLobby();
		Run("call LobbyEventManager MiniSlot_Click");
		var slot = Find<MiniSlotPopup>();
		// A minus press at the start gives the lowest bet, 10, and four plus presses reach 1,000.
		// The minus after them sets the bet used below, 500, as the spin's cost shows: 500,000 −
		// 500 = 499,500.
		slot.PressMinusButton();
		Assert.Equal("10", slot.BetText.text);
		for (int i = 0; i < 4; i++) slot.PressPlusButton();
		Assert.Equal("1,000", slot.BetText.text);
		slot.PressMinusButton();
		slot.OpenPayTable();
		// These are read at the 500 bet: the top prize, 50,000, is 100 times the bet, and the
		// lowest, 500, is once the bet.
		Assert.Equal(new[] { "50,000", "24,000", "12,000", "6,000", "2,000", "1,000", "500" }, slot.PayTableTextList.Select(t => t.text));
		slot.PressSpinButton();
		Harness.Until(() => slot.SpinCountText.text == "My Spin : 1", 10, "the spin");
		Assert.Equal(499500, UserInfo.userChip);
		slot.PressSpinButton();    // the reels are turning: ignored
		// Auto spin runs until it is pressed again. The 12-second wait lets a spin still in flight
		// finish before the popup closes.
		slot.PressAutoButton();
		Harness.Until(() => slot.SpinCountText.text == "My Spin : 2", 20, "the automatic spin");
		slot.PressAutoButton();
		Harness.Wait(12);
		slot.BeforeClosePopup();
		// After closing, the client's chips must match the server's. The label is compared using
		// N0 in the invariant culture, so its commas match on any machine's locale.
		Assert.Equal((long)Post("user/profile", new { }, UserInfo.accessToken)["userChip"], UserInfo.userChip);
		Assert.Equal(Chips, UserInfo.userChip.ToString("N0", System.Globalization.CultureInfo.InvariantCulture));
	}
}
