// The scene and prefab tables: what Unity's scenes and prefabs would hold, in their plainest form. Each scene's
// root objects carry the components its code finds, with the values the editor would have set where the code reads them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Tables
{
	public static void Register()
	{
		Engine.Scenes["Login"] = Login;
		LoginPrefabs();
		RegisterLobby();
		RegisterRoom();
		RegisterPontoon();
		RegisterOldLobby();
		RegisterLobbyPopups();
	}

	/// <summary>The agent that every scene uses; kept across scenes, so a scene only makes it when it is missing.</summary>
	static void Master()
	{
		if (MasterAgent.Instance != null) return;
		var a = Engine.Placeholder("MasterAgent", typeof(AudioSource), typeof(MasterAgent)).GetComponent<MasterAgent>();
		// Its overlays are hidden until the code opens them.
		foreach (var g in new[] { a.LoadingPanel, a.NetworkPanel, a.SearchingPanel, a.ConfirmPanel }) g.SetActive(false);
	}

	static void Login()
	{
		Master();
		Engine.Placeholder("AssetBundleAgent", typeof(AssetBundleAgent));
		Engine.Placeholder("FPSDisplay", typeof(FPSDisplay));
		Sounds(LobbySounds);
		Engine.Placeholder("Canvas", typeof(Canvas));
		var m = Engine.Placeholder("NewLoginManager", typeof(NewLoginManager)).GetComponent<NewLoginManager>();
		m.LoadingSlider.maxValue = 100;
		// The panels hold their controls, hidden until the code opens them; the buttons call what the editor wired.
		Under(m.ButtonsPanel, m.SocialButton, m.SignUpButton, m.SignInButton, Wired("GuestButton", m.GuestLoginButton), Wired("FacebookButton", m.Facebook_Click));
		Under(m.SignInPanel, m.SignInEmailText, m.SignInEmailInputField, m.SignInErrorEmail, m.SignInPasswordInputField, m.SignInErrorPassword,
			m.SignInForgetMyPW, m.SignInSignUpButton, Wired("SignInCloseButton", m.SignInCloseButtonClick));
		Under(m.ResetPasswordPanel, m.ResetEmailInputField, m.ErrorResetEmail, m.SendButton, m.ResetCodeInputField, m.ErrorResetCode, m.ResetPasswordInputField,
			m.ErrorResetPassword, m.ResetConfirmPasswordInputField, m.ErrorResetConfirmPassword, m.ChangePassword, Wired("ResetPasswordCloseButton", m.ResetPasswordCloseButtonClick));
		Under(m.SilderPanel, m.LoadingSlider, m.LoadingSliderText);
		m.SocialButton.onClick.AddListener(m.SocialLoginButtonClick);
		m.SignUpButton.onClick.AddListener(m.SignupButtonClick);
		m.SignInButton.onClick.AddListener(m.SigninButtonClick);
		m.SignInForgetMyPW.AddComponent<Button>().onClick.AddListener(m.ResetPasswordOpen);
		m.SignInSignUpButton.onClick.AddListener(m.SignInSignUpButtonClick);
		m.SendButton.onClick.AddListener(m.SendButtonClick);
		m.ChangePassword.onClick.AddListener(m.ChangePasswordButtonClick);
		m.SignInSignUpButton.interactable = m.SendButton.interactable = m.ChangePassword.interactable = false;
		foreach (var g in new[] { m.SignInPanel, m.ResetPasswordPanel, m.SilderPanel, m.BlockPanel, m.SignInErrorEmail, m.SignInErrorPassword,
			m.ErrorResetEmail, m.ErrorResetCode, m.ErrorResetPassword, m.ErrorResetConfirmPassword })
			g.SetActive(false);
	}

	/// <summary>The sign-up form (e-mail sign-up, and the one-time registration after a Google / Game Center sign-in).</summary>
	static void LoginPrefabs()
	{
		Engine.Prefabs["Prefabs/SignUp_Panel"] = new[] { typeof(SignUpPopup) };
		var p = Resources.Load<GameObject>("Prefabs/SignUp_Panel").GetComponent<SignUpPopup>();
		p.SignUpButton.interactable = false;
		foreach (var g in new[] { p.ErrorEmail, p.ErrorPassword, p.ErrorConfirmPassword, p.ErrorNickName }) g.SetActive(false);
	}

	/// <summary>The scene's AudioSetterUnit with the sounds its code plays.</summary>
	static void Sounds(params string[] names)
	{
		Engine.Placeholder("AudioSetterUnit", typeof(AudioSetterUnit)).GetComponent<AudioSetterUnit>().audioClips =
			names.Select(n => new AudioSetterUnit.AudioClipEntry { audioName = n, audioClip = Resources.Load<AudioClip>("Sound/" + n) }).ToArray();
	}

	/// <summary>The sounds of the login and lobby scenes.</summary>
	static readonly string[] LobbySounds = { "button", "bgm", "bonusChip", "getChip", "Mission_pop", "Mission_result_pop", "slotBettingButton", "slotStart", "slotStop", "slotWin", "bigWin" };

	static void Under(GameObject parent, params UnityEngine.Object[] children)
	{
		foreach (var c in children) (c is GameObject g ? g.transform : ((Component)c).transform).SetParent(parent.transform, false);
	}

	static Button Wired(string name, UnityEngine.Events.UnityAction action)
	{
		var b = Engine.Placeholder(name, typeof(Button)).GetComponent<Button>();
		b.onClick.AddListener(action);
		return b;
	}
}
