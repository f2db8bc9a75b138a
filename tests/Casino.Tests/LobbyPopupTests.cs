// Scene "NewLobby": the jobs of the lobby's popups (missions, inbox, friends, VIP, events and the rest), run as the
// Player joins them, and the rules and error paths they rest on.
using System.Linq;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test builds its own state from Harness.Start, which resets the engine and signs in as a
/// new device. The assembly attribute in Harness turns off parallel runs, so the static engine and
/// UserInfo are never shared between two tests at once.
/// </summary>
public class LobbyPopupTests
{
	/// <summary>
	/// Looked up on every use rather than cached, so it finds the manager of whichever scene is
	/// loaded at that moment.
	/// </summary>
	static LobbyEventManager Events => Object.FindObjectOfType<LobbyEventManager>();
	static GameObject Canvas => GameObject.Find("Canvas");
	/// <summary>
	/// Gives the first T anywhere under the Canvas object, or null when there is none. Callers poll
	/// it inside Harness.Until.
	/// </summary>
	static T Popup<T>() where T : Component => Canvas.GetComponentsInChildren<T>().FirstOrDefault();

	/// <summary>A new guest signed in and shown the lobby.</summary>
	static void InLobby()
	{
		// Each Start gets a fresh device id, so the guest log-in below creates a new account every
		// time.
		Harness.Start("Login");
		Object.FindObjectOfType<NewLoginManager>().GuestLoginButton();
		// The scene name alone is not enough: the username text is still empty until the lobby has
		// filled in the signed-in user's data, and the tests below read that data.
		Harness.Until(() => Harness.Scene == "NewLobby" && Object.FindObjectOfType<NewLobbyManager>().usernameText.text != "", 30, "the lobby");
	}

	/// <summary>Waits for the popup of type T (and its first reply), as the code opened it.</summary>
	static T Opened<T>(System.Func<T, bool> ready = null) where T : Component
	{
		T p = null;
		// p is assigned inside the condition, so the caller gets the instance that satisfied it.
		// The ready check lets a caller wait until a field has been filled, not just until the
		// popup exists.
		Harness.Until(() => (p = Popup<T>()) != null && (ready == null || ready(p)), 20, typeof(T).Name);
		// A few more frames let the popup finish opening before the test presses anything on it.
		Harness.Wait(0.4f);
		return p;
	}

	/// <summary>Waits for the modal with this message and presses its OK (once it has opened).</summary>
	static void Answer(string message)
	{
		ModalPopup m = null;
		// The match is by prefix, so a message that has more text after the given key still
		// counts. The first matching modal under the Canvas is the one answered.
		Harness.Until(() => (m = Canvas.GetComponentsInChildren<ModalPopup>().FirstOrDefault(x => x.Messagetext.text.StartsWith(message))) != null, 20, message);
		Harness.Wait(0.4f);
		m.OKButtonAct();
		// Frames after OK let the modal close and whatever the OK started get going.
		Harness.Wait(0.4f);
	}

	// ---- missions ----

	[Fact]
	public void MissionsListAndClaimOne()
	{
		InLobby();
		// The balance is taken before the claim, so the reward can be checked as a difference.
		long chips = UserInfo.userChip;
		Events.Mission_Click();
		// ComText is empty until the mission list has been applied to the panel.
		var panel = Opened<Mission_Panel>(p => p.ComText.text != "");
		var rows = panel.ListParent.GetComponentsInChildren<MissionItem>();
		// The expected values are six missions in all and none claimed yet.
		Assert.Equal(("  / 6", " 0"), (panel.ComText.text, panel.InComText.text));
		// Single fails unless exactly one row has Status 1. That row is the one a new guest can
		// claim.
		var login = rows.Single(r => r.Status == 1);
		Assert.True(login.Accept_ButtonList[1].activeSelf);
		login.AcceptButton();
		Harness.Until(() => login.Complete_Button.activeSelf, 10, "the claimed row");
		// After one claim the counter reads " 1" and the balance has risen by 1,000.
		Assert.Equal((" 1", chips + 1000), (panel.InComText.text, UserInfo.userChip));
	}

	[Fact]
	public void MissionClaimThroughAFacebookShare()
	{
		InLobby();
		Events.Mission_Click();
		var login = Opened<Mission_Panel>(p => p.ComText.text != "").ListParent.GetComponentsInChildren<MissionItem>().Single(r => r.Status == 1);
		// The share route first raises the facebookShare modal. Only after its OK does the claim
		// go ahead and the account become linked.
		login.AcceptShareButton();
		Answer("modal.facebookShare");
		Harness.Until(() => login.Complete_Button.activeSelf, 10, "the claimed row");
		Harness.Until(() => UserInfo.isFacebookConnect, 10, "the linked account");
	}

