// Scene "Login" (and the older scene "Lobby"): the sign-in jobs, run as the Player joins the client to the engine and
// the server stand-in, and the field checks and sign-in outcomes they rest on.
using System;
using System.Linq;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a scene with Harness.Start and drives NewLoginManager, SignUpPopup or the older
/// LoginManager through direct calls or Program.Run commands. It then checks the scene the client
/// lands in, the token kept in PlayerPrefs, and the texts of modals and error labels.
/// </summary>
public class LoginTests
{
	/// <summary>
	/// Path prefix of the sign-up popup clone under Canvas. It only resolves once a SignUp_Panel
	/// clone exists there, whether Form or the login manager opened it.
	/// </summary>
	const string FormPath = "Canvas/SignUp_Panel(Clone)/";
	/// <summary>
	/// Looked up on every read because a scene load replaces the manager. A cached reference would
	/// point at the destroyed one after Harness.Start or LoadScene.
	/// </summary>
	static NewLoginManager Login => UnityEngine.Object.FindObjectOfType<NewLoginManager>();
	/// <summary>
	/// Defaults to "", so tests compare against "" to mean that no token is stored.
	/// </summary>
	static string Token => PlayerPrefs.GetString("NewAccessToken", "");
	/// <summary>
	/// "t" plus the first 12 hex digits of a new GUID gives each call its own address. Sign-up
	/// tests therefore never meet an account made by an earlier call or run.
	/// </summary>
	static string Mail() => "t" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.com";

	/// <summary>
	/// Program.Run must answer exactly "typed". Any other answer, such as a path that finds
	/// nothing, fails the test at this call.
	/// </summary>
	static void Type(string path, string text) => Assert.Equal("typed", Program.Run("type " + path + " " + text));
	/// <summary>
	/// Assumes the object at the path carries a UnityEngine.UI.Text component.
	/// </summary>
	static string TextAt(string path) => Program.Find(path).GetComponent<Text>().text;

	/// <summary>Waits for the modal with this message, then presses its OK (once it has opened).</summary>
	static void Ok(string message)
	{
		// The null-conditional keeps the wait polling while no ModalPopup exists yet. The same
		// string is both the text to match and the label reported if the wait runs out.
		Harness.Until(() => UnityEngine.Object.FindObjectOfType<ModalPopup>()?.Messagetext.text == message, 20, message);
		Harness.Wait(0.5f);
		UnityEngine.Object.FindObjectOfType<ModalPopup>().OKButtonAct();
	}

	/// <summary>The sign-up form opened by itself, as the code opens it.</summary>
	static SignUpPopup Form()
	{
		// The prefab is parented to Canvas, so its clone is named SignUp_Panel(Clone) and matches
		// FormPath.
		var form = Helper.PrefabLoad("Prefabs/SignUp_Panel", GameObject.Find("Canvas"), false).GetComponent<SignUpPopup>();
		// An empty ResultAction means the form's outcome is observed only through the modal and
		// scene changes the tests wait for.
		form.ResultAction = ok => { };
		return form;
	}

	static SignUpPopup Fill(string email, string password, string confirm, string nick)
	{
		// Lets the form finish appearing before the first field is typed into.
		Harness.Wait(0.1f);
		Type(FormPath + "EmailInputField", email);
		// Password is typed before the confirmation. The confirmation check compares against
		// whatever the password field holds at that moment.
		Type(FormPath + "PasswordInputField", password);
		Type(FormPath + "ConfirmPasswordInputField", confirm);
		Type(FormPath + "NickNameInputField", nick);
		// Returns whichever SignUpPopup is in the scene rather than a passed one, so Fill also
		// serves forms opened by the login manager itself.
		return UnityEngine.Object.FindObjectOfType<SignUpPopup>();
	}

	[Fact]
	public void GuestSignInReachesTheLobby()
	{
		Harness.Start("Login");
		Login.GuestLoginButton();
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the lobby");
		// A non-empty access token and an open API socket are what a finished guest sign-in leaves
		// behind.
		Assert.False(string.IsNullOrEmpty(UserInfo.accessToken));
		Assert.True(MasterAgent.Instance.IS_ApiSocket);
	}

