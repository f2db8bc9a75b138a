// The older scene "Lobby" (no code loads it; the Player starts it by name): a login panel inside the lobby,
// LoginManager's automatic Google / Game Center sign-in, then LobbyManager's lobby.
using Com.Selreria.Casino.Service;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public static partial class Tables
{
	/// <summary>
	/// Only the scene entry is added here. The popups this scene loads are registered by the lobby
	/// tables.
	/// </summary>
	static void RegisterOldLobby()
	{
		Engine.Scenes["Lobby"] = OldLobby;
	}

	static void OldLobby()
	{
		Master();
		Sounds(LobbySounds);
		var canvas = Engine.Placeholder("Canvas", typeof(Canvas));
		var login = Engine.Placeholder("LoginManager", typeof(LoginManager), typeof(SetLanguage)).GetComponent<LoginManager>();
		var lobby = Engine.Placeholder("LobbyManager", typeof(LobbyManager), typeof(NotificationService)).GetComponent<LobbyManager>();
		login.Canvas = lobby.Canvas = canvas;
		login.LobbyManager = lobby;
		lobby.loginManager = login;
		lobby.Login_Panel = login.Login_Panel;
		login.Login_Panel.transform.SetParent(canvas.transform, false);
		login.Loading_Slider.maxValue = 100;
		// The slider, its text and the version label are moved under Login_Panel, so hiding that
		// panel hides them too.
		login.Loading_Slider.transform.SetParent(login.Login_Panel.transform, false);
		login.Loading_Slider_Text.transform.SetParent(login.Login_Panel.transform, false);
		login.ClientVersion_Text.transform.SetParent(login.Login_Panel.transform, false);
		lobby.notificationService = lobby.GetComponent<NotificationService>();
		Engine.Fill(lobby, "GradeImageList", 6);
		var bonus = lobby.BonusChipPanel.GetComponent<BonusChip_Panel>();
		Engine.Fill(bonus, "Chips", 5);
		Engine.Fill(bonus, "ChipSpriteList", 5);
		// Five positions are made, matching the five chips and chip sprites filled above; each
		// starts as Vector3.zero.
		bonus.ChipsPosition = new Vector3[5];
		lobby.LoadingPanel.SetActive(false);
		lobby.SearchingPanel.SetActive(false);
		lobby.ConfirmPanel.SetActive(false);
		lobby.VipText.SetActive(false);
	}
}
