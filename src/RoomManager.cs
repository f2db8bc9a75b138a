/*
 * Runs the card-table room scene. Awake copies the inspector-assigned panels and buttons into the
 * shared GameAgent and MasterAgent singletons. It also registers a server-push handler and a
 * socket-timeout handler. Button handlers build request messages and send them through
 * Master.GameSocketSend, and every reply is routed into Service.ProcessRun. Update runs three
 * checks each frame: the Escape key, a socket-error flag raised by the timeout callback, and a
 * timer that fires if the join reply never arrives.
 */
using DG.Tweening;

using Firebase.Messaging;

using I2.Loc;

using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using Newtonsoft.Json;

using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Service;
using Com.Selreria.Casino.Support;

public class RoomManager : MonoBehaviour
{
	/// <summary>
	/// Receives every socket reply and server push through ProcessRun. Awake never assigns it, so
	/// it must be set in the inspector.
	/// </summary>
	public GameService Service;
	public GameObject Canvas;

	//BackGround
	public GameObject BackgroundActiveImage;

	//Panel
	public GameObject MainPanel;
	public GameObject PotPanel;
	public GameObject DealerPanel;
	public GameObject CenterPanel;
	public GameObject LeftUserPanel;
	public GameObject CenterUserPanel;
	public GameObject RightUserPanel;
	public GameObject LeftResultPanel;
	public GameObject RightResultPanel;
	public GameObject CenterResultPanel;
	public GameObject PlayerMeldPanel;
	public GameObject LeftUserMeldPanel;
	public GameObject RightUserMeldPanel;
	public GameObject HandCardPanel;
	public GameObject DeckPanel;
	public GameObject BonusPanel;
	public GameObject BonusPanelBackImage;
	public GameObject ResultChipPanel;
	public Text ResultChipText;
	public Text PotChipText;
	public Text ScoreText;
	public GameObject DumpPanel;
	public GameObject DrawActionPanel;
	public GameObject HitterWinPanel;
	public GameObject SortPanel;
	public Button BetButton;
	public Button DrawButton;
	public Button SuitSortButton;
	public Button NumberSortButton;
	public GameObject ChattiongPanel;
	public Button LeftUserSitButton;
	public Button RightUserSitButton;
	public Button CenterUserSitButton;
	public GameObject BlockPanel;
	public GameObject NetworkPanel;
	public GameObject ClockPanel;
	public Text Warning_Text;
	public Image MyTurn;
	public GameObject LoadingPanel;
	public GameObject PotInfoPanel;
	public NotificationService notificationService;
	public GameObject RoomInfoPanel;
	public GameObject DrawImage;
	public GameObject HitterWinTextPanel;
	public GameObject WinStreakPanel;
	public GameObject TrophyImage;
	public GameObject WinStreakNumber1;
	public GameObject WinStreakNumber2;
	public GameObject BigGestWinPanel;
	public Text BigGestWinChipText;
	public GameObject WinPanel;
	public GameObject LosePanel;
	public GameObject StarLineImage;
	public GameObject CoinButton;
	public GameObject MangoButton;
	/// <summary>
	/// Menus[0] is the toggle button and the anchor point; entries from index 1 upward slide out to
	/// its right when the bar opens.
	/// </summary>
	public Button[] Menus;
	/// <summary>
	/// Emoticons[0] is the toggle and anchor; the other entries slide out to its left, using
	/// negative x positions.
	/// </summary>
	public Button[] Emoticons;
	public Button DirtyLookEmoticon;
	public Button SlipperEmoticon;
	public GameObject[] HitterWinText;
	public Image BackgroundLeft;
	public Image BackgroundRight;
	public Sprite MissionRoomTableImage;




	//Object
	private MasterAgent Master;
	private GameAgent GameMaster;

	//Local
	private bool SortCardNumber = false;
	/// <summary>
	/// Only one of the menu bar and the emoticon bar is open at a time, because opening either one
	/// first closes the other.
	/// </summary>
	private bool IsMenuOpen = false;
	private bool IsEmoticonOpen = false;
	/// <summary>
	/// Stops repeated Escape presses from starting overlapping leave flows. Only the draw, shuffle
	/// and cancel popups in LeaveButtonClick clear it again.
	/// </summary>
	private bool IsLeaveButtonClick = false;
	// socket error
	private bool IsGameSocketError = false;
	private string SocketError = "";