	[Fact]
	public void MissionShareWithAnotherPlayersFacebookGoesBackToLogin()
	{
		Harness.Start("Login");
		// This first account is tied to this device's id. That id is kept so a later guest can
		// reuse it.
		Object.FindObjectOfType<NewLoginManager>().Facebook_Click();    // a first player signs in with Facebook here
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the first player's lobby");
		string device = SystemInfo.deviceUniqueIdentifier;
		InLobby();    // a new guest on another device
		SystemInfo.deviceUniqueIdentifier = device;    // whose Facebook log-in (the stand-in's id comes from the device) is the first player's
		Events.Mission_Click();
		Opened<Mission_Panel>(p => p.ComText.text != "").ListParent.GetComponentsInChildren<MissionItem>().Single(r => r.Status == 1).AcceptShareButton();
		Answer("modal.facebookShare");
		Harness.Until(() => Harness.Scene == "Login", 10, "the Login scene");
		// Extra frames let the Login scene settle before its state is read.
		Harness.Wait(2);
		var login = Object.FindObjectOfType<NewLoginManager>();
		// The expected outcome is the Login scene with its buttons showing and the stored access
		// token emptied.
		Assert.Equal(("Login", true, ""), (Harness.Scene, login.ButtonsPanel.activeSelf, PlayerPrefs.GetString("NewAccessToken")));
	}

	[Fact]
	public void MissionsClaimAllThenNothingIsDue()
	{
		InLobby();
		long chips = UserInfo.userChip;
		Events.Mission_Click();
		var panel = Opened<Mission_Panel>(p => p.ComText.text != "");
		panel.AcceptAllButtonAct();
		// The claimed counter reaching " 1" shows the list was reloaded after the claim-all.
		Harness.Until(() => panel.InComText.text == " 1", 10, "the reloaded list");
		Assert.Equal(6, panel.ListParent.GetComponentsInChildren<MissionItem>().Length);
		// The balance gain must appear both in UserInfo and, comma-formatted, in the lobby's chip
		// label.
		Assert.Equal((chips + 1000, Helper.FormatComma(chips + 1000)), (UserInfo.userChip, Object.FindObjectOfType<NewLobbyManager>().UserChipText.text));
		// A second claim-all has nothing left to pay, and the refusal arrives as a NOT_REWARD
		// modal.
		panel.AcceptAllButtonAct();
		Answer("NOT_REWARD");
	}

	// ---- inbox ----

	static InBox_Panel Inbox(string tab = "NOTICE")
	{
		Events.InBox_Click();
		// NoticeCount is blank until the counts reply has come.
		var inbox = Opened<InBox_Panel>(p => p.NoticeCount.text != "");
		// Waiting for MessageType to equal the tab name shows the tab switch was applied before
		// rows are read.
		if (tab != "NOTICE") { inbox.TabButtonClick(tab); Harness.Until(() => inbox.MessageType == tab, 10, tab); }
		return inbox;
	}

	/// <summary>
	/// All tabs put their rows under the notice scroll's content, so this one helper serves every
	/// tab.
	/// </summary>
	static InBoxItem[] Rows(InBox_Panel p) => p.verticleScroll_Notice.content.GetComponentsInChildren<InBoxItem>();
	static InBoxItem Row(InBox_Panel p, string text) => Rows(p).First(r => r.ContentText.text.Contains(text));
	/// <summary>
	/// Gives the tag of each button currently shown on a row, for example ACCEPT_BUTTON. Row
	/// actions are told apart by these tags.
	/// </summary>
	static string[] Shown(InBoxItem r) => r.ButtonList.Where(b => b.activeSelf).Select(b => b.tag).ToArray();

	[Fact]
	public void InboxOpensOnTheNoticesAndAcceptsAGift()
	{
		InLobby();
		long chips = UserInfo.userChip;
		var inbox = Inbox();
		// A new guest starts with three notices, one message and one chip gift.
		Assert.Equal(new[] { "3", "1", "1" }, new[] { inbox.NoticeCount.text, inbox.MessageCount.text, inbox.GiftChipCount.text });
		Assert.Equal(new[] { "ACCEPT_BUTTON", "OPEN_BUTTON", "ACCEPT_BUTTON" }, Rows(inbox).Select(r => Shown(r).Single()));
		var welcome = Row(inbox, "Welcome");
		// ButtonList[0] is the accept button; ButtonList[1], used for the lucky box, is the open
		// button.
		welcome.AcceptButtonAct(welcome.ButtonList[0]);
		Harness.Until(() => Rows(inbox).Length == 2, 10, "the row removed");
		// Accepting the welcome notice removes its row, lowers the count to 2 and adds 10,000
		// chips.
		Assert.Equal(("2", chips + 10000), (inbox.NoticeCount.text, UserInfo.userChip));
	}