	[Fact]
	public void TheStoredTokenSignsInAgainWithoutAButton()
	{
		Harness.Start("Login");
		Login.GuestLoginButton();
		Harness.Until(() => Token != "", 15, "the token");
		var token = Token;
		// Reloading Login with the token still in PlayerPrefs acts as a new launch of the app.
		SceneManager.LoadScene("Login");
		Harness.Wait(0.1f);
		// Read shortly after the reload: hidden buttons show the automatic sign-in has begun
		// without any press.
		Assert.False(Login.ButtonsPanel.activeSelf);
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the lobby");
		// The reload signs in with the stored token itself, not a new one.
		Assert.Equal(token, UserInfo.accessToken);
		Assert.True(MasterAgent.Instance.IS_ApiSocket);
	}

	[Fact]
	public void FacebookSignInReachesTheLobbyAndIsRemembered()
	{
		Harness.Start("Login");
		Login.Facebook_Click();
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the lobby");
		Assert.Equal("F", PlayerPrefs.GetString("SOCIAL_PLATFORM"));
	}

	[Fact]
	public void GoogleSignInAsksForTheOneTimeRegistration()
	{
		Harness.Start("Login");
		Login.SocialLoginButtonClick();
		Harness.Until(() => UnityEngine.Object.FindObjectOfType<SignUpPopup>() != null, 15, "the sign-up form");
		var form = Fill(Mail(), "secret1", "secret1", "Googler");
		// The title and the hidden cancel button set this one-time registration apart from the
		// plain e-mail sign-up form.
		Assert.Equal("Fill up the form (one-time registration per account)", form.TitleText.text);
		Assert.False(form.CancelButton.gameObject.activeSelf);
		form.SignUpButtonClick();
		Ok("join.OK");
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the lobby");
	}

	[Fact]
	public void ARefusedGoogleSignInUnblocksTheButtons()
	{
		Harness.Start("Login");
		Harness.Wait(0.1f);
		// With the platform switched, the Google request is refused. The finally block restores
		// Android whether or not the waits succeed, so later tests see the usual platform.
		Application.platform = RuntimePlatform.WindowsEditor;    // no Google account: the server refuses
		try
		{
			Login.SocialLoginButtonClick();
			Harness.Until(() => !Login.ButtonBlock.activeSelf, 15, "the buttons unblocked");
			Assert.True(Login.ButtonsPanel.activeSelf);
		}
		finally { Application.platform = RuntimePlatform.Android; }
		// After the refusal the unblocked guest button still works and leads to the lobby.
		Login.GuestLoginButton();    // a guest, with no registration form
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the lobby");
	}

	[Fact]
	public void EmailSignUpMakesTheAccountAndRefusesItTwice()
	{
		Harness.Start("Login");
		var mail = Mail();
		Login.SignupButtonClick();
		// The sign-up button first shows this notice. Pressing its OK is what opens the form that
		// Fill then types into.
		Ok("Already have an account, \n Click \n 'Existing account'");
		Fill(mail, "secret1", "secret1", "Mailer").SignUpButtonClick();
		Ok("join.OK");
		// A second form is opened by hand after the first sign-up succeeded, to try the same
		// address again.
		Form();
		Fill(mail, "secret1", "secret1", "Another").SignUpButtonClick();
		Harness.Until(() => Program.Find(FormPath + "ErrorEmail").activeSelf, 15, "the refusal");
		Assert.Equal("The email address you entered is already in use", TextAt(FormPath + "ErrorEmail/Text"));
		// The refusal does not undo the first account's session, so the lobby still opens.
		Harness.Until(() => Harness.Scene == "NewLobby", 30, "the lobby");
	}