	//back button
	private bool IsBackKeyDown = false;

	public GameObject Mission;
	public GameObject MissionPanel;
	public GameObject MissionResult;
	public GameObject TableItemPanel;
	public GameObject ShopIcon;
	public GameObject MegaPhoneIcon;

	/// <summary>
	/// Name-to-object pair set in the inspector; Start registers each name as a key in
	/// GameMaster.DicEffect.
	/// </summary>
	[System.Serializable]
	public class Effect
	{
		public string name;
		public GameObject effect;
	}

	public Effect[] effects;

	//join timer
	private const float JoinMaxWaitTime = 15.0f;
	/// <summary>
	/// Keeps the join-timeout popup to a single showing. Socket-error handling also sets it, so no
	/// join popup follows an error popup.
	/// </summary>
	private bool Is_JoinMaxWaitTime = false;
	/// <summary>
	/// Adds Time.deltaTime every frame until the join arrives, and is never reset in this class.
	/// </summary>
	private float JoinWaitTime = 0;


	//-----------------------------

	private void Awake()
	{
		Master = MasterAgent.Instance;
		GameMaster = GameAgent.Instance;


		// The socket layer reports timeouts and disconnects through this callback, which only
		// records the error code.
		Master.GameSocketTimeOutClose = GameSocketTimeOutClose;



		// The tutorial opens only for a new player whose Tutorial_Game preference is empty, and
		// never on the tutorial server.
		if (UserInfo.isNewPlayer && string.IsNullOrEmpty(PlayerPrefs.GetString("Tutorial_Game")) && Global.TargetServer != Global.TargetServerType.TUTORIAL)
		{
			GameObject p = Helper.PrefabLoad("Prefabs/Popup/Tutorial_Panel", GameObject.Find("Canvas"));
			p.GetComponent<TutorialPopup>().ShowTutorial("Tutorial_Game");
		}

		Com.Selreria.Casino.Common.GameInfo.isRoom = true;


		this.gameObject.AddComponent<GameService>();


		//MasterAgent 에서 쓸 패널을 선언 해준다.
		GameMaster.canvas = Canvas;
		GameMaster.BackgroundActiveImage = BackgroundActiveImage;
		GameMaster.MainPanel = MainPanel;
		GameMaster.DealerPanel = DealerPanel;
		GameMaster.CenterPanel = CenterPanel;
		GameMaster.LeftUserPanel = LeftUserPanel;
		GameMaster.CenterUserPanel = CenterUserPanel;
		GameMaster.RightUserPanel = RightUserPanel;
		GameMaster.LeftResultPanel = LeftResultPanel;
		GameMaster.RightResultPanel = RightResultPanel;
		GameMaster.CenterResultPanel = CenterResultPanel;
		GameMaster.DumpPanel = DumpPanel;
		GameMaster.PotPanel = PotPanel;
		GameMaster.DrawActionPanel = DrawActionPanel;
		GameMaster.HitterWinPanel = HitterWinPanel;

		GameMaster.PlayerMeldPanel = PlayerMeldPanel;
		GameMaster.LeftUserMeldPanel = LeftUserMeldPanel;
		GameMaster.RightUserMeldPanel = RightUserMeldPanel;
		GameMaster.HandCardPanel = HandCardPanel;
		GameMaster.BonusPanel = BonusPanel;
		GameMaster.BonusPanelBackImage = BonusPanelBackImage;

		GameMaster.ResultChipPanel = ResultChipPanel;
		GameMaster.ResultChipText = ResultChipText;

		GameMaster.ChattingPanel = ChattiongPanel;
		GameMaster.DeckPanel = DeckPanel;
		GameMaster.PotChipText = PotChipText;
		GameMaster.ScoreText = ScoreText;
		// GameMaster receives GameService.Instance here, not the inspector-assigned Service field.
		GameMaster.Service = GameService.Instance;

		GameMaster.LeftUserSitButton = LeftUserSitButton;
		GameMaster.RightUserSitButton = RightUserSitButton;
		GameMaster.CenterUserSitButton = CenterUserSitButton;
		GameMaster.SortPanel = SortPanel;
		GameMaster.SuitSortButton = SuitSortButton;
		GameMaster.NumberSortButton = NumberSortButton;
		GameMaster.BetButton = BetButton;
		GameMaster.DrawButton = DrawButton;

		GameMaster.BlockPanel = BlockPanel;
		GameMaster.ClockPanel = ClockPanel;
		GameMaster.Warning_Text = Warning_Text;
		GameMaster.MyTurn = MyTurn;

		GameMaster.DrawImage = DrawImage;
		GameMaster.HitterWinTextPanel = HitterWinTextPanel;
		GameMaster.HitterWinText = HitterWinText;
		GameMaster.WinStreakPanel = WinStreakPanel;
		GameMaster.TrophyImage = TrophyImage;
		GameMaster.WinStreakNumber1 = WinStreakNumber1;
		GameMaster.WinStreakNumber2 = WinStreakNumber2;
		GameMaster.BigGestWinPanel = BigGestWinPanel;
		GameMaster.BigGestWinChipText = BigGestWinChipText;
		GameMaster.WinPanel = WinPanel;
		GameMaster.LosePanel = LosePanel;
		GameMaster.StarLineImage = StarLineImage;
		GameMaster.CoinButton = CoinButton;
		GameMaster.MangoButton = MangoButton;
		GameMaster.BackgroundLeft = BackgroundLeft;
		GameMaster.BackgroundRight = BackgroundRight;
		GameMaster.MissionRoomTableImage = MissionRoomTableImage;
		GameMaster.RoomInfoPanel = RoomInfoPanel;

		// The loading and network panels go to MasterAgent rather than GameAgent.
		Master.LoadingPanel = LoadingPanel;
		Master.NetworkPanel = NetworkPanel;

		GameMaster.Mission = Mission;
		GameMaster.MissionPanel = MissionPanel;
		GameMaster.MissionResult = MissionResult;
		GameMaster.TableItemPanel = TableItemPanel;
		Master.isRoom = true;

		/* server push */
		MasterAgent.ServerCallbackMessage ServerPushCallback = new MasterAgent.ServerCallbackMessage(ServerPushResponse, null);
		// From now on, unsolicited server messages arrive at ServerPushResponse.
		Master.ServerPushCallback = ServerPushCallback;

		// Any banner ad is hidden and its reference dropped while the player is in the room.
		if (Master.GoogleBannerView != null)
		{
			Master.GoogleBannerView.Hide();
			Master.GoogleBannerView = null;
		}
	}