	/// <summary>
	/// A valid code pays 50,000 and raises no modal. An unknown code pays nothing and shows
	/// coupon.invalid. In both cases the notice leaves the list.
	/// </summary>
	[Theory]
	[InlineData("SELRERIA", 50000, null)]
	[InlineData("NOPE", 0, "coupon.invalid")]
	public void InboxCouponNotice(string coupon, long gift, string modal)
	{
		InLobby();
		long chips = UserInfo.userChip;
		var inbox = Inbox();
		var row = Row(inbox, "coupon code");
		row.AcceptButtonAct(row.ButtonList[0]);
		var popup = Opened<CouponPopup>();
		popup.CouponInput.text = coupon;
		popup.OKButtonAct();
		if (modal != null) Answer(modal);
		Harness.Until(() => Rows(inbox).Length == 2, 10, "the row removed");
		Assert.Equal(chips + gift, UserInfo.userChip);
	}

	[Fact]
	public void InboxOpensALuckyBoxThenAcceptsIt()
	{
		InLobby();
		long chips = UserInfo.userChip;
		var inbox = Inbox();
		var box = Row(inbox, "lucky box");
		box.OpenButtonAct(box.ButtonList[1]);
		// Opening the box replaces its text with the amount found and swaps the open button for
		// accept.
		Harness.Until(() => box.ContentText.text.StartsWith("You found"), 10, "the opened box");
		Assert.Equal("ACCEPT_BUTTON", Shown(box).Single());
		// Keeps only the digits, so text such as "You found 2,500" becomes 2500, with the comma
		// dropped.
		long found = long.Parse(new string(box.ContentText.text.Where(char.IsDigit).ToArray()));
		box.AcceptButtonAct(box.ButtonList[0]);
		Harness.Until(() => Rows(inbox).Length == 2, 10, "the row removed");
		Assert.Equal(chips + found, UserInfo.userChip);
	}

	[Fact]
	public void InboxDeletesANotice()
	{
		InLobby();
		var inbox = Inbox();
		// Deleting takes no confirmation modal: the row goes and the notice count drops from 3 to
		// 2.
		Row(inbox, "coupon code").PressDeleteButtonAct();
		Harness.Until(() => Rows(inbox).Length == 2, 10, "the row removed");
		Assert.Equal("2", inbox.NoticeCount.text);
		Assert.DoesNotContain(Rows(inbox), r => r.ContentText.text.Contains("coupon code"));
	}

	[Fact]
	public void InboxReceivesSentChipsOnce()
	{
		InLobby();
		long chips = UserInfo.userChip;
		var inbox = Inbox("GIFTCHIP");
		var gift = Rows(inbox).Single();
		Assert.Equal("RECEIVE_BUTTON", Shown(gift).Single());
		gift.ReceiveButtonAct();
		// The received gift is 100,000 chips. After it arrives the row shows no buttons and its
		// text changes to the received form.
		Harness.Until(() => UserInfo.userChip == chips + 100000, 10, "the chips");
		Assert.Empty(Shown(gift));
		Assert.StartsWith("You received", gift.ContentText.text);
		gift.ReceiveButtonAct();    // a second press before the button hid: the server has it accepted already
		// The modal key is matched exactly as the code spells it.
		Answer("modal.alreadyAccpeted");
		// After the refusal the gift row is gone from the tab.
		Assert.Empty(Rows(inbox));
	}

	[Fact]
	public void InboxReadsAMessageAndReplies()
	{
		InLobby();
		Rows(Inbox("MESSAGE")).Single().ShowMessagePopup();
		var read = Opened<CheckMessagePopup>();
		Assert.Equal(("Ana", "Hello! Want to play Tongits?"), (read.UserName.text, read.Message.text));
		read.ReplyButtonAct();
		var reply = Opened<SendMessagePopup>();
		// BlockImage shows while the comment box is still empty.
		Assert.True(reply.BlockImage.activeSelf);
		reply.SendButtonAct();
		// An empty comment is refused with moreCharacter. The same send goes through once text is
		// entered.
		Answer("modal.moreCharacter");
		reply.CommentInput.text = "Sure!";
		reply.SendButtonAct();
		Answer("modal.messageSend");
		// A successful send closes the send popup.
		Assert.Null(Popup<SendMessagePopup>());
	}

	[Fact]
	public void AnUnknownUserIdIsRefused()
	{
		InLobby();
		Rows(Inbox("MESSAGE")).Single().ReplyButtonAct();
		var send = Opened<SendMessagePopup>();
		send.UniqueIdInput.text = "U0";
		// U0 names no user, so checkUserId is shown and the recipient name stays as it was.
		send.InputUniqueID();
		Answer("modal.checkUserId");
		Assert.Equal("Ana", send.NameText.text);
		send.CommentInput.text = "Hi";
		send.SendButtonAct();    // not sent to Ana while the field names no one
		// Sending is refused again because the id field still holds the unknown id.
		Answer("modal.checkUserId");
	}