	[Fact]
	public void EmailSignInSendsWhatIsTyped()
	{
		const string panel = "NewLoginManager/SignInPanel/";
		Harness.Start("Login");
		var mail = Mail();
		Form();
		Fill(mail, "secret1", "secret1", "Signer").SignUpButtonClick();
		Ok("join.OK");
		// Kept to prove that signing in later reaches the same account.
		long id = UserInfo.userId;
		Harness.Start("Login");    // another device
		Harness.Wait(0.1f);
		// A stale token is planted after the scene starts. A refused sign-in emptying it to "" is
		// the sign the test waits for next.
		PlayerPrefs.SetString("NewAccessToken", "left-over");
		Program.Run("click NewLoginManager/ButtonsPanel/SignInButton");
		Type(panel + "SignInEmailInputField", mail);
		Type(panel + "SignInPasswordInputField", "wrong12");
		Assert.Equal("clicked", Program.Run("click " + panel + "SignInSignUpButton"));
		Harness.Until(() => Token == "", 15, "the refusal");
		// After the wrong password both the buttons come back and the block panel is gone, so the
		// user can try again.
		Assert.True(Login.ButtonsPanel.activeSelf && !Login.BlockPanel.activeSelf);
		Type(panel + "SignInPasswordInputField", "secret1");
		Program.Run("click " + panel + "SignInSignUpButton");
		Harness.Until(() => Harness.Scene == "NewLobby" && UnityEngine.Object.FindObjectOfType<NewLobbyManager>().isLobby, 30, "the lobby");
		// The tuple compares the user id and the nickname shown in the lobby in one assertion.
		Assert.Equal((id, "Signer"), (UserInfo.userId, TextAt("NewLobbyManager/usernameText")));
	}

	[Theory]
	[InlineData("EmailInputField", "me@mail", "ErrorEmail", "Wrong Email Address.")]
	[InlineData("PasswordInputField", "12345", "ErrorPassword", "Must be at least 6 characters")]
	[InlineData("ConfirmPasswordInputField", "secret2", "ErrorConfirmPassword", "Password do not match, check and try again")]
	[InlineData("NickNameInputField", "abc", "ErrorNickName", "Use 4 to 16 characters")]
	public void SignUpFieldChecksRefuseWithTheirMessage(string field, string text, string error, string message)
	{
		Harness.Start("Login");
		Form();
		// Starts from four valid values so that the single field retyped below is the only reason
		// the button turns off. For example, "abc" is one character short of the four-character
		// minimum.
		var form = Fill("me@mail.info", "secret1", "secret1", "Tester");
		Assert.True(form.SignUpButton.interactable);
		Type(FormPath + field, text);
		Assert.False(form.SignUpButton.interactable);
		Assert.Equal(message, TextAt(FormPath + error + "/Text"));
	}

	[Fact]
	public void APasswordChangedAfterItsConfirmationIsConfirmedAgain()
	{
		Harness.Start("Login");
		Form();
		var form = Fill("me@mail.com", "secret1", "secret1", "Tester");
		Type(FormPath + "PasswordInputField", "secret2");
		Assert.False(form.SignUpButton.interactable);
	}

	[Theory]
	[InlineData("SignInPanel/SignInEmailInputField", "me@mail", "SignInPanel/SignInErrorEmail", "Wrong Email Address.")]
	[InlineData("SignInPanel/SignInPasswordInputField", "12345", "SignInPanel/SignInErrorPassword", "Must be at least 6 characters.")]
	[InlineData("ResetPasswordPanel/ResetEmailInputField", "me@mail.c", "ResetPasswordPanel/ErrorResetEmail", "Wrong Email Address.")]
	[InlineData("ResetPasswordPanel/ResetPasswordInputField", "12345", "ResetPasswordPanel/ErrorResetPassword", "Must be at least 6 characters.")]
	[InlineData("ResetPasswordPanel/ResetConfirmPasswordInputField", "other1", "ResetPasswordPanel/ErrorResetConfirmPassword", "Password do not match, check and try again.")]
	public void SignInAndResetFieldChecksShowTheirMessage(string field, string text, string error, string message)
	{
		Harness.Start("Login");
		Harness.Wait(0.1f);
		// Both the sign-in and reset panels are opened, so any of the InlineData paths under
		// either panel can be typed into. Their messages end with a period, unlike the sign-up
		// form's.
		Login.SigninButtonClick();
		Login.ResetPasswordOpen();
		Type("NewLoginManager/" + field, text);
		Assert.True(Program.Find("NewLoginManager/" + error).activeSelf);
		Assert.Equal(message, TextAt("NewLoginManager/" + error + "/Text"));
	}