	private void Update()
	{
		// Escape starts the leave flow once. The return skips the error and join checks for that
		// frame.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.logger.Log("IsLeaveButtonClick : " + IsLeaveButtonClick);
			if (IsLeaveButtonClick)
			{
				return;
			}
			IsLeaveButtonClick = true;
			this.LeaveButtonClick();
			return;
		}

		if (IsGameSocketError)
		{
			IsGameSocketError = false;
			MasterAgent.Log("ErrorCode : " + SocketError);

			// Setting this flag suppresses the join-timeout popup after an error, and the game
			// state is cleared before the scene changes.
			Is_JoinMaxWaitTime = true;
			GameInfo.Clear();
			Master.IS_GameSocket = false;
			
			// Codes "1001" and "9999" each show a notice with different text and move to the lobby
			// only after OK. Any other code moves to the lobby at once.
			if (SocketError == "1001")
			{
				Helper.ShowModalPopup(ScriptLocalization.Get("game.timeOut"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, CallbackYes: (bol) => {
					GameMaster.MoveLobby();
				});
			}
			else if (SocketError == "9999")
			{
				Helper.ShowModalPopup(ScriptLocalization.Get("game.socketDisconnect"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, CallbackYes: (bol) => {
					GameMaster.MoveLobby();
				});
			}
			else
			{
				GameMaster.MoveLobby();
			}
		}

		//join 메세지 받았는지 확인
		if (!GameInfo.isJoin)
		{
			JoinWaitTime += Time.deltaTime;

			if (JoinWaitTime > JoinMaxWaitTime)
			{
				if (!Is_JoinMaxWaitTime)
				{
					Is_JoinMaxWaitTime = true;

					Helper.ShowModalPopup(ScriptLocalization.Get("game.notJoin"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, CallbackYes: (bol) => {
						Master.GameSocketClose();
					});

				}
			}
		}
	}

	/// <summary>
	/// Only records the code and raises the flag; Update does the handling on its next frame.
	/// </summary>
	public void GameSocketTimeOutClose(string error)
	{
		SocketError = error;
		IsGameSocketError = true;
	}

	private void Start()
	{
		// The effect names become the DicEffect keys that GameMaster uses to look effects up.
		for (int i = 0; i < effects.Length; i++)
			GameMaster.DicEffect.Add(effects[i].name, effects[i].effect);

		// When isKoreaIp is set, both the shop and megaphone icons are hidden. Otherwise only the
		// megaphone is switched on, and the shop keeps its scene state.
		if (UserInfo.isKoreaIp)
		{
			ShopIcon.SetActive(false);
			MegaPhoneIcon.SetActive(false);
		}
		else
		{
			MegaPhoneIcon.SetActive(true);
		}

		// On Android and iOS the current ad object is destroyed and an interstitial ad is set up,
		// ready for leaving the room.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Master.GoogleAdMob.Destroy();
			Master.SetGoogleInterstitialAd();
		}
	}

	/// <summary>
	/// The push is deserialized as BaseMessage only to read serverStatus. "GPS0" answers with a
	/// join request whose reply goes to ProcessRun, and that push never reaches
	/// notificationService. "GPS1" clears the pending-send dictionary and marks a reconnection
	/// before processing. Every other status goes to both ProcessRun and notificationService.
	/// </summary>
	private void ServerPushResponse(string json)
	{
		MasterAgent.Log("Server Respons : " + json);

		BaseMessage temp = JsonConvert.DeserializeObject<BaseMessage>(json);

		if (temp.serverStatus == "GPS0")
		{
			Master.GameSocketSend(new REQ_Join(), (string res) => {
				Service.ProcessRun(res);
			});
		}
		else
		{
			if (temp.serverStatus == "GPS1")
			{
				Master.GameSocketSendDictionaryClear();
				GameInfo.isReconnection = true;
			}

			Service.ProcessRun(json);
			notificationService.Process(json);
		}
	}

	/// <summary>
	/// Ignored until the join has arrived. BlockPanel is shown to block further input and is not
	/// hidden here, so closing it is left to reply processing.
	/// </summary>
	public void SitButtonClick(int chairNumber)
	{
		if (!GameInfo.isJoin)
		{
			return;
		}

		GameMaster.BlockPanel.SetActive(true);

		Master.GameSocketSend(new REQ_Sit(chairNumber), (string res) => {
			Service.ProcessRun(res);
		});
	}

	/// <summary>
	/// Does nothing once the player has bet. The button is hidden before sending so it cannot be
	/// pressed twice, and the amount comes from GameInfo.betChip.
	/// </summary>
	public void BetButtonClick()
	{
		if (GameMaster.GetPlayer().IS_Bet)
		{
			return;
		}

		GameMaster.BetButton.SetActive(false);
		Master.GameSocketSend(new REQ_Bet(GameInfo.betChip, GameMaster.GetPlayer().chairNumber), (string res) => {
			Service.ProcessRun(res);
		});
	}

	/// <summary>
	/// Sends the chosen card position unchanged, together with the player's chair number.
	/// </summary>
	public void DealerCardClick(string cardPosition)
	{
		Master.GameSocketSend(new REQ_DealerCardChoice(cardPosition, GameMaster.GetPlayer().chairNumber), (string res) => {
			Service.ProcessRun(res);
		});
	}

	#region Button Click

	public void DrawButtonClick()
	{
		Master.audioAgent.PlayAudio("VC_Draw", 1f);

		Master.GameSocketSend(new REQ_Draw(GameMaster.GetPlayer().chairNumber), (string res) => {
			Service.ProcessRun(res);
		});
	}

	/// <summary>
	/// Fight and fold send the same request type and differ only in the DRAW_RESULT value and the
	/// voice clip.
	/// </summary>
	public void FighButtonClick()
	{
		Master.audioAgent.PlayAudio("VC_Fight", 1f);

		Master.GameSocketSend(new REQ_DrawResult(DRAW_RESULT.FIGHT, GameMaster.GetPlayer().chairNumber), (string res) => {
			Service.ProcessRun(res);
		});
	}

	public void FoldButtonClick()
	{
		Master.audioAgent.PlayAudio("VC_Fold", 1f);

		Master.GameSocketSend(new REQ_DrawResult(DRAW_RESULT.FOLD, GameMaster.GetPlayer().chairNumber), (string res) => {
			Service.ProcessRun(res);
		});
	}

	/// <summary>
	/// Selected cards are cleared before reordering. For example, with SortCardNumber false the
	/// hand is sorted by suit, the flag becomes true and the number button is shown, so the next
	/// click sorts by number.
	/// </summary>
	public void SortButtonClick()
	{
		Master.audioAgent.PlayAudio("EC_CardSort", 1f);

		GameMaster.SetSortButtonActive(false);

		GameMaster.GetPlayer().handCards.ChoiceCardsClear();
		if (SortCardNumber)
		{
			GameMaster.GetPlayer().handCards.NumberCardSort();
			SortCardNumber = false;
			NumberSortButton.SetActive(false);
			SuitSortButton.SetActive(true);
		}
		else
		{
			GameMaster.GetPlayer().handCards.SuitCardSort();
			SortCardNumber = true;
			NumberSortButton.SetActive(true);
			SuitSortButton.SetActive(false);
		}
	}

	/// <summary>
	/// A chairNumber below 1, or IS_Sit false, means the player is not seated, and the click is
	/// ignored. Standing is refused with a notice during a draw or a shuffle, and otherwise needs
	/// confirmation before REQ_Stand is sent.
	/// </summary>
	public void StandButtonClick()
	{
		if (GameMaster.GetPlayer().chairNumber < 1 || !GameMaster.GetPlayer().IS_Sit)
		{
			return;
		}

		Master.audioAgent.PlayAudio("button", 1f);

		if (GameInfo.isDraw)
		{
			Helper.ShowModalPopup(ScriptLocalization.Get("game.notOut"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
			return;
		}
		else if (GameInfo.isShuffle)
		{
			Helper.ShowModalPopup(ScriptLocalization.Get("game.shuffleStand"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
			return;
		}

		Helper.ShowModalPopup(ScriptLocalization.Get("game.stand"), ScriptLocalization.Get("game.wait"), MODAL_TYPE.OK_AND_CANCEL, CallbackYes: (bool bol) => {
			if (!bol)
			{
				return;
			}

			Master.GameSocketSend(new REQ_Stand(GameMaster.GetPlayer().chairNumber), (string res) => {
				Service.ProcessRun(res);
			});

		});
	}

	/// <summary>
	/// Before the join arrives, leaving just closes the socket. On mobile an interstitial ad is
	/// loaded if none is ready. A seated player is blocked during a draw or shuffle and must
	/// confirm. A player who is not seated sends REQ_Out at once.
	/// </summary>
	public void LeaveButtonClick()
	{
		if (!GameInfo.isJoin)
		{
			Master.GameSocketClose();
			return;
		}

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (!Master.GoogleAdMob.IsLoaded())
			{
				Master.SetGoogleInterstitialAd();
			}
		}
		
		Master.audioAgent.PlayAudio("button", 1f);


		if (GameMaster.GetPlayer().IS_Sit)
		{
			if (GameInfo.isDraw)
			{
				// Confirming the notice clears IsLeaveButtonClick so Escape can start the leave
				// flow again.
				Helper.ShowModalPopup(ScriptLocalization.Get("game.notOut"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, CallbackYes: (value) => {
					if (value)
					{
						IsLeaveButtonClick = false;
					}
				});
				return;
			}
			else if (GameInfo.isShuffle)
			{
				Helper.ShowModalPopup(ScriptLocalization.Get("game.shuffleOut"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, CallbackYes: (value) => {
					if (value)
					{
						IsLeaveButtonClick = false;
					}
				});
				return;
			}

			Helper.ShowModalPopup(ScriptLocalization.Get("game.leave"), ScriptLocalization.Get("game.wait"), MODAL_TYPE.OK_AND_CANCEL, CallbackYes: (bool bol) => {
				if (!bol)
				{
					IsLeaveButtonClick = false;
					return;
				}

				Master.GameSocketSend(new REQ_Out(GameInfo.tableId, GameMaster.GetPlayer().chairNumber), (string res) => {
					Service.ProcessRun(res);
				});

			});
		}
		else
		{
			Master.GameSocketSend(new REQ_Out(GameInfo.tableId, GameMaster.GetPlayer().chairNumber), (string res) => {
				Service.ProcessRun(res);
			});
		}
	}

	public void ShopButtonClick()
	{
		GameObject ShopPopup = Helper.PrefabLoad("Prefabs/Popup/Shop_Panel", Canvas);
		ShopPopup.GetComponent<ShopPopup>().InitShopInfo();
	}

	public void NoticeButtonClick()
	{
		GameObject InBoxPopup = Helper.PrefabLoad("Prefabs/Popup/InBox_Panel", Canvas);
		// Is_Game tells the inbox whether the player is currently seated.
		InBoxPopup.GetComponent<InBox_Panel>().Is_Game = GameMaster.GetPlayer().IS_Sit;
		InBoxPopup.GetComponent<InBox_Panel>().Request_MessageList("NOTICE", false);
	}

	public void SettiongButtonClick()
	{
		GameObject Settings = Helper.PrefabLoad("Prefabs/Popup/Setting_Panel", Canvas);
		Settings.GetComponent<SettingPopup>().IsRoom = true;
	}

	/// <summary>
	/// Opening stretches the parent bar and slides each button to x + wPlus*i. For example, with a
	/// width of 89 (wPlus 100) and four menus, the parent becomes 400 wide, shifts right by 250,
	/// and button 2 moves to x + 200. Closing resets the parent to width 100 at x 50 and collapses
	/// every button onto Menus[0].
	/// </summary>
	public void MenuButtonClick(bool isClose = false)
	{
		Master.audioAgent.PlayAudio("button", 1f);

		float x = Menus[0].anchoredPosition().x;
		float y = Menus[0].anchoredPosition().y;
		float w = Menus[0].sizeDelta().x;
		float wPlus = w + 11f;

		GameObject parent = Menus[0].transform.parent.gameObject;
		Sprite btn_menu = null;
		Sprite btn_menu_off = null;

		if (!IsMenuOpen && !isClose)
		{
			//서롱 이모티콘 버튼 창을 닫는다.
			EmoticonButtonClick(true);

			parent.sizeDelta(wPlus * (Menus.Length - 1) + 100f, parent.sizeDelta().y);
			parent.anchoredPosition(parent.anchoredPosition().x + (wPlus / 2f) * 5f, parent.anchoredPosition().y);

			for (int i = Menus.Length - 1; i > 0; i--)
			{
				Menus[i].rectTransform().DOAnchorPos(new Vector2((wPlus * i) + x, y), 0.3f);
			}

			btn_menu = Helper.ResourceLoad<Sprite>("Game/btn_menux");
			btn_menu_off = Helper.ResourceLoad<Sprite>("Game/btn_menux_on");


			IsMenuOpen = true;
		}
		else
		{
			parent.sizeDelta(100f, parent.sizeDelta().y);
			parent.anchoredPosition(50f, parent.anchoredPosition().y);

			for (int i = Menus.Length - 1; i > 0; i--)
			{
				Menus[i].rectTransform().DOAnchorPos(new Vector2(Menus[0].anchoredPosition().x, Menus[0].anchoredPosition().y), 0.3f);
			}

			btn_menu = Helper.ResourceLoad<Sprite>("Game/btn_menu");
			btn_menu_off = Helper.ResourceLoad<Sprite>("Game/btn_menu_on");

			IsMenuOpen = false;
		}

		// The normal and highlighted sprites are the same image, and the pressed sprite is the
		// "_on" variant.
		Menus[0].sprite(btn_menu);

		SpriteState t = new SpriteState();
		t.highlightedSprite = btn_menu;
		t.pressedSprite = btn_menu_off;
		Menus[0].spriteState = t;
	}

	/// <summary>
	/// Mirrors MenuButtonClick to the left: Mathf.Abs keeps every offset negative. For example,
	/// with x = -150 and wPlus 100, emoticon 2 moves to -(200 + 150) = -350. The two extra
	/// emoticons go to fixed spots in the row below and collapse onto Emoticons[0] on close.
	/// </summary>
	public void EmoticonButtonClick(bool isClose = false)
	{
		Master.audioAgent.PlayAudio("button", 1f);

		float x = Emoticons[0].anchoredPosition().x;
		float y = Emoticons[0].anchoredPosition().y;
		float w = Emoticons[0].sizeDelta().x;
		float wPlus = w + 11f;

		GameObject parent = Emoticons[0].transform.parent.gameObject;

		if (!IsEmoticonOpen && !isClose)
		{
			//서롱 메뉴 버튼 창을 닫는다.
			MenuButtonClick(true);

			parent.sizeDelta(wPlus * (Emoticons.Length - 1) + 100f, parent.sizeDelta().y);
			parent.anchoredPosition(-(Mathf.Abs(parent.anchoredPosition().x) + (wPlus / 2f) * (Emoticons.Length - 1)), parent.anchoredPosition().y);

			for (int i = Emoticons.Length - 1; i > 0; i--)
			{
				Emoticons[i].rectTransform().DOAnchorPos(new Vector2(-((wPlus * i) + Mathf.Abs(x)), y), 0.3f);
			}

			DirtyLookEmoticon.rectTransform().DOAnchorPos(new Vector2(-144f, -95f), 0.3f);
			SlipperEmoticon.rectTransform().DOAnchorPos(new Vector2(-238f, -95f), 0.3f);

			IsEmoticonOpen = true;
		}
		else
		{
			parent.sizeDelta(100f, parent.sizeDelta().y);
			parent.anchoredPosition(-150f, parent.anchoredPosition().y);

			for (int i = Emoticons.Length - 1; i > 0; i--)
			{
				Emoticons[i].rectTransform().DOAnchorPos(new Vector2(Emoticons[0].anchoredPosition().x, Emoticons[0].anchoredPosition().y), 0.3f);
			}

			DirtyLookEmoticon.rectTransform().DOAnchorPos(new Vector2(Emoticons[0].anchoredPosition().x, Emoticons[0].anchoredPosition().y), 0.3f);
			SlipperEmoticon.rectTransform().DOAnchorPos(new Vector2(Emoticons[0].anchoredPosition().x, Emoticons[0].anchoredPosition().y), 0.3f);

			IsEmoticonOpen = false;
		}
	}

	public void UserProfileView(GameObject userIdText)
	{
		// Objects without a Text component, or with empty text, are ignored, so empty seats open
		// no profile.
		if (userIdText.GetComponent<Text>() == null || string.IsNullOrEmpty(userIdText.GetComponent<Text>().text))
		{
			return;
		}

		Helper.ShowProfilePopup(userIdText.GetComponent<Text>());
	}

	public void PotInfoButtonClick()
	{
		 // Clicks are ignored while the pot info panel is already active.
		 if(!PotInfoPanel.activeSelf)
		{
			Master.audioAgent.PlayAudio("button", 1f);

			PotInfoPanel.GetComponent<PotInfoPanel>().SetPotList();
		}
	}

	public void RoomInfoButtonClick()
	{
		// Only the request is sent here; showing the table statistics is left to reply processing.
		Master.GameSocketSend(new REQ_GameStatic(GameInfo.tableId), (string res) => {
			Service.ProcessRun(res);
		});
	}

	public void TableItemButtonClick()
	{
		TableItemPanel.SetActive(true);
	}

	public void PressMegaphoneButton()
	{
		Helper.PrefabLoad("Prefabs/Popup/Megaphone_Panel", Canvas);
	}

	public void AutoButtonClick()
	{
		Player player = GameMaster.GetPlayer(UserInfo.userId);
		List<KeyValuePair<string, Card>> Cards = new List<KeyValuePair<string, Card>>(player.handCards.cards);
		Dictionary<string, List<GameObject>> groups = new Dictionary<string, List<GameObject>>();

		for (int i = 0; i < Cards.Count; i++)
		{
			Card card = Cards[i].Value;
		}
	}
	#endregion

}