	// ---- friends ----

	/// <summary>The profile of the first recommended player, opened from the lobby strip.</summary>
	static UserProfilePopup Profile()
	{
		Text id = null;
		// Polls until the lobby strip has a recommended player and takes its id label, which
		// UserImage_Click is given.
		Harness.Until(() => (id = Object.FindObjectOfType<FriendRecommendInfo>()?.UserIdText) != null, 10, "a recommended player");
		Events.UserImage_Click(id);
		// The username text fills only once the profile reply has come.
		return Opened<UserProfilePopup>(p => p.UserNameText.text != "");
	}

	/// <summary>
	/// The close is given frames to run, so the next lookup does not find the closing popup.
	/// </summary>
	static void Close(PopupManager p) { p.close(); Harness.Wait(0.5f); }

	/// <summary>The friends popup on a tab, once its list has come.</summary>
	static FriendPopup Friends(string tab)
	{
		var friends = Popup<FriendPopup>();
		// An open friends popup is reused, so callers can keep one reference across tab changes.
		// It counts as ready when it shows either its empty notice or its list.
		if (friends == null) { Events.Friend_Click(); friends = Opened<FriendPopup>(p => p.NoticeMessageText.activeSelf || p.verticleScroll.gameObject.activeSelf); }
		friends.TabButtonClick(tab);
		// Either the empty-notice text or at least one row shows that the tab's list has been
		// drawn.
		Harness.Until(() => friends.NoticeMessageText.activeSelf || Items(friends).Length > 0, 10, tab);
		return friends;
	}

	static FriendItem[] Items(FriendPopup f) => f.ListPanel.GetComponentsInChildren<FriendItem>();

	/// <summary>A new guest with one friend, added from a profile.</summary>
	static void WithAFriend()
	{
		InLobby();
		var profile = Profile();
		// AddImage[0] is the add state. The friend is in place once AddImage[1] becomes active.
		profile.ChangeAddDelButtonAct(profile.AddImage[0]);
		Harness.Until(() => profile.AddImage[1].activeSelf, 10, "the friend added");
		Close(profile);
	}

	[Fact]
	public void FriendsBrowseTheTabs()
	{
		WithAFriend();
		var friends = Friends("FAVORITE");
		Assert.Equal("friend.favoriteEmpty", friends.NoticeMessageText.GetComponent<Text>().text);
		Friends("FRIEND");
		// The same popup object is checked after each tab change, because Friends returned the one
		// already open.
		Assert.Equal((1, " 1"), (Items(friends).Length, friends.TotalText.text));
		Friends("BLOCK");
		Assert.Equal(("friend.blockEmpty", " 0"), (friends.NoticeMessageText.GetComponent<Text>().text, friends.UnBlockTotalText.text));
	}

	[Fact]
	public void FriendRemovedFromItsProfileLeavesTheList()
	{
		WithAFriend();
		var friends = Friends("FRIEND");
		var row = Items(friends).Single();
		row.PictureBoxButtonClick();
		var profile = Opened<UserProfilePopup>(p => p.AddImage[1].activeSelf);
		profile.ChangeAddDelButtonAct(profile.AddImage[1]);
		// Removing the friend hides the row in the open list rather than requiring a reload.
		Harness.Until(() => !row.gameObject.activeSelf, 10, "the row hidden");
		Assert.Equal(("friend.friendEmpty", " / 0"), (friends.NoticeMessageText.GetComponent<Text>().text, friends.TotalText.text));
	}

	[Fact]
	public void FriendFavouriteOnAndOff()
	{
		WithAFriend();
		var friends = Friends("FRIEND");
		Items(friends).Single().FriendFavoriteButtonClick();
		Harness.Until(() => Items(friends).Single().ItemFavoriteImage.GetComponent<Image>().sprite.name == "favorite_on", 10, "the favourite");
		// Reload redraws the row as a recycled scroll item would be. The favourite sprite must
		// survive it.
		Items(friends).Single().Reload(friends.verticleScroll, 0);    // scrolled away and back
		Assert.Equal("favorite_on", Items(friends).Single().ItemFavoriteImage.GetComponent<Image>().sprite.name);
		Friends("FAVORITE");
		Items(friends).Single().FriendFavoriteButtonClick();
		// On the FAVORITE tab, turning the favourite off removes the row.
		Harness.Until(() => Items(friends).Length == 0, 10, "the row removed");
	}