	[Fact]
	public void TheSignInAndResetButtonsWaitForTheirChecks()
	{
		Harness.Start("Login");
		Harness.Wait(0.1f);
		var m = Login;
		m.SigninButtonClick();
		Type("NewLoginManager/SignInPanel/SignInEmailInputField", "me@example.info");
		// An e-mail alone is not enough: sign-in needs a valid password as well.
		Assert.False(m.SignInSignUpButton.interactable);
		Type("NewLoginManager/SignInPanel/SignInPasswordInputField", "123456");
		Assert.True(m.SignInSignUpButton.interactable);
		m.SignInCloseButtonClick();
		// Closing the sign-in panel clears its fields and disables its button again.
		Assert.False(m.SignInSignUpButton.interactable);
		Assert.Equal("", m.SignInEmailInputField.text);
		m.ResetPasswordOpen();
		Type("NewLoginManager/ResetPasswordPanel/ResetEmailInputField", "me@example.info");
		// The send button needs only a valid e-mail.
		Assert.True(m.SendButton.interactable);
		Type("NewLoginManager/ResetPasswordPanel/ResetPasswordInputField", "123456");
		Type("NewLoginManager/ResetPasswordPanel/ResetConfirmPasswordInputField", "123456");
		// Matching passwords without a reset code still leave the change button off.
		Assert.False(m.ChangePassword.interactable);
		Type("NewLoginManager/ResetPasswordPanel/ResetCodeInputField", "123456");
		Type("NewLoginManager/ResetPasswordPanel/ResetConfirmPasswordInputField", "123456");
		Assert.True(m.ChangePassword.interactable);
		Type("NewLoginManager/ResetPasswordPanel/ResetPasswordInputField", "654321");    // no longer confirmed
		Assert.False(m.ChangePassword.interactable);
	}

	[Fact]
	public void AMailedResetCodeChangesThePassword()
	{
		const string reset = "NewLoginManager/ResetPasswordPanel/";
		Harness.Start("Login");
		var mail = Mail();
		Form();
		Fill(mail, "secret1", "secret1", "Resetter").SignUpButtonClick();
		Ok("join.OK");
		Login.ResetPasswordOpen();
		// Prefixing "x" gives an address no account uses, which the server answers with
		// NOT_EXIST_EMAIL.
		Type(reset + "ResetEmailInputField", "x" + mail);
		Login.SendButtonClick();
		Ok("email.NOT_EXIST_EMAIL");
		Type(reset + "ResetEmailInputField", mail);
		Login.SendButtonClick();
		Ok("email.OK");
		RES_MessageList box = null;
		// The sign-up above left this user signed in, so the mailed reset code can be read from
		// the user's own NOTICE messages. First throws if no message titled "Password reset" is
		// among the 50 rows.
		MasterAgent.Instance.HttpSend<RES_MessageList>("message/list", false, new REQ_MessageList { messageType = "NOTICE", rowCount = 50 }, r => box = r);
		Harness.Until(() => box != null, 10, "the mail");
		var code = box.messageList.First(x => x.title == "Password reset").content;
		// A wrong code is tried first, and it must fail before the real code succeeds.
		Type(reset + "ResetCodeInputField", "000000");
		Type(reset + "ResetPasswordInputField", "newpass1");
		Type(reset + "ResetConfirmPasswordInputField", "newpass1");
		Login.ChangePasswordButtonClick();
		Ok("password.FAILED");
		Type(reset + "ResetCodeInputField", code);
		Login.ChangePasswordButtonClick();
		Ok("password.OK");
		Harness.Until(() => !Login.ResetPasswordPanel.activeSelf, 10, "the reset panel closed");
	}

