/*
 * Drives the login screen from start-up to the lobby: it signs the player in to the platform game
 * service, exchanges the social identity for a server access token, opens the API websocket and
 * then asks the lobby for its data. Control moves through chained callbacks, from LoginStart to
 * SocialConnect, then OnPlayerConnected, the OAuth token handler, SetSocialSignRequest,
 * authenticate, apiWebsocketConnect and finally RequestLobbyInfo and LobbyManagerShow. LoginCount
 * records how far this chain has reached (1 token, 2 signed, 3 websocket). Each step adds to a
 * target percentage that Update animates the slider towards, and when the slider reaches 100 after
 * step 3, Update requests the lobby. Failure codes clear the stored access token and restart the
 * chain as a logout.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using Com.Selreria.Casino.Agent;
using Com.Selreria.Casino.Common;

using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Exception;
using System.Collections.Generic;

using I2.Loc;

/// <summary>
/// Expects Confirm_Panel, Login_Panel, Canvas, the slider, its text and LobbyManager to be assigned
/// in the scene, because the methods below use them without null checks, apart from
/// ClientVersion_Text.
/// </summary>
public class LoginManager : MonoBehaviour {

    // Master
    private MasterAgent Master;

    // Dialog
    public GameObject Confirm_Panel;
    public GameObject Login_Panel;
    public GameObject Canvas;
	
	public Slider Loading_Slider;

	public Text ClientVersion_Text;
	public Text Loading_Slider_Text;

    public LobbyManager LobbyManager;
    
    private bool IsLazyUpdate = false;
    private bool Is_LogOut = false;
    private bool Is_SocialSign = false;
	private bool IsStopProgressBar = false;     

    /// <summary>
    /// Login progress marker: 1 after the Google OAuth token loads, 2 after a social sign-in
    /// answered OK, 3 once the API websocket is connected. Update and PlustLoadingValue act only
    /// when it is 3.
    /// </summary>
    public int LoginCount = 0;

    /// <summary>
    /// currentProgressValue is the per-frame step added to the slider, and it grows every frame.
    /// targetProgressValue is the sum of all PlustLoadingValue calls and marks where the bar stops.
    /// </summary>
    private float currentProgressValue = 0;
    private float targetProgressValue = 0;

    private string LocaleLanguageCode;
    private string IOSDeviceId;

    /// <summary>
    /// Counts disconnects that trigger a retry. OnPlayerDisconnected quits the application once the
    /// count exceeds DisConnectMaxCount.
    /// </summary>
    public int DisConnectCount = 0;
    public bool IsLoginLoading;
    private bool IsUserChange;
    private DateTime loginStartTime;
    public List<ItemList> itemList;

    private AndroidJavaObject CurrentActivity;
    private AndroidJavaClass AndroidManager;

    public int DisConnectMaxCount = 4;

    /// <summary>
    /// Passes the message to the static Java method CallAndroid_U on the AndroidManager class.
    /// </summary>
    public void CallAndroid(string strMsg)
    {
        AndroidManager.CallStatic("CallAndroid_U", new object[] { strMsg });
    }

    void Awake()
    {        
        // The condition is true for every platform except the Windows player, so all other players
        // are forced into full screen at their current size.
        if (Application.platform != RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Screen.SetResolution(Screen.width, Screen.height, true);
        }

        Master = MasterAgent.Instance;
        // Hands the confirm panel to the shared MasterAgent before any login step can need it.
        Master.ConfirmPanel = Confirm_Panel;	

        MasterAgent.Log("LoginManager Awake");

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            MasterAgent.Log("IOS SocialConnect");
			// Asks for the iOS push id in Awake, so OnPushIdLoaded can store it as early as
			// possible.
			UM_NotificationController.OnPushIdLoadResult += OnPushIdLoaded;
			UM_NotificationController.Instance.RetrieveDevicePushId();
        }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // On WebGL, the agent is given this object so it can reach the login manager directly.
            Master.LoginObjet = this.gameObject;
        }
    }

    /// <summary>
    /// Animates the loading bar towards targetProgressValue and gives the hand-off to the lobby
    /// once login is complete.
    /// </summary>
    void Update()
    {
        if (!this.IsStopProgressBar)
        {
            if (this.Loading_Slider.value >= targetProgressValue)
            {
                // Stops animating at or past the target. PlustLoadingValue clears this flag again
                // when it raises the target.
                IsStopProgressBar = true;
            }
            else
            {
                if (this.Loading_Slider.value < targetProgressValue)
                {
                    // The step grows every frame, so the bar speeds up. At 60 fps, deltaTime/60
                    // adds about 0.00028 and deltaTime/8 adds about 0.0021, so the step grows by
                    // about 0.0024 per frame while the extra term applies.
                    currentProgressValue += Time.deltaTime / 60f;
                    if ((currentProgressValue + 0.03f) < targetProgressValue)
                    {
                        currentProgressValue += Time.deltaTime / 8f;
                    }

                    this.Loading_Slider.value += currentProgressValue;
                    this.Loading_Slider_Text.text = ((int)this.Loading_Slider.value).ToString() + "%";

                    // The bar only reaches 100 when the full chain has added up to 100, or when
                    // PlustLoadingValue forces the target to 100. The lobby is then requested only
                    // if the social sign-in finished and the websocket step (LoginCount 3) is
                    // done; stopping the bar first keeps this from firing on every later frame.
                    if (this.Loading_Slider.value >= 100)
                    {
                        if (Is_SocialSign)
                        {
                            if (LoginCount == 3)
                            {
                                IsStopProgressBar = true;
                                StartCoroutine(RequestLobbyInfo());
                            }
                        }
                    }                    
                }
            }
        }
    }

    void Start()
    {
        Master.Facebook.FacebookInit();

		// When UserInfo.isNewLogin is false the full login runs. Otherwise the sound settings are
		// taken from UserInfo and the lobby is requested straight away, with no sign-in.
		if(!UserInfo.isNewLogin)
            LoginStart();
        else
        {
            Master.Setting.IsSound = UserInfo.isSound;
            Master.Setting.IsSoundEffect = UserInfo.isSoundEffect;
            Master.Setting.IsFriendOnline = UserInfo.isFriendNotification;

            StartCoroutine(RequestLobbyInfo());
        }
    }

    /// <summary>
    /// Begins or restarts login. Passing true (a logout, used by every retry and failure path)
    /// marks the session as logged out and clears the social-sign flag so Update cannot hand off
    /// early. On Android it also clears the Google default account so the next connect does not
    /// reuse it.
    /// </summary>
    public void LoginStart(bool is_Logout = false)
    {
        if (is_Logout)
        {
            Is_LogOut = is_Logout;
            Is_SocialSign = false;

			if (Application.platform == RuntimePlatform.Android)
			{
				GooglePlusAPI.Instance.ClearDefaultAccount();
			}
        }
                        
		// Initialize returns false when the user is already signed; it has then requested the
		// lobby itself, and the social connect chain is skipped.
		if (Initialize())
		{
			IsLazyUpdate = false;

            GetComponent<SetLanguage>()._Language = Master.Setting.Language;

			// First 15% of the bar. The normal Android path adds 15 + 15 + 5 + 10 + 5 + 10 + 40 =
			// 100.
			PlustLoadingValue(15f);

            GoogleCloudMessageService.Instance.RgisterDevice();
            // The locale arrives asynchronously, through LocaleInfoLoaded, and overwrites
            // Master.Setting.Language.
            GetSystemLocale();

            MasterAgent.Log("GCM RefistrationId:" + GoogleCloudMessageService.Instance.registrationId);

            MasterAgent.Log("ANDROID <<<<<<<<<<<<<<<<<<<<<<<< SocialConnect <<<<<<<<<<<<<<<<<<<<<<");            
            base.StartCoroutine(SocialConnect());
        }
	}

    public void SetEventId(string eventId)
    {
    }

	/// <summary>
	/// Resets the loading bar and its animation state to zero and shows the login panel. Returns
	/// true only if the user still has to sign in, after recording the login start time.
	/// </summary>
	bool Initialize ()
	{
		MasterAgent.Log("LoginManager Initialize");

		this.Loading_Slider.value = 0;
		Loading_Slider_Text.text = ((int)Loading_Slider.value).ToString() + "%";
		targetProgressValue = 0;
		currentProgressValue = 0;

		IsStopProgressBar = false;

		this.SetActive_LoginPanel();
            
		MasterAgent.Log ("LoginManager Initialize UserInfo.IsSigned() : " + UserInfo.IsSigned ());
            
		if (UserInfo.IsSigned ())
        {                
			Master.OpenLoading ();	
			MasterAgent.Log ("is signed");

			Master.Setting.SetSound ();
 
            // An already signed session goes to the lobby with false, so LobbyManagerShow does not
            // open the event popup.
            StartCoroutine (RequestLobbyInfo (false));
			return false;
		}

		loginStartTime = DateTime.Now;

		return true;
	}
    

    /// <summary>
    /// Shows the login panel in front of its siblings and marks login as loading. It does nothing
    /// when the agent reports a return from a room, so the panel stays hidden then.
    /// </summary>
    private void SetActive_LoginPanel()
    {                
        if(Master.isRoomOut)
        {
            return;
        }
        
        Login_Panel.transform.SetAsLastSibling();
        Login_Panel.SetActive(true);
        MasterAgent.Log("LoginManager SetActive_LoginPanel");        
        
        if (ClientVersion_Text != null)
            this.ClientVersion_Text.text = "Ver " + Master.Setting.ClientVersion;

        // Stays true until LobbyManagerShow finishes.
        IsLoginLoading = true;
    }

	private void GetSystemLocale () {
		// The handler removes itself when it runs, so repeated LoginStart calls leave at most one
		// pending subscription.
		AndroidNativeUtility.LocaleInfoLoaded += LocaleInfoLoaded;
		AndroidNativeUtility.Instance.LoadLocaleInfo();		
	}

	private void LocaleInfoLoaded (AN_Locale locale) {
		AndroidNativeUtility.LocaleInfoLoaded -= LocaleInfoLoaded;		
		MasterAgent.Log("LocaleInfoLoaded ======================================> " + locale.LanguageCode);
		Master.Setting.Language = locale.LanguageCode;	
	}
    
	/// <summary>
	/// Socials the connect.
	/// </summary>
	private IEnumerator SocialConnect() {
	
		// Waits a second before connecting, then adds the second 15%.
		yield return new  WaitForSeconds(1f);
		PlustLoadingValue(15f);
        
		MasterAgent.Log("UM_GameServiceManager.instance.player === " + UM_GameServiceManager.Instance.Player);

        // On iOS with Game Center already initialised, the sign request is sent immediately; the
        // connect below still runs after one frame.
        if (Application.platform == RuntimePlatform.IPhonePlayer && GameCenterManager.IsInitialized)
        {
            SetSocialSignRequest();
            yield return null;
        }

        // Removes the handlers before adding them, so retries that run SocialConnect again do not
        // stack duplicate handlers.
        UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;

        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
        UM_GameServiceManager.Instance.Connect();
    }

    /// <summary>
    /// Stores the iOS push device id on success; a failure is only logged.
    /// </summary>
    private void OnPushIdLoaded(UM_PushRegistrationResult res)
    {
		if(res.IsSucceeded) {
			IOSDeviceId = res.deviceId;
			MasterAgent.Log("OnPushIdLoaded Device Id : " + res.deviceId);
		} else {
			MasterAgent.Log("OnPushIdLoaded : false ");
		}
    }

    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{		
        MasterAgent.Log("ActionConnectionResultReceived:" + result.code.ToString() + " isSuccess:" + result.IsSuccess);
	}
    
	/// <summary>
	/// Waits for the web request to finish, then logs its response text.
	/// </summary>
	IEnumerator TapjoyAPI(WWW www) {
		yield return www;
		
		string data = www.text;
		
		MasterAgent.Log(data);
	}
        
    /// <summary>
    /// Stops the bar and retries only when there is no player or a logout is in progress. With
    /// DisConnectMaxCount at 4, counts 1 to 4 schedule a retry and the fifth quits the application.
    /// </summary>
    void OnPlayerDisconnected()
    {
        MasterAgent.Log("OnPlayerDisconnected");
        MasterAgent.Log("OnPlayerDisconnected=========> Is_LogOut : " + Is_LogOut);

        IsStopProgressBar = true;

        if (UM_GameServiceManager.Instance.Player == null || Is_LogOut == true)
        {
            DisConnectCount++;

            MasterAgent.Log("____________________________________ DisConnectCount : " + DisConnectCount);
            MasterAgent.Log("____________________________________ DisConnectMaxCount : " + DisConnectMaxCount);

            if (DisConnectCount > DisConnectMaxCount)
            {
                Application.Quit();
            }
            else
            {
                StartCoroutine(RetryConnect());
            }
        }
    }

	/// <summary>
	/// Retries the login as a logout after 3 seconds, but only if the game service is still
	/// disconnected then.
	/// </summary>
	IEnumerator RetryConnect()
	{
		yield return new WaitForSeconds(3f);
        if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.DISCONNECTED)
        {
            LoginStart(true);
        }
	}

	/// <summary>
	/// Quits after 60 seconds if the game service is still disconnected by then.
	/// </summary>
	IEnumerator Quit()
	{
		yield return new WaitForSeconds(60f);
		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.DISCONNECTED)
		{
			Application.Quit();
		}
	}

    void OnPlayerConnected()
    {
        MasterAgent.Log("OnPlayerConnected  UM_GameServiceManager.Instance.Player " + UM_GameServiceManager.Instance.Player.Name);
		// Unsubscribes at once so that later connect events do not restart the sign-in.
		// SocialConnect subscribes again on each retry.
		UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
        Is_LogOut = false;
				
		PlustLoadingValue(5f);

        try
        {
            if (UM_GameServiceManager.Instance.Player != null)
            {
                // Android needs an OAuth token before the sign request, so it waits for
                // ActionOAuthTokenLoaded. iOS sends the request directly and skips that handler's
                // 10%.
                if (Application.platform == RuntimePlatform.Android)
                {
					GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;
					GooglePlayManager.Instance.LoadToken();
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    SetSocialSignRequest();
                    MasterAgent.Log("IPhonePlayer");
                }
            }
        }
        catch (Exception e)
        {
            // Any exception raised while starting the token load or the sign request is shown as a
            // message on the canvas, not passed up to the caller.
            SelreriaException.ShowMessage(e, Canvas.transform, string.Empty);
        }
    }

	/// <summary>
	/// Runs once per token load because it unsubscribes itself. It marks login step 1, adds 10% and
	/// sends the social sign request, which reads the token from GooglePlayManager.
	/// </summary>
	void ActionOAuthTokenLoaded(string token)
	{
        GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;

        LoginCount = 1;
        MasterAgent.Log("____________LoginCount : " + LoginCount);

		MasterAgent.Log("구글 인증완료");

        MasterAgent.Log(" UM_GameServiceManager.Instance.Player.name ===> " + UM_GameServiceManager.Instance.Player.Name);
        PlustLoadingValue(10f);

		MasterAgent.Log("ActionOAuthTokenLoaded : " + (string.IsNullOrEmpty(GooglePlayManager.Instance.loadedAuthToken) ? "empty" : "loaded"));
       
        SetSocialSignRequest();
    }

    /// <summary>
    /// Resets the retry budget used by OnPlayerDisconnected back to 0 of 4.
    /// </summary>
    public void SetDisconnectCount()
    {
        DisConnectCount = 0;
        DisConnectMaxCount = 4;
    }
	
	/// <summary>
	/// Sends the social sign-in and branches on the response code. isUserChange is kept so that
	/// apiWebsocketConnect requests the lobby directly, without waiting for the progress bar.
	/// Branches that return early leave Is_SocialSign false, so Update never hands off to the lobby
	/// from them.
	/// </summary>
	public void SetSocialSignRequest(bool isUserChange = false)
	{	
		MasterAgent.Log(" ======================> Set Social Sign Request <======================");
		loginStartTime = DateTime.Now;
        IsUserChange = isUserChange;

		// The access token saved by an earlier successful authenticate. It is empty on a first
		// login or after any failure branch has cleared it.
		String accessToken = PlayerPrefs.GetString("accessToken", string.Empty);
		MasterAgent.Log ("AccessToken:" + (string.IsNullOrEmpty(accessToken) ? "empty" : "present"));
		MasterAgent.Log(" = = = = = = = = = = => 소셜 사인 요청 할 때 AccessToken : " + (string.IsNullOrEmpty(accessToken) ? "empty" : "present"));
		REQ_SocialSign reqSocialSign = new REQ_SocialSign();
		reqSocialSign.accessToken = accessToken;
        reqSocialSign.deviceName = SystemInfo.deviceName;
		reqSocialSign.locale = Master.Setting.Language;
		reqSocialSign.clientPlatform = Global.GetCurrentClientPlatForm;
		reqSocialSign.socialPlatform = Global.GetSocialPlatform;
		reqSocialSign.clientVersion = Master.Setting.ClientVersion;
		UserInfo.clientPlatform = Global.GetCurrentClientPlatForm;

        reqSocialSign.socialId = UM_GameServiceManager.Instance.Player.PlayerId;
        reqSocialSign.email = GooglePlayManager.Instance.currentAccount;
		reqSocialSign.socialToken = GooglePlayManager.Instance.loadedAuthToken;
        // The device id sent is the GCM registration id, on every platform.
        reqSocialSign.deviceId = GoogleCloudMessageService.Instance.registrationId;

		MasterAgent.Log("ActionOAuthTokenLoaded : " + (string.IsNullOrEmpty(GooglePlayManager.Instance.loadedAuthToken) ? "empty" : "loaded"));
		
		Master.HttpSend<RES_SocialSign>("socialsignin", false, reqSocialSign, (res) =>
        {
            MasterAgent.Log("RES_SocialSign res.code _____________________" + res.code);
            // OK means a fresh sign-in: user and seasonal flags are stored, login becomes step 2,
            // and the server's token is exchanged through authenticate for an API access token.
            if (res.code == "OK")
            { 
                MasterAgent.Log("+++++++++++++++++++++++++++ 새로 받은 UserId : " + res.userId);

                UserInfo.userId = res.userId;
				UserInfo.gameServerUrl = res.gameServerUrl;
                UserInfo.tableId = res.tableId;                
				UserInfo.isSignUp = res.isSignUp;

                Master.Setting.Language = res.locale;
				UserInfo.isLoginVipPoint = res.isLoginVipPoint;				
				UserInfo.isUpdateUserGrade = res.isUpdateUserGrade;				
				UserInfo.isNewPlayer = res.isNewPlayer;
                UserInfo.isInsider = res.isInsider;
				UserInfo.ClientVersion = res.clientVersion;

				Master.isFirstYear = res.isFirstYear;
				Master.isChristmas = res.isChristmas;
				Master.isDecember = res.isDecember;
				Master.isNewYear = res.isNewYear;
				UserInfo.isAdmop = res.isAdmop;
                MasterAgent.Log("               res.isInsider      :  " + res.isInsider);

                Master.Setting.IsSound = res.isSound;
                Master.Setting.IsSoundEffect = res.isSoundEffect;
                Master.Setting.IsFriendOnline = res.isFriendNotification;

				PlustLoadingValue(5f);

                LoginCount = 2;
                MasterAgent.Log("____________LoginCount : " + LoginCount);


				Master.HttpFormSend("authenticate", res.securedUserId, res.token, (token) =>
				{
					PlustLoadingValue(10f);                    
					MasterAgent.Log(" =====> token : " + (string.IsNullOrEmpty(token) ? "empty" : "received"));
					MasterAgent.Log(" =====> websocketUrl : " + res.websocketUrl);	
					MasterAgent.Log("5=> Api 서버 인증 완료");
                    UserInfo.accessToken = token;					
					UserInfo.apiWebsocketUrl =  res.websocketUrl;                    
					// Saved so that the next launch can send it and may receive SIGNED instead of
					// a full sign-in.
					PlayerPrefs.SetString("accessToken", token);

					string websocketString = string.Empty;
					websocketString = res.websocketUrl;

                    apiWebsocketConnect(websocketString, token);
				});                
            }
            else if (res.code == "SIGNED")
            {
                UserInfo.userId = res.userId;
                UserInfo.accessToken = accessToken;
                UserInfo.apiWebsocketUrl =  res.websocketUrl;

				UserInfo.isLoginVipPoint = res.isLoginVipPoint;
				UserInfo.isUpdateUserGrade = res.isUpdateUserGrade;
				UserInfo.isNewPlayer = res.isNewPlayer;
                UserInfo.isInsider = res.isInsider;
				UserInfo.ClientVersion = res.clientVersion;
				MasterAgent.Log("               res.isInsider      :  " + res.isInsider);

                apiWebsocketConnect(res.websocketUrl, accessToken);

                Master.Setting.IsSound = res.isSound;
                Master.Setting.IsSoundEffect = res.isSoundEffect;
                Master.Setting.IsFriendOnline = res.isFriendNotification;
            }
            else if (res.code == "SOCIAL_FAILED")
            {
                MasterAgent.Log("=================> 인증 실패 ===============> res.code == SOCIAL_FAILED ");
                PlayerPrefs.SetString("accessToken", string.Empty);
                LoginStart(true);
                return;
            }
            else if (res.code == "ASSET_UPDATE" || res.code == "CLIENT_VERSION_ERROR")
            {
                PlayerPrefs.SetString("accessToken", string.Empty);
                MasterAgent.Log("IsUpdateCheck");
                MasterAgent.Log("clientVersion : " + Application.version);

                MasterAgent.Log("Global.ApplicationMarketURL : " + Global.ApplicationMarketURL);

                IsStopProgressBar = true;
                Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.updateNow"), I2.Loc.ScriptLocalization.Get("modal.updateRequired"), MODAL_TYPE.OK_ONLY, (bool bol) =>
                {
                    Application.OpenURL(Global.ApplicationMarketURL);
                    StartCoroutine(ApplicationQuit());
                });
            }
            else if (res.code == "INVALID_TOKEN")
            {
                UserInfo.ClearInfo();
                PlayerPrefs.SetString("accessToken", string.Empty);
                LoginStart(true);
                return;
            }
            else if (res.code == "EXPIRED_TOKEN")
            {
                MasterAgent.Log("=================> 토큰 만료 => 토큰 리플래쉬 ===============>");
                if (!string.IsNullOrEmpty(res.refreshToken))
                {
                    REQ_RefreshToken reqRefreshToken = new REQ_RefreshToken();
                    reqRefreshToken.accessToken = PlayerPrefs.GetString("accessToken", string.Empty);
                    reqRefreshToken.userId = res.userId;
                    reqRefreshToken.refreshToken = res.refreshToken;
                    Master.HttpSend<RES_RefreshToken>("token/refresh", false, reqRefreshToken, (res_refresh) =>
                    {
                        if (res_refresh.code == "OK")
                        {
                            PlayerPrefs.SetString("accessToken", res_refresh.accessToken);
                            LoginStart(true);
                        }
                        else
                        {
                            UserInfo.ClearInfo();
                            PlayerPrefs.SetString("accessToken", string.Empty);
                            LoginStart(true);
                        }
                    });
                }
                else
                {
                    UserInfo.ClearInfo();
                    PlayerPrefs.SetString("accessToken", string.Empty);
                    LoginStart(true);
                }
                return;
            }
            else if (res.code == "APP_UPDATE")
            {
            }
            else if (res.code == "GOTO_STAGE_SERVER")
            {
                Global.TargetServer = Global.TargetServerType.STAGE;
                PlayerPrefs.SetString("accessToken", string.Empty);
                LoginStart(true);
                return;
            }
            else if (res.code == "MAINTENANCE")
            {
                Helper.ShowModalPopup(string.Format(I2.Loc.ScriptLocalization.Get("modal.maintenance"), res.maintanenceRemainTime), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, value =>
                {
                    if (value)
                        Application.Quit();
                });
            }
			else
			{
                // Any other code clears the stored token and shows the code as an error, with no
                // automatic retry.
                PlayerPrefs.SetString("accessToken", string.Empty);
                MasterAgent.Log("RES_SocialSign_____________________error ");
				MasterAgent.Log(" ======================> res.code <====================== : " + res.code);
                SelreriaException.ShowMessage(res.code, Canvas.transform, string.Empty);
                return;
			}

            // Reached only by OK, SIGNED, the update, APP_UPDATE and MAINTENANCE branches. For OK
            // it is set before authenticate and the websocket have answered.
            Is_SocialSign = true;

        });
	}


    /// <summary>
    /// The half-second wait lets the store URL open before the application exits.
    /// </summary>
    private IEnumerator ApplicationQuit() {
        yield return new WaitForSeconds(0.5f);
        Application.Quit();
    }


	/// <summary>
	/// Apiwebsocket connect.
	/// </summary>
	/// <param name="websocketUrl">Websocket URL.</param>
	/// <param name="accessToken">Access token.</param>
	private void apiWebsocketConnect (string websocketUrl, string accessToken)
	{
		MasterAgent.Log ("5=> Api 서버 인증 완료 3333333333333333333333");
		loginStartTime = DateTime.Now;
		MasterAgent.Log("Master.IS_ApiSocket      " + Master.IS_ApiSocket);
		MasterAgent.Log("websocketUrl      : " + websocketUrl);
		MasterAgent.Log("accessToken      : " + (string.IsNullOrEmpty(accessToken) ? "empty" : "present"));
		// On connect, login step 3 is set before the 40% is added. That order is what lets
		// PlustLoadingValue force the target to 100 and Update request the lobby.
		Master.ApiSocketConnect (websocketUrl, accessToken, () =>
		{
			MasterAgent.Log("5=> Api 서버 인증 완료 44444444444444444444444");
			MasterAgent.Log("6=>API  웹소켓 완료");
			LoginCount = 3;

			MasterAgent.Log ("____________LoginCount : " + LoginCount);

			if (IsUserChange) {                
				LobbyManager.REQ_lobby ();
			} else {
				PlustLoadingValue (40f);
			}
        });
    }

    /// <summary>
    /// Waits half a second, then requests the lobby. The signup, ad and notice handling follows
    /// only when the user has no table id to rejoin.
    /// </summary>
    private IEnumerator RequestLobbyInfo(bool is_EventTable = true)
    {
        yield return new WaitForSeconds(0.5f);
        LobbyManager.REQ_lobby();

        if (string.IsNullOrEmpty(UserInfo.tableId))
        {
            StartCoroutine(LobbyManagerShow(is_EventTable));
        }
    }

    private IEnumerator LobbyManagerShow(bool is_EventTable = true)
    {
        yield return new WaitForSeconds(1f);
        MasterAgent.Log("LobbyManagerShow :::::: ");
        MasterAgent.Log("UserInfo.isNewLogin :::::: " + UserInfo.isNewLogin);
        MasterAgent.Log("UserInfo.isSignUp :::::: " + UserInfo.isSignUp);

        // The signup panel appears when the user is neither marked as a new login nor signed up.
        // On iOS it is suppressed while targeting the stage server; on other platforms it always
        // applies. A successful signup marks a new login and requests the lobby again.
        if (Application.platform == RuntimePlatform.IPhonePlayer && Global.TargetServer != Global.TargetServerType.STAGE)
        {
            if (!UserInfo.isNewLogin && !UserInfo.isSignUp)
            {
                GameObject signupPanel = Helper.PrefabLoad("Prefabs/SignUp_Panel", GameObject.Find("Canvas"), false);
                signupPanel.GetComponent<SignUpPopup>().ResultAction = (isResult) =>
                {
                    MasterAgent.Log("=================================> LoginManager  회원가입 완료 리턴");
                    MasterAgent.Log("=================================> LoginManager  회원가입 완료 리턴 " + isResult);
                    if(isResult)
                    {
                        MasterAgent.Log("=================================> LoginManager  회원가입 완료 리턴 ㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇ " + isResult);
						UserInfo.isNewLogin = true;
						LobbyManager.REQ_lobby();                        
                    }

                };
            }
        }
        else if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
			if (!UserInfo.isNewLogin && !UserInfo.isSignUp)
			{
                GameObject signupPanel = Helper.PrefabLoad("Prefabs/SignUp_Panel", GameObject.Find("Canvas"), false);
				signupPanel.GetComponent<SignUpPopup>().ResultAction = (isResult) =>
				{

					MasterAgent.Log("=================================> LoginManager  회원가입 완료 리턴");
					MasterAgent.Log("=================================> LoginManager  회원가입 완료 리턴 " + isResult);
					if (isResult)
					{
						MasterAgent.Log("=================================> LoginManager  회원가입 완료 리턴 ㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇ " + isResult);
						UserInfo.isNewLogin = true;
						LobbyManager.REQ_lobby();
					}

				};
			}
        }

        // The interstitial is shown only on mobile when ads are enabled and the player has just
        // left. A not-yet-loaded ad is destroyed and set up again before Show.
        if (UserInfo.isAdmop && Master.Is_Leave)
        {
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (!Master.GoogleAdMob.IsLoaded())
				{
					Master.GoogleAdMob.Destroy();
					Master.SetGoogleInterstitialAd();
				}
				
				Master.GoogleAdMob.Show();

			}
        }

        // Cleared whether or not an ad was shown, so the ad waits for the next leave.
        Master.Is_Leave = false;

        // Each one-shot flag is cleared after its popup, so the grade-up, VIP effect and seasonal
        // notices appear once per session.
        if (UserInfo.isUpdateUserGrade)
        {
            UserInfo.isUpdateUserGrade = false;
            Helper.PrefabLoad("Prefabs/Popup/VIP_Panel", Canvas, false);
            GameObject UpgradePanel = Helper.PrefabLoad("Prefabs/Popup/Upgrade_Panel", Canvas, false);
            UpgradePanel.GetComponent<UpgradePopup>().Init_UpgradePopup(UserInfo.userGrade);
        }

        if (UserInfo.isLoginVipPoint)
        {
            LobbyManager.GetComponent<LobbyManager>().ShowVipTextEffect();
        }

        if (Master.isNewYear)
        {
            Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("lobby.NewYear"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
            Master.isNewYear = false;
        }

        if (Master.isDecember)
        {
            Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("lobby.December"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
            Master.isDecember = false;
        }

        if (Master.isChristmas)
        {
            Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("lobby.Christmas"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
            Master.isChristmas = false;
        }

        if (Master.isFirstYear)
        {
            Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("lobby.FirstYear"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
            Master.isFirstYear = false;
        }

        if (is_EventTable) LobbyManager.GetComponent<LobbyManager>().OpenEventPopup(false, false);

        // When the target server's enum value is 0, the rating popup is switched back on, which
        // undoes a RATE_DOWN choice stored earlier.
        if ((int)Global.TargetServer == 0)
        {
            PlayerPrefs.SetString("isPopupShow", bool.TrueString);
        }

        if (Application.platform == RuntimePlatform.Android && PlayerPrefs.GetString("isPopupShow", bool.TrueString) == bool.TrueString)
        {
            CreatePopup();
        }

        // Ends the loading state set by SetActive_LoginPanel and removes the lobby's loading
        // overlay if the lobby is already active.
        IsLoginLoading = false;

		if (this.LobbyManager.isLobby)
		{
			StartCoroutine(this.LobbyManager.LodingDisable());
		}
    }

	/// <summary>
	/// Asks the server about the RATE popup. RATE_UP shows the review prefab, while RATE_DOWN
	/// stores false so later Android logins do not ask again.
	/// </summary>
	private void CreatePopup () {
		REQ_Popup reqPopup = new REQ_Popup();
		reqPopup.popupType = "RATE";
		reqPopup.isReward = false;
		reqPopup.isConfirm = true;
		Master.HttpSend<RES_Popup>("popup", false, reqPopup, (res) =>
		{
			if (res.code == "RATE_UP") {
				Helper.PrefabLoad("Prefabs/Popup/ReviewPopup", Canvas, false);
			} else if (res.code == "RATE_DOWN") {
				PlayerPrefs.SetString("isPopupShow", bool.FalseString);
			}
		});	
	}


    // Loading Bar Plust Value
    public void PlustLoadingValue(float value)
    {
		// Raises the target and restarts the animation. When the 40% step arrives at LoginCount 3
		// the target is set to exactly 100, whatever earlier steps added. On the SIGNED path, for
		// example, 15 + 15 + 5 + 10 + 40 would give 85, and the bar still ends at 100.
		IsStopProgressBar = false;
        targetProgressValue += value;
		MasterAgent.Log(" =================>  targetProgressValue : " + targetProgressValue);

		if (value == 40f && LoginCount == 3)
		{
			targetProgressValue = 100f;
		}
    }
}