	[Fact]
	public void FriendBlockedThenUnblockedFromTheBlockList()
	{
		WithAFriend();
		var friends = Friends("FRIEND");
		Items(friends).Single().PictureBoxButtonClick();
		// BlockImage[0] is the unblocked state and BlockImage[1] the blocked one.
		var profile = Opened<UserProfilePopup>(p => p.BlockImage[0].activeSelf);
		profile.ChangeBlockButtonAct(profile.BlockImage[0]);
		Harness.Until(() => profile.BlockImage[1].activeSelf, 10, "blocked");
		Close(profile);
		Friends("BLOCK");
		Assert.Equal((1, " 1"), (Items(friends).Length, friends.UnBlockTotalText.text));
		Items(friends).Single().UnBlockButtonClick();
		Harness.Until(() => Items(friends).Length == 0, 10, "the row removed");
		// Unblocking from the list drops the row and sets the blocked total back to " 0".
		Assert.Equal(" 0", friends.UnBlockTotalText.text);
	}

	[Fact]
	public void UnblockFromAProfileOpenedOnTheBlockList()
	{
		InLobby();
		var profile = Profile();
		profile.ChangeBlockButtonAct(profile.BlockImage[0]);
		Harness.Until(() => profile.BlockImage[1].activeSelf, 10, "blocked");
		Close(profile);
		var friends = Friends("BLOCK");
		var row = Items(friends).Single();
		row.PictureBoxButtonClick();
		profile = Opened<UserProfilePopup>(p => p.BlockImage[1].activeSelf);
		profile.ChangeBlockButtonAct(profile.BlockImage[1]);
		// Unblocking from a profile opened on the block list hides that list's row and shows the
		// empty notice.
		Harness.Until(() => !row.gameObject.activeSelf, 10, "the row hidden");
		Assert.Equal((" 0", "friend.blockEmpty"), (friends.UnBlockTotalText.text, friends.NoticeMessageText.GetComponent<Text>().text));
	}

	[Fact]
	public void FriendGetsALuckyBoxOncePerCooldown()
	{
		WithAFriend();
		var friends = Friends("FRIEND");
		var row = Items(friends).Single();
		Assert.True(row.LuckyBoxButton.activeSelf);
		row.LuckyBoxButtonClick();
		Harness.Until(() => !row.LuckyBoxButton.activeSelf, 10, "the box sent");
		// Reopening the tab reloads the row, and its box button stays hidden, so the sent state
		// comes from the reloaded data and not only from the earlier click.
		Friends("FRIEND");
		Assert.False(Items(friends).Single().LuckyBoxButton.activeSelf);
	}

	[Fact]
	public void ChipsSentToAPlayerAndTheRecordConfirmed()
	{
		InLobby();
		long chips = UserInfo.userChip;
		Profile().SendGiftChipsButtonClick();
		var send = Opened<SendChipPopup>();
		send.ChipInput.text = "100000";
		send.EndEdit();
		// The fee is a tenth of the amount: 100,000 gives 10,000, and the total taken is 110,000.
		Assert.Equal(("10,000", "110,000"), (send.TaxText.text, send.TotalChipText.text));
		send.SendButtonAct();
		// The confirmation comes first, then the completion. The balance then drops by the total
		// including the fee.
		Answer("sendChip.areYouSure");
		Answer("sendChip.complete");
		Assert.Equal(chips - 110000, UserInfo.userChip);
		// The sender's GIFTCHIP tab gets a "You sent" record that carries only an OK button.
		var record = Rows(Inbox("GIFTCHIP")).First(r => r.ContentText.text.StartsWith("You sent"));
		Assert.Equal("OK_BUTTON", Shown(record).Single());
		record.OkButtonAct();
		Answer("modal.confirmInformation");
		// The inbox is looked up again here. One row remains: the guest's own received-chips gift.
		Harness.Until(() => Rows(Popup<InBox_Panel>()).Length == 1, 10, "the record removed");
	}

	/// <summary>
	/// 600,000 is more than a new guest's 500,000, so EndEdit clears the fee and refuses at once.
	/// 99,999 gives a fee of 9,999 (9,999.9 truncated) but is refused at send.
	/// </summary>
	[Theory]
	[InlineData("600000", "", "modal.notEnoughChips")]    // more than the balance: the fields are cleared
	[InlineData("99999", "9,999", "modal.leastChips")]     // under the least gift: refused at send
	public void ChipGiftAmountRules(string amount, string fee, string modal)
	{
		InLobby();
		Profile().SendGiftChipsButtonClick();
		var send = Opened<SendChipPopup>();
		send.ChipInput.text = amount;
		send.EndEdit();
		Assert.Equal(fee, send.TaxText.text);
		// Send is pressed only where the amount passed EndEdit.
		if (fee != "") send.SendButtonAct();
		Answer(modal);
	}

	// ---- VIP ----