	[Theory]
	[InlineData("9.0.0", "modal.maintenance 30")]
	[InlineData("0.9.0", "modal.updateNow")]
	public void MaintenanceAndUpdateRequiredShowTheirNoticeAndQuit(string version, string message)
	{
		bool quit = false;
		Action onQuit = () => quit = true;
		// Both values are set before the scene starts, so the version check on the guest sign-in
		// sees them. "9.0.0" expects the maintenance notice and "0.9.0" the update notice.
		Application.version = version;
		Application.quitting += onQuit;
		try
		{
			Harness.Start("Login");
			Login.GuestLoginButton();
			Ok(message);
			Harness.Until(() => quit, 10, "the quit");
			// The app quits from the Login scene without ever moving to the lobby.
			Assert.Equal("Login", Harness.Scene);
		}
		finally { Application.version = "1.0.0"; Application.quitting -= onQuit; }
	}

	[Fact]
	public void AnUnknownStoredTokenIsDroppedAndTheButtonsComeBack()
	{
		Harness.Start("Login");
		// Stored right after Harness.Start, yet the scene's automatic sign-in still picks it up,
		// as the hidden buttons below show.
		PlayerPrefs.SetString("NewAccessToken", "no-such-token");
		Harness.Wait(0.1f);
		Assert.False(Login.ButtonsPanel.activeSelf);
		Harness.Until(() => Login.ButtonsPanel.activeSelf, 15, "the buttons");
		// The server refused the token and the client dropped it, leaving "".
		Assert.Equal("", Token);
	}

	[Fact]
	public void AnOutOfDateTokenIsRefreshedAndTheLobbyOpens()
	{
		Harness.Start("Login");
		Login.GuestLoginButton();
		Harness.Until(() => Token != "", 15, "the first token");
		var first = Token;
		// A second guest sign-in issues a new token, which leaves the first one out of date.
		Login.GuestLoginButton();
		Harness.Until(() => Token != "" && Token != first, 15, "the second token");
		var second = Token;
		Harness.Start("Login");    // a new launch that has only the out-of-date token stored
		PlayerPrefs.SetString("NewAccessToken", first);
		Harness.Until(() => Harness.Scene == "NewLobby" && UnityEngine.Object.FindObjectOfType<NewLobbyManager>().isLobby, 30, "the lobby");
		// The lobby opens on a third token, neither empty nor one of the two earlier ones, so the
		// stale token was refreshed rather than reused.
		Assert.DoesNotContain(Token, new[] { "", first, second });
		Assert.Equal((Token, true, "500,000"), (UserInfo.accessToken, MasterAgent.Instance.IS_ApiSocket, TextAt("NewLobbyManager/UserChipText")));
	}

	[Fact]
	public void AnUnreachableServerShowsItsError()
	{
		Harness.Start("Login");
		// Points the client at a server address the test expects to fail.
		Global.LocalServer = "http://127.0.0.1:9";
		Login.GuestLoginButton();
		Harness.Until(() => UnityEngine.Object.FindObjectOfType<ModalPopup>()?.Messagetext.text == "NETWORK_ERROR", 20, "the error");
		Assert.Equal("ERROR", UnityEngine.Object.FindObjectOfType<ModalPopup>().Titletext.text);
		// The block panel stays up behind the error modal.
		Assert.True(Login.BlockPanel.activeSelf);
	}

	[Fact]
	public void TheOlderLobbySignsInWithGoogleAndAsksForARating()
	{
		Harness.Start("Lobby");
		UserInfo.ClearInfo();    // a fresh start: no one is signed in yet
		var login = UnityEngine.Object.FindObjectOfType<LoginManager>();
		// The older LoginManager counts its sign-in steps. The test waits for the count to reach
		// 3, then for the login panel to close.
		Harness.Until(() => login.LoginCount == 3, 20, "the sign-in");
		Harness.Until(() => !login.Login_Panel.activeSelf, 30, "the lobby");
		Assert.Equal(100f, login.Loading_Slider.value);
		Assert.Equal(UserInfo.userId.ToString(), UnityEngine.Object.FindObjectOfType<LobbyManager>().userId.text);
		Assert.True(Program.Find("Canvas/ReviewPopup(Clone)").activeSelf);
	}
}
