/*
 * Drives the login screen. Awake and Start adapt the buttons to the platform and to a stage-server
 * answer, and the field listeners keep the sign-in and password-reset buttons enabled only while
 * their inputs pass. Each login route builds a REQ_SocialSign: auto-login from a stored token,
 * e-mail, Game Center or Google Play through UM_GameServiceManager, Facebook, or guest. All of
 * them go to SignIn, which branches on the server's result code. Success ends in LoginStart, which
 * shows the loading slider; Update then advances it and loads the NewLobby scene when it reaches
 * 100. The PlayerPrefs keys NewAccessToken and SOCIAL_PLATFORM carry the login across launches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using I2.Loc;

using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using Firebase.Messaging;
using Facebook.Unity;

public class NewLoginManager : MonoBehaviour
{
    /// <summary>
    /// Shared singleton agent, taken in Awake and used for settings, HTTP calls, Facebook login and
    /// the device-ID check.
    /// </summary>
    MasterAgent Master;

    public Button SocialButton;
    public Text NoticeText;
	public Button SignUpButton;
    public Button SignInButton;
    public Button SignInSignUpButton;
    public Button SendButton;
    public Button ChangePassword;

    public Text SignInEmailText;
    public InputField SignInEmailInputField;
    public InputField SignInPasswordInputField;
	public GameObject SignInErrorEmail;
	public GameObject SignInErrorPassword;
    public GameObject SignInForgetMyPW;

    public GameObject ResetPasswordPanel;
    public InputField ResetEmailInputField;
    public InputField ResetCodeInputField;
    public InputField ResetPasswordInputField;
    public InputField ResetConfirmPasswordInputField;
	public GameObject ErrorResetEmail;
	public GameObject ErrorResetPassword;
	public GameObject ErrorResetConfirmPassword;
	public GameObject ErrorResetCode;

    public GameObject ButtonsPanel;
	public GameObject SilderPanel;
    public GameObject FirstText;
	public Slider LoadingSlider;
	public Text LoadingSliderText;
    public GameObject SignInPanel;
    public GameObject ButtonBlock;
    public Text ClientVerText;
    public GameObject BlockPanel;

    /// <summary>
    /// Sent as the device ID in the iPhone Game Center sign-in.
    /// </summary>
    string IOSDeviceId;
    /// <summary>
    /// Per-frame increment of the loading slider; it grows every frame too, so the bar speeds up.
    /// isProgress gates Update and is cleared once the bar reaches 100, so the scene load starts
    /// only once.
    /// </summary>
    private float currentProgressValue = 0;
    private bool isProgress = false;

    /// <summary>
    /// Handles for Java calls; CallAndroid invokes a static method through AndroidManager.
    /// </summary>
    AndroidJavaObject CurrentActivity;
    AndroidJavaClass AndroidManager;

    /// <summary>
    /// Results of the last end-edit check on each field; the sign-in and change-password buttons
    /// are enabled from these.
    /// </summary>
    bool isEmail = false;
    bool isPassword = false;
    bool isResetEmail = false;
    bool isResetCode = false;
    bool isResetPassword = false;
    bool isResetConfirmPassword = false;

    /// <summary>
    /// Set when the iPhone Game Center probe in Start is told to use the stage server. The sign-in
    /// field then takes an ID of 4 to 16 characters instead of an e-mail, and password reset is
    /// unavailable.
    /// </summary>
    bool IsIOSandStageServer = false;

    /// <summary>
    /// Filled only by the macOS Facebook login in Awake; the token is also copied to
    /// UserInfo.FBAccessToken.
    /// </summary>
    string FBSocialId = string.Empty;
    string FBAccessToken = string.Empty;

    /// <summary>
    /// Counts game-service disconnects that leave no player; once the count exceeds
    /// DisConnectMaxCount the application quits.
    /// </summary>
    int DisConnectCount = 0;
    int DisConnectMaxCount = 3;

    void Awake()
    {
        // The condition holds on every platform except the Windows player, because the OSX clause
        // is already covered by the first. On those platforms the window is switched to full
        // screen at its current size.
        if (Application.platform != RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Screen.SetResolution(Screen.width, Screen.height, true);
        }

        Master = MasterAgent.Instance;

		// On iPhone the social button shows the Apple image, and the e-mail buttons and texts stay
		// hidden until Start learns which server to use.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
			MasterAgent.Log("IPHONE ==============================> ", true);
            MasterAgent.Log("IOS SocialConnect");
            SocialButton.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/login_apple");
            SelreriaChain.SetActive(SignInButton, false);
            SelreriaChain.SetActive(SignUpButton, false);

            NoticeText.gameObject.SetActive(false);
            FirstText.SetActive(false);
		}
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            // On macOS the button panel is hidden and Facebook login starts at once. Its result
            // feeds LoginButtonClick, which still picks the platform from the stored
            // SOCIAL_PLATFORM preference.
            ButtonsPanel.SetActive(false);

            Master.Facebook.Authentication((ILoginResult res) =>
            {
                MasterAgent.Log("res ============> " + res);
                FBSocialId = res.ResultDictionary["user_id"].ToString();
                FBAccessToken = res.ResultDictionary["access_token"].ToString();
                Com.Selreria.Casino.Common.UserInfo.FBAccessToken = FBAccessToken;

                LoginButtonClick();
            });
        }

        SignInEmailInputField.onEndEdit.AddListener(delegate(string email) {

            Debug.Log("========================> " + email);
            Regex emailRegex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
            Match emailMatch = emailRegex.Match(email);
            if (emailMatch.Success)
            {
                this.isEmail = true;
                this.SignInErrorEmail.SetActive(false);
                // The plain input sprite marks a valid field and input_red an invalid one, shown
                // alongside the error object and its text.
                SignInEmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
            } else
            {
                this.isEmail = false;
                this.SignInErrorEmail.SetActive(true);
                SelreriaChain.FindChild(this.SignInErrorEmail, "Text").GetComponent<Text>().text = "Wrong Email Address.";
                SignInEmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
            }
            SignInSignupEnabled();
        });
		SignInPasswordInputField.onEndEdit.AddListener(delegate (string password) {
			// A length above 5 means at least 6 characters: "12345" fails and "123456" passes.
			if (password.Length > 5)
			{
				this.isPassword = true;
				this.SignInErrorPassword.SetActive(false);
                SignInPasswordInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
			} else
			{
				this.isPassword = false;
				this.SignInErrorPassword.SetActive(true);
				SelreriaChain.FindChild(this.SignInErrorPassword, "Text").GetComponent<Text>().text = "Must be at least 6 characters.";
                SignInPasswordInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
			}
			SignInSignupEnabled();
		});
		ResetEmailInputField.onEndEdit.AddListener(delegate(string email) {

			Debug.Log("========================> " + email);
			Regex emailRegex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
			Match emailMatch = emailRegex.Match(email);
			if (emailMatch.Success)
			{
				this.isResetEmail = true;
				this.ErrorResetEmail.SetActive(false);
                ResetEmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
                // The send-code button depends only on the e-mail check, not on the other reset
                // fields.
                SendButton.interactable = true;
			} else
			{
				this.isResetEmail = false;
				this.ErrorResetEmail.SetActive(true);
				SelreriaChain.FindChild(this.ErrorResetEmail, "Text").GetComponent<Text>().text = "Wrong Email Address.";
                ResetEmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
                SendButton.interactable = false;
			}
		});
		ResetPasswordInputField.onEndEdit.AddListener(delegate (string password) {
			if (password.Length > 5)
			{
				this.isResetPassword = true;
				this.ErrorResetPassword.SetActive(false);
                ResetPasswordInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
			} else
			{
				this.isResetPassword = false;
				this.ErrorResetPassword.SetActive(true);
				SelreriaChain.FindChild(this.ErrorResetPassword, "Text").GetComponent<Text>().text = "Must be at least 6 characters.";
                ResetPasswordInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
			}
			// This can only clear the confirm flag, never set it. A mismatch fixed by retyping the
			// password is therefore accepted only after the confirm field finishes editing again.
			this.isResetConfirmPassword = this.isResetConfirmPassword && password == this.ResetConfirmPasswordInputField.text;
			ResetChangeButtonEnabled();
		});
		ResetConfirmPasswordInputField.onEndEdit.AddListener(delegate (string password) {
			// Compared with the password field as it is when this field loses focus. Editing the
			// password afterwards keeps the match only while the two still agree.
			if (password == this.ResetPasswordInputField.text)
			{
				this.isResetConfirmPassword = true;
				this.ErrorResetConfirmPassword.SetActive(false);
                ResetConfirmPasswordInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
			} else
			{
				this.isResetConfirmPassword = false;
				this.ErrorResetConfirmPassword.SetActive(true);
				SelreriaChain.FindChild(this.ErrorResetConfirmPassword, "Text").GetComponent<Text>().text = "Password do not match, check and try again.";
                ResetConfirmPasswordInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
			}
			ResetChangeButtonEnabled();
		});
    }

    /// <summary>
    /// Enables the sign-in button only when both the e-mail (or stage ID) check and the password
    /// check last passed.
    /// </summary>
    void SignInSignupEnabled()
    {
        if (this.isEmail && this.isPassword)
        {
            this.SignInSignUpButton.interactable = true;
        } else
        {
            this.SignInSignUpButton.interactable = false;
        }
    }
    /// <summary>
    /// The code is only checked for being non-empty. This runs from the two password listeners, so
    /// the e-mail flag and the code text are read as they stand when a password field finishes
    /// editing.
    /// </summary>
    void ResetChangeButtonEnabled()
    {
		if (this.isResetEmail && this.isResetPassword && this.isResetConfirmPassword && !string.IsNullOrEmpty(this.ResetCodeInputField.text))
        {
            this.ChangePassword.interactable = true;
        } else
        {
            this.ChangePassword.interactable = false;
        }
    }

    void Start()
    {
        ClientVerText.text = "Ver " + Master.Setting.ClientVersion;
        // ButtonBlock starts hidden; it covers the buttons while a game-service login is under way
        // and is hidden again on failure codes.
        ButtonBlock.SetActive(false);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // iPhone probe: a Game Center sign-in that carries only the version and platforms. Its
            // answer decides between the stage setup and the normal e-mail buttons.
            REQ_SocialSign req = new REQ_SocialSign();
            req.clientVersion = Master.Setting.ClientVersion;
            req.clientPlatform = CLIENT_PLATFORM.IOS;
            req.socialPlatform = SOCIAL_PLATFORM.GAMECENTER;
            Master.HttpSend<RES_SocialSign>("socialsignin", false, req, (res) =>
            {
                if (res.code == "GOTO_STAGE_SERVER")
                {
                    // The stage answer switches Global.TargetServer, which SignIn later checks to
                    // send Game Center logins straight to the lobby.
                    Global.TargetServer = Global.TargetServerType.STAGE;
                    IsIOSandStageServer = true;
					SelreriaChain.SetActive(SignInButton, true);
					SelreriaChain.SetActive(SignUpButton, true);
                    FirstText.SetActive(true);
                    SignInForgetMyPW.SetActive(false);
                    // RemoveAllListeners drops the e-mail regex listener added in Awake (listeners
                    // added from code, not inspector ones), so only the ID length check below
                    // applies.
                    SignInEmailInputField.onEndEdit.RemoveAllListeners();
                    SignInEmailInputField.onEndEdit.AddListener(delegate (string email) {
                        // Accepts 4 to 16 characters: "abc" fails, "abcd" passes, and 17
                        // characters fail.
                        if (SignInEmailInputField.text.Length > 3 && SignInEmailInputField.text.Length < 17)
                        {
                            this.isEmail = true;
                            this.SignInErrorEmail.SetActive(false);
                            SignInEmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
                        } else
                        {
                            this.isEmail = false;
                            this.SignInErrorEmail.SetActive(true);
                            SelreriaChain.FindChild(this.SignInErrorEmail, "Text").GetComponent<Text>().text = "Use 4 to 16 characters";
                            SignInEmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
                        }
                        SignInSignupEnabled();
                    });
                }
                else
                {
                    // The normal answer shows the e-mail buttons and texts that Awake hid.
                    SelreriaChain.SetActive(SignInButton, true);
                    SelreriaChain.SetActive(SignUpButton, true);
                    NoticeText.gameObject.SetActive(true);
                    FirstText.SetActive(true);
                }
            });
        }

        // macOS logs in through the Facebook callback set in Awake instead. On iPhone this check
        // runs straight after the probe is sent, without waiting for its answer.
        if (Application.platform != RuntimePlatform.OSXPlayer)
        {
            // Only whether a token is stored is logged, not the token itself.
            MasterAgent.Log("NewAccessToken :: " + (string.IsNullOrEmpty(PlayerPrefs.GetString("NewAccessToken", string.Empty)) ? "empty" : "stored"));
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("NewAccessToken", string.Empty)))
            {
                ButtonsPanel.SetActive(false);
                LoginButtonClick();
            }
        }
    }

    void Update()
    {
        if (this.isProgress)
        {
            // Both values grow. At 60 frames a second the step rises by about 0.00167 each frame,
            // so a slider starting at 0 totals about 0.00167·n²/2 after n frames and reaches 100
            // near frame 346, roughly 5.8 seconds.
            this.currentProgressValue += Time.deltaTime / 10;

            this.LoadingSlider.value += this.currentProgressValue;
            this.LoadingSliderText.text = ((int)this.LoadingSlider.value).ToString() + "%";
            if (this.LoadingSlider.value >= 100)
            {
                // Clearing isProgress first stops later frames from starting the scene load again.
                this.isProgress = false;

                Master.isNewLogin = true;
                StartCoroutine(GoToMoveScene("NewLobby"));
            }
        }
    }

    /// <summary>
    /// Passes the message to the static Java method CallAndroid_U on the class held in
    /// AndroidManager.
    /// </summary>
    public void CallAndroid(string strMsg)
    {
        AndroidManager.CallStatic("CallAndroid_U", strMsg);
    }

    // 회원 가입
    public void SignupButtonClick()
    {
        // The notice is OK-only and its callback ignores the returned bool, so closing it always
        // opens SignUp_Panel under the Canvas object. Only a successful sign-up starts the lobby
        // load.
        Helper.ShowModalPopup(
            "Already have an account, \n Click \n 'Existing account'",
            "NOTICE", 
            MODAL_TYPE.OK_ONLY, 
            (bool bol) => 
            {
                
                var obj = Helper.PrefabLoad("Prefabs/SignUp_Panel", GameObject.Find("Canvas"), false);

                var script = obj.GetComponent<SignUpPopup>();
                script.ResultAction = (bool isResult) => {
                    if(isResult)
                    {
                        UserInfo.isNewLogin = true;
                        LoginStart();
                    }
                };
            });
    }

    public void SigninButtonClick()
    {
        if (IsIOSandStageServer)
        {
            // In stage mode the e-mail field takes an ID, so its label is changed to match.
            SignInEmailText.text = "ID";
        }

        SignInPanel.SetActive(true);
    }

    public void LoginButtonClick()
    {
        // Auto-login: the stored access token alone goes to the server, with an empty device ID
        // and no social ID or token.
        string _token_accessToken = PlayerPrefs.GetString("NewAccessToken", string.Empty);
        UserInfo.isNewLogin = true;

        REQ_SocialSign req = new REQ_SocialSign();
        req.deviceId = string.Empty;
        req.isLogin = true;
        req.accessToken = _token_accessToken;
        req.deviceName = SystemInfo.deviceName;
        req.locale = Master.Setting.Language;
        req.clientPlatform = Global.GetCurrentClientPlatForm;
        req.clientVersion = Master.Setting.ClientVersion;
        UserInfo.clientPlatform = Global.GetCurrentClientPlatForm;
        // Only a stored "F" gives FACEBOOK. "G", a missing key (read as an empty string) or any
        // other value gives GUEST, so every non-Facebook platform is re-sent as GUEST.
        req.socialPlatform = (PlayerPrefs.GetString("SOCIAL_PLATFORM") == "F" ? SOCIAL_PLATFORM.FACEBOOK : SOCIAL_PLATFORM.GUEST);
        SignIn(req);
    }

    public void SignInSignUpButtonClick()
    {
        // E-mail sign-in: the typed e-mail is sent as the e-mail and the social ID, and the
        // password as the social token, under SELRERIA, as SignUpPopup signs up; isLogin asks the
        // server to check them rather than make an account.
        BlockPanel.SetActive(true);
        REQ_SocialSign req = new REQ_SocialSign();
        req.email = SignInEmailInputField.text;
        req.socialId = SignInEmailInputField.text;
        req.socialToken = SignInPasswordInputField.text;
        req.isLogin = true;
        // Unlike the other routes, this one sends UserInfo.DeviceId as the device ID.
        req.deviceId = UserInfo.DeviceId;
        req.deviceName = SystemInfo.deviceName;
        req.locale = Master.Setting.Language;
        req.clientPlatform = Global.GetCurrentClientPlatForm;
        req.clientVersion = Master.Setting.ClientVersion;
        UserInfo.clientPlatform = Global.GetCurrentClientPlatForm;
        req.socialPlatform = SOCIAL_PLATFORM.SELRERIA;
        SignIn(req);
    }

    public void ResetPasswordOpen()
    {
        // Stage accounts use an ID rather than an e-mail, so the e-mail reset panel is not opened.
        if (IsIOSandStageServer)
        {
            return;
        }

        this.ResetPasswordPanel.SetActive(true);
    }

    public void SignInCloseButtonClick()
    {
        // The fields and button are reset, but the validation flags keep their last values until a
        // field finishes editing again.
        SignInEmailInputField.text = string.Empty;
        SignInPasswordInputField.text = string.Empty;
        SignInSignUpButton.interactable = false;
        SignInPanel.SetActive(false);
    }

    public void SocialLoginButtonClick()
    {
        // Game-service login: ButtonBlock covers the buttons until a failure code hides it. An
        // existing connection is dropped first, with the disconnect handler attached, so a drop
        // that leaves no player counts toward the retry limit.
        ButtonBlock.SetActive(true);

        if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
            UM_GameServiceManager.Instance.Disconnect();
        }

        // With isSocialLogin set, a successful non-stage SignIn opens the sign-up popup before the
        // lobby.
        UserInfo.isSocialLogin = true;
        // Removing before adding keeps repeated calls, such as those from RetryConnect, from
        // stacking handlers.
        UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
        UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;

        UM_GameServiceManager.Instance.Connect();
        
    }

    private void OnPlayerDisconnected()
    {
        // The handler detaches itself; SocialLoginButtonClick attaches it again on each attempt.
        UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
        if (UM_GameServiceManager.Instance.Player == null)
        {
            // With a limit of 3, the first three such disconnects each schedule a retry and the
            // fourth quits. The count is never reset in this class.
            DisConnectCount++;
            if (DisConnectCount > DisConnectMaxCount)
            {
                Application.Quit();
            } else
            {
                StartCoroutine(RetryConnect());
            }
        }
    }

    System.Collections.IEnumerator RetryConnect()
    {
        // The three-second wait followed by the state check skips the retry if the service
        // reconnected in the meantime.
        yield return new WaitForSeconds(3);
        if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.DISCONNECTED)
        {
            SocialLoginButtonClick();
        }
    }

    private void OnPlayerConnected()
    {
		MasterAgent.Log("OnPlayerConnected  UM_GameServiceManager.Instance.Player " + UM_GameServiceManager.Instance.Player.Name);

        // Detaching first means one connection produces one sign-in request.
        UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
		string _token_accessToken = PlayerPrefs.GetString("NewAccessToken", string.Empty);

        REQ_SocialSign req = new REQ_SocialSign();
        // The stored token is sent along. The social platform comes from Global.GetSocialPlatform,
        // not from the SOCIAL_PLATFORM preference.
        req.accessToken = _token_accessToken;
        req.deviceName = SystemInfo.deviceName;
        req.locale = Master.Setting.Language;
        req.clientPlatform = Global.GetCurrentClientPlatForm;
        req.socialPlatform = Global.GetSocialPlatform;
        req.clientVersion = Master.Setting.ClientVersion;
        UserInfo.clientPlatform = Global.GetCurrentClientPlatForm;

        if (Application.platform == RuntimePlatform.Android)
        {
            // Android identifies the player by the game-service player ID, sending the Google Play
            // account and its loaded auth token as the e-mail and token.
            req.socialId = UM_GameServiceManager.Instance.Player.PlayerId;
            req.email = GooglePlayManager.Instance.currentAccount;
            req.socialToken = GooglePlayManager.Instance.loadedAuthToken;
        } else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
			// On iPhone the Game Center alias is sent as the social token, with an empty e-mail.
			// Other platforms send no social ID or token.
			req.socialId = UM_GameServiceManager.Instance.Player.PlayerId;
            req.email = string.Empty;
            req.socialToken = UM_GameServiceManager.Instance.Player.GameCenterPlayer.Alias;
            req.deviceId = IOSDeviceId;
        }

        SignIn(req);
    }

    public void SignIn(REQ_SocialSign req)
    {
        // SignUpManager sends the request and hands back the result. SignIn is re-entered with the
        // same request object after a token refresh. Codes not tested below are ignored.
        SignUpManager.Instance.SignUp(req, (res) => 
        {
                
            if (res.code == "OK" || res.code == "SIGNED")
            {
                // The stored letter lets LoginButtonClick repeat this choice on the next launch;
                // other platforms leave the stored value unchanged.
                if(req.socialPlatform == SOCIAL_PLATFORM.FACEBOOK)
                {
                    PlayerPrefs.SetString("SOCIAL_PLATFORM", "F");
                }
                else if(req.socialPlatform == SOCIAL_PLATFORM.GUEST)
                {
                    PlayerPrefs.SetString("SOCIAL_PLATFORM", "G");
                }

                // Only platforms other than SELRERIA and FACEBOOK can show the sign-up popup. Game
                // Center against the stage server always goes straight to the lobby.
                if(req.socialPlatform != SOCIAL_PLATFORM.SELRERIA && req.socialPlatform != SOCIAL_PLATFORM.FACEBOOK)
                {
                    if (req.socialPlatform == SOCIAL_PLATFORM.GAMECENTER && Global.TargetServer == Global.TargetServerType.STAGE)
                    {
                        LoginStart();
                    }
                    else if (UserInfo.isSocialLogin)
                    {
                        // The sign-up popup opens after a social sign-in; a false result leaves
                        // the player on this screen with nothing more done.
                        var obj = Helper.PrefabLoad("Prefabs/SignUp_Panel", GameObject.Find("Canvas"), false);
                        
                        var script = obj.GetComponent<SignUpPopup>();
                        script.ResultAction = (bool isResult) => {
                            MasterAgent.Log("=================================> LoginManager  회원가입 완료 리턴");
                            MasterAgent.Log("=================================> LoginManager  회원가입 완료 리턴 " + isResult);
                            if(isResult)
                            {
                                MasterAgent.Log("=================================> LoginManager  회원가입 완료 리턴 ㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇㅇ " + isResult);
                                LoginStart();
                            }
                        };
                    } 
                    else
                    {
                        LoginStart();
                    }
                } else
                {
                    LoginStart();
                }
            } else if (res.code == "SOCIAL_ALREADY")
            {
                // The code string itself is passed as the message, under the localized notice
                // title.
                Helper.ShowModalPopup("SOCIAL_ALREADY", ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
            } else if (res.code == "SOCIAL_FAILED" || res.code == "INVALID_TOKEN" || res.code == "LOGIN_FAILED")
            {
                // Clearing the stored token stops Start from retrying the same auto-login on the
                // next launch. The buttons are shown again, unblocked and with the social attempt
                // over, so the player can choose another method.
                BlockPanel.SetActive(false);
				PlayerPrefs.SetString("NewAccessToken", string.Empty);
                ButtonsPanel.SetActive(true);
                ButtonBlock.SetActive(false);
                UserInfo.isSocialLogin = false;
            } else if (res.code == "EXPIRED_TOKEN")
            {
                MasterAgent.Log("=================> 토큰 만료 => 토큰 리플래쉬 ===============>");
                // With no refresh token in the response, or a refresh that fails, the stored token
                // is cleared and the login buttons come back.
                if (!string.IsNullOrEmpty(res.refreshToken))
                {
                    // The refresh sends the still-stored access token, plus the user ID and
                    // refresh token from the expired-token response.
                    REQ_RefreshToken req_ref_token = new REQ_RefreshToken();
                    req_ref_token.accessToken = PlayerPrefs.GetString("NewAccessToken", string.Empty);
                    req_ref_token.userId = res.userId;
                    req_ref_token.refreshToken = res.refreshToken;

                    MasterAgent.Instance.HttpSend<RES_RefreshToken>("token/refresh", false, req_ref_token, (res_refresh) =>
                    {
                        if (res_refresh.code == "OK")
                        {
							// The refreshed token replaces the stored one, and the same request
							// is sent again with it: the server answers SIGNED, which makes it
							// UserInfo.accessToken and opens the api socket before the lobby. The
							// next launch auto-logs in with it too.
							PlayerPrefs.SetString("NewAccessToken", res_refresh.accessToken);
                            req.accessToken = res_refresh.accessToken;
                            SignIn(req);
                        }
                        else
                        {
                            // A failed refresh wipes UserInfo and the stored token, restores the
                            // buttons and shows the refresh code as the message.
                            UserInfo.ClearInfo();
							PlayerPrefs.SetString("NewAccessToken", string.Empty);
                            BlockPanel.SetActive(false);
                            ButtonsPanel.SetActive(true);
                            ButtonBlock.SetActive(false);
                            UserInfo.isSocialLogin = false;

                            Helper.ShowModalPopup(res_refresh.code, ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
                        }
                    });
                }
                else
                {
                    UserInfo.ClearInfo();
                    PlayerPrefs.SetString("NewAccessToken", string.Empty);
                    BlockPanel.SetActive(false);
                    ButtonsPanel.SetActive(true);
                    ButtonBlock.SetActive(false);
                    UserInfo.isSocialLogin = false;
                }
            }
        });
    }

    public void SendButtonClick()
    {
        // Disabled while the request runs. OK and NOT_EXIST_EMAIL enable it again when their modal
        // closes; any other code leaves it off until the e-mail field next passes its check.
        this.SendButton.interactable = false;

        REQ_FindPassword req = new REQ_FindPassword();
        req.email = ResetEmailInputField.text;

        Master.HttpSend<RES_FindPassword>("find/password", false, req, (res) => 
        {
            if(res.code == "OK")
            {
                Helper.ShowModalPopup(
                    ScriptLocalization.Get("email.OK"),
                    ScriptLocalization.Get("modal.notice"),
                    MODAL_TYPE.OK_ONLY,
                    (bool bol) =>
                    {
                        SendButton.interactable = true;
                    }
                );
            } else if (res.code == "NOT_EXIST_EMAIL")
            {
                Helper.ShowModalPopup(
                    ScriptLocalization.Get("email.NOT_EXIST_EMAIL"),
                    ScriptLocalization.Get("modal.notice"),
                    MODAL_TYPE.OK_ONLY,
                    (bool bol) =>
                    {
                        SendButton.interactable = true;
                    }
                );
            }
        });
    }

	public void ChangePasswordButtonClick()
	{
		// Sends the e-mail, reset code and new password together. OK closes the panel once the
		// modal is dismissed; FAILED leaves it open with the fields kept for another try.
		REQ_FindPassword req = new REQ_FindPassword();
		req.email = ResetEmailInputField.text;
		req.authCode = ResetCodeInputField.text;
		req.password = ResetPasswordInputField.text;

		Master.HttpSend<RES_FindPassword>("find/password/reset", false, req, (res) => 
		{
			if(res.code == "OK")
			{
                Helper.ShowModalPopup(
						ScriptLocalization.Get("password.OK"),
						ScriptLocalization.Get("modal.notice"),
						MODAL_TYPE.OK_ONLY,
						(bool bol) =>
						{
							ResetPasswordCloseButtonClick();
						}
					);
			} else if (res.code == "FAILED")
			{
                Helper.ShowModalPopup(
						ScriptLocalization.Get("password.FAILED"),
						ScriptLocalization.Get("modal.notice"),
						MODAL_TYPE.OK_ONLY
					);
			}
		});
	}

    public void ResetPasswordCloseButtonClick()
    {
        // Hides the panel without clearing its fields or flags.
        this.ResetPasswordPanel.SetActive(false);
    }

    IEnumerator GoToMoveScene(string seceneName)
    {
        // A one-second pause comes first, then the scene loads asynchronously. Yielding each frame
        // lets Update and rendering continue until the load finishes.
        yield return new WaitForSeconds(1);

        AsyncOperation async;
        async = SceneManager.LoadSceneAsync(seceneName);
       
        while (!async.isDone)
        {
            yield return true;
        }

        // The loop ends only when isDone is true, so this check always passes and the operation is
        // yielded once more.
        if (async.isDone)
        {
            yield return async;
        }
    }

    void LoginStart()
    {
        // Master.DeviceIdCheck runs before the panels swap. Setting isProgress hands control to
        // Update, which loads the lobby when the slider fills.
        Master.DeviceIdCheck();
        SignInPanel.SetActive(false);
        ButtonsPanel.SetActive(false);
		SilderPanel.SetActive(true);
		isProgress = true;
    }

    /// <summary>
    /// Facebook 계정 연동
    /// </summary>
    public void Facebook_Click()
    {
        // BlockPanel stops input during Facebook login; the failure branch below and SignIn's
        // failure codes hide it again.
        BlockPanel.SetActive(true);
        this.FacebookConnect();
    }

    void FacebookConnect()
    {
        // IsFacebookSharing stays true after a successful login and is reset only when the login
        // fails.
        Master.IsFacebookSharing = true;

        //소셜 로그인
        Master.Facebook.Authentication((ILoginResult result) =>
        {
            // FB.IsLoggedIn, not the result object, decides success; any error text is only logged
            // before the failure notice.
            if (!FB.IsLoggedIn)
            {
                if (result.Error != null)
                {
                    MasterAgent.Log("Error occured." + result.Error);
                }

                Helper.ShowModalPopup(
                    ScriptLocalization.Get("facebook.signFailed"),
                    ScriptLocalization.Get("label.notice"),
                    MODAL_TYPE.OK_ONLY
                );
                MasterAgent.Instance.IsFacebookSharing = false;
                BlockPanel.SetActive(false);
            }
            else
            {
                // ActivateApp reports an app activation to Facebook. The social ID and token then
                // come from the SDK's current access token.
                FB.ActivateApp();
                REQ_SocialSign req_social = new REQ_SocialSign();
                string _token_accessToken = PlayerPrefs.GetString("NewAccessToken", string.Empty);
                req_social.accessToken = _token_accessToken;
                req_social.deviceName = SystemInfo.deviceName;
                req_social.locale = Master.Setting.Language;
                req_social.clientPlatform = Global.GetCurrentClientPlatForm;
                req_social.clientVersion = Master.Setting.ClientVersion;
                UserInfo.clientPlatform = Global.GetCurrentClientPlatForm;
                req_social.socialId = AccessToken.CurrentAccessToken.UserId;
                req_social.socialToken = AccessToken.CurrentAccessToken.TokenString;
                req_social.socialPlatform = SOCIAL_PLATFORM.FACEBOOK;

                SignIn(req_social);
            }
        });
    }

    /// <summary>
    /// Guest 계정 연동
    /// </summary>
    public void GuestLoginButton()
    {
        BlockPanel.SetActive(true);
        REQ_SocialSign req_social = new REQ_SocialSign();
        // Clearing the stored token first means the guest request never carries an earlier
        // session, even one from another platform.
        PlayerPrefs.SetString("NewAccessToken", string.Empty);
        req_social.accessToken = string.Empty;

        req_social.deviceName = SystemInfo.deviceName;
        req_social.locale = Master.Setting.Language;
        req_social.clientPlatform = Global.GetCurrentClientPlatForm;
        req_social.clientVersion = Master.Setting.ClientVersion;
        UserInfo.clientPlatform = Global.GetCurrentClientPlatForm;
        // The device's unique identifier serves as the guest's social ID, with an empty token.
        req_social.socialId = SystemInfo.deviceUniqueIdentifier;
        req_social.socialToken = string.Empty;
        req_social.socialPlatform = SOCIAL_PLATFORM.GUEST;

        SignIn(req_social);
    }
}