	[Fact]
	public void VipGradeAndBenefits()
	{
		InLobby();
		Events.GradeIcon_Click();
		var vip = Opened<VipPopup>(p => p.GradeText.text != "");
		// A new guest is Bronze with 10 VIP points.
		Assert.Equal(("Bronze", "10"), (vip.GradeText.text, vip.PointText.text));
		Assert.Equal(new[] { "0", "1,000", "5,000", "20,000", "50,000", "100,000" }, vip.VipPointsRequiredList.Select(t => t.text));
		// The current grade's expiry is rich text starting with a color tag; grades not held show
		// "-".
		Assert.StartsWith("<color", vip.ExpirationDateList[0].text);
		Assert.Equal("-", vip.ExpirationDateList[1].text);
	}

	[Fact]
	public void VipRewardNeedsThePoints()
	{
		InLobby();
		Events.Reward_Click();
		var rewards = Opened<VipRewardPopup>(p => p.vipRewardList[0].gameObject.activeSelf);
		// The first reward costs 1,500 VIP points, more than a new guest's 10, so notEnoughVip
		// appears and no form opens.
		Assert.Equal(("Load 100", "1,500"), (rewards.vipRewardList[0].InfoText.text, rewards.vipRewardList[0].VipText.text));
		rewards.ItemButtonAct(0);
		Answer("vip.notEnoughVip");
		Assert.Null(Popup<VipRewardRegistPopup>());
	}

	[Fact]
	public void VipRewardRedeemed()
	{
		// Recorded before sign-in, so the lobby finds it while restoring purchases.
		UM_InAppPurchaseManager.TestRecordPurchase("ac_009");    // paid before: the lobby restores it (+2,000 VIP points)
		InLobby();
		Harness.Until(() => UserInfo.userGrade == "silver", 10, "the restored purchase");
		long chips = UserInfo.userChip;
		Events.Reward_Click();
		Opened<VipRewardPopup>(p => p.vipRewardList[0].gameObject.activeSelf).ItemButtonAct(0);
		var form = Opened<VipRewardRegistPopup>();
		// 10 starting points plus 2,000 restored, minus the reward's 1,500, leaves 510. The chip
		// line shows the balance after the 100,000 the reward takes.
		Assert.Equal(("510", (chips - 100000).FormatComma()), (form.VipText.text, form.ChipText.text));
		form.EmailInputfield.text = "me@example.com";
		form.NumberInputfield.text = "09171234567";
		form.PressSendButton();    // no country: nothing is sent
		Harness.Wait(1);
		// Without a country nothing is sent, so the balance is unchanged after a second of frames.
		Assert.Equal(chips, UserInfo.userChip);
		form.CountryInputfield.text = "PH";
		form.PressSendButton();
		Answer("event.Completed");
		Assert.Equal(chips - 100000, UserInfo.userChip);
		Assert.Null(Popup<VipRewardRegistPopup>());
	}

	[Fact]
	public void GradeUpAfterAPurchase()
	{
		InLobby();
		Events.Shop_Click();
		var shop = Opened<ShopPopup>();
		// Frames let the shop finish loading before a purchase is made.
		Harness.Wait(2);
		try
		{
			UM_InAppPurchaseManager.TestRecordPurchase("ac_008");    // +1,000 VIP points: silver
			shop.InappPurchase("ac_008");
			var up = Opened<UpgradePopup>();
			// The upgrade popup shows the first image of its list, and the VIP popup opens
			// alongside it.
			Assert.Same(up.ImageList[0], up.GradeImage.sprite);
			Assert.NotNull(Popup<VipPopup>());
			// The upgrade popup closes by itself.
			Harness.Until(() => !up.gameObject.activeSelf, 10, "the upgrade popup closed");
		}
		finally { AndroidInAppPurchaseManager.Client.Consume("ac_008"); }
	}

	// ---- events, settings, help, jackpot ----

	/// <summary>A new device in the older scene "Lobby", signed in there (its banner shows the event list came).</summary>
	static LobbyManager InOldLobby()
	{
		Harness.Start("Lobby");
		// Cleared after Start, so the old lobby must sign in on its own.
		UserInfo.ClearInfo();    // no one signed in yet (the lobby signs in by itself)
		Harness.Until(() => Object.FindObjectOfType<EventPopup>() != null, 30, "the event banner");
		return Object.FindObjectOfType<LobbyManager>();
	}

	[Fact]
	public void EventBannerHiddenForToday()
	{
		var lobby = InOldLobby();
		var banner = Object.FindObjectOfType<EventPopup>();
		Assert.True(banner.EventImage.gameObject.activeSelf);
		banner.OnOffButtonAct();
		// Hiding the banner stores today's day of month under ev_01. OpenEventPopup then skips it
		// for the rest of the day.
		Assert.Equal(System.DateTime.Now.Day, PlayerPrefs.GetInt("ev_01"));
		lobby.OpenEventPopup();
		Harness.Until(() => Object.FindObjectOfType<EventPopup>() == null, 10, "no banner today");
		// SetActiveAllEventPopup shows every banner regardless of that stored day.
		lobby.SetActiveAllEventPopup();
		Harness.Until(() => Object.FindObjectOfType<EventPopup>()?.EventImage.gameObject.activeSelf == true, 10, "every banner");
	}

	[Fact]
	public void EventsPageAndAnEntryNotYetEarned()
	{
		InOldLobby().PressEventBanner();
		var page = Opened<OpenEvent_Panel>(p => p.Panel_01_Submit_Count_Text.text != "");
		// With no entries yet the count reads 0/20 and neither the submit button nor any load
		// image can be pressed.
		Assert.Equal(("0/20", false), (page.Panel_01_Submit_Count_Text.text, page.Panel_01_Submit_Button.GetComponent<Button>().interactable));
		Assert.All(page.Panel_02_GetLoadImageList, i => Assert.False(i.GetComponent<Button>().interactable));
		page.PressSubmitbutton("MANGOPICKUP");
		var form = Opened<EventRegistPopup>();
		form.Inputfield.text = "09171234567";
		// Without a carrier chosen, apply sends nothing, so no modal appears.
		form.PressApplyButton();    // no carrier: nothing is sent
		Harness.Wait(1);
		Assert.Null(Popup<ModalPopup>());
		form.PressCarrierButton("SMART");
		form.PressApplyButton();
		// With a carrier chosen the request is sent, and it is refused because the entries are not
		// earned. The complete button stays hidden.
		Answer("event.notEnoughRequires");
		Assert.False(page.Panel_01_Complete_Button.activeSelf);
	}

	[Fact]
	public void OldMessageRowOpensAndCloses()
	{
		InOldLobby().Message_ButtonCilck();
		var rows = Opened<GeneralMessage>().transform.parent.GetComponentsInChildren<GeneralMessage>();
		rows[0].Click();
		// Opening a row makes its detail 100 tall and moves the next row's Message down by the
		// same 100.
		Harness.Until(() => rows[0].Detail_Image.GetComponent<RectTransform>().sizeDelta.y == 100 && rows[1].transform.Find("Message").localPosition.y == -100, 10, "the row opened");
		Assert.True(rows[0].IsDetailOpen && rows[0].Detail_Text.gameObject.activeSelf);
		rows[0].Click();
		// Closing the row moves the next row's Message back to 0.
		Harness.Until(() => !rows[0].IsDetailOpen && rows[1].transform.Find("Message").localPosition.y == 0, 10, "the row closed");
		// a row deletes the message it shows
		RES_MessageList Messages()
		{
			RES_MessageList box = null;
			// Reads the message list from the server directly, to get a real id for the row to
			// delete.
			MasterAgent.Instance.HttpSend<RES_MessageList>("message/list", false, new REQ_MessageList { messageType = "MESSAGE" }, r => box = r);
			Harness.Until(() => box != null, 10, "the messages");
			return box;
		}
		rows[1].MessageNum = (int)Messages().messageList.Single().id;
		rows[1].DeleteMessage();
		// Unity's equality makes a destroyed component compare equal to null, so this waits for
		// the row to be destroyed.
		Harness.Until(() => rows[1] == null, 10, "the row removed");
		Assert.Equal(0, Messages().messageCount);
	}

	[Fact]
	public void SettingsSwitchAndQuestionSent()
	{
		InLobby();
		Events.Setting_Click();
		var settings = Opened<SettingPopup>();
		settings.SoundButtonAct();
		// The sound switch takes effect at once: the off sprite shows and "false" is saved.
		Assert.Equal((settings.OffSprite, "false"), (settings.SoundSwitch.sprite, PlayerPrefs.GetString("IsSound_BGM")));
		var qna = settings.GetComponentInChildren<QandAPopup>();
		qna.Target_Inputfield.text = "Chips";
		qna.Content_Inputfield.text = "My bonus did not come";
		qna.Send();
		// The question form destroys itself once sent.
		Harness.Until(() => qna == null, 10, "the question sent");
		settings.CloseButtonAct();
		Harness.Until(() => Popup<SettingPopup>() == null, 10, "closed");
		// isSound is found false after the popup closes.
		Assert.False(UserInfo.isSound);
	}

	[Fact]
	public void HowToPlayTabs()
	{
		InLobby();
		Events.HowToPlay_Click();
		var help = Opened<New_TutorialPopup>();
		// Every entry sits under ListParent.
		Assert.All(help.GameUIList, g => Assert.Same(help.ListParent.transform, g.transform.parent));
		help.PressTab(1);
		Assert.All(help.GameRoomList, g => Assert.Same(help.ListParent.transform, g.transform.parent));
		// After tab 1 the room entries sit under ListParent and the UI entries are hidden.
		Assert.All(help.GameUIList, g => Assert.False(g.activeSelf));
	}

	[Fact]
	public void JackpotInfoOnlyOnce()
	{
		InLobby();
		var lobby = Object.FindObjectOfType<NewLobbyManager>();
		lobby.Jackpot_ButtonClick();
		var first = Opened<JackpotPopup>(p => p.WinnerNameText.text != "");
		Assert.Equal("Maria", first.WinnerNameText.text);
		lobby.Jackpot_ButtonClick();
		// A second click closes the open popup. Only one stays, so the info never stacks.
		Harness.Until(() => first == null, 10, "the first popup closed");
		Assert.Single(Canvas.GetComponentsInChildren<JackpotPopup>());
	}

	// ---- leaderboard ----

	/// <summary>A row's value as shown: "1.5M" (chips) or "1,234 Tongits".</summary>
	static double Value(TopRanker r)
	{
		// Tongits values have their unit word stripped; chip values keep a K, M or B suffix.
		string t = r.UserChipText.text.Replace(" Tongits", "");
		// For example "1.5M" becomes 1.5 × 1e6 = 1,500,000. "1,234" has no suffix, so unit is 1,
		// and NumberStyles.Number accepts the comma.
		double unit = t.EndsWith("B") ? 1e9 : t.EndsWith("M") ? 1e6 : t.EndsWith("K") ? 1e3 : 1;
		return double.Parse(unit > 1 ? t[..^1] : t, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) * unit;
	}

	/// <summary>The filled rows come first, in the board's order (highest value first); the rest are reset.</summary>
	static void Ordered(LeaderBoard_Panel board)
	{
		// Filled rows are the leading rows with a user id. Every later row must be fully blank.
		var filled = board.RankerList.TakeWhile(r => r.UserId.text != "").ToArray();
		Assert.NotEmpty(filled);
		Assert.All(board.RankerList.Skip(filled.Length), r => Assert.Equal(("", "", false), (r.UserId.text, r.UserChipText.text, r.ChipImage.activeSelf)));
		// OrderByDescending is stable, so this equality holds exactly when the values never rise
		// down the list.
		Assert.Equal(filled.Select(Value).OrderByDescending(v => v), filled.Select(Value));
		// No user may be listed twice.
		Assert.Equal(filled.Length, filled.Select(r => r.UserId.text).Distinct().Count());
	}

	[Fact]
	public void LeaderBoardRanksByChipsThenByRoundsWon()
	{
		InLobby();    // a first guest takes the welcome gift: 510,000 chips
		var welcome = Row(Inbox(), "Welcome");
		welcome.AcceptButtonAct(welcome.ButtonList[0]);
		Harness.Until(() => UserInfo.userChip == 510000, 10, "the gift");
		InLobby();    // a second guest, with 500,000, opens the board: the chips board, the first guest above him
		Events.LeaderBoard_Click();
		var board = Opened<LeaderBoard_Panel>(p => p.MyRankText.text != "");
		// The current tab's button is the one that cannot be pressed.
		Assert.Equal(("Chips", "Tongits", false, true), (board.TabTextList[0].text, board.TabTextList[1].text, board.TabList[0].interactable, board.TabList[1].interactable));
		// 500,000 chips is shown as 500K.
		Assert.Equal((UserInfo.userId.ToString(), "500K"), (board.MyRanker.UserId.text, board.MyRanker.UserChipText.text));
		int before = int.Parse(board.MyRankText.text);
		Ordered(board);
		// the rounds-won board: none won yet, so below everyone listed with a win
		board.PressTab(1);
		Harness.Until(() => board.MyRanker.UserChipText.text == "0 Tongits", 10, "the Tongits board");
		Assert.False(board.TabList[1].interactable);
		Ordered(board);
		Assert.All(board.RankerList.Where(r => r.UserId.text != ""), r => Assert.EndsWith(" Tongits", r.UserChipText.text));
		// A guest with no rounds won must rank below every listed player who has at least one win.
		Assert.True(int.Parse(board.MyRankText.text) > board.RankerList.Count(r => r.UserId.text != "" && Value(r) > 0));
		// 100,000 gift chips put him above the first guest
		var gift = Rows(Inbox("GIFTCHIP")).Single();
		gift.ReceiveButtonAct();
		Harness.Until(() => UserInfo.userChip == 600000, 10, "the gift chips");
		board.PressTab(0);
		Harness.Until(() => board.MyRanker.UserChipText.text == "600K", 10, "the chips board");
		// 600,000 chips now outranks the first guest's 510,000, so the rank number falls.
		Assert.True(int.Parse(board.MyRankText.text) < before);
		Ordered(board);
	}
}
