/*
 * Drives the lobby screen. Awake hands this component's popups, a server push callback and the
 * lobby object to the shared MasterAgent, and sets the login panel. REQ_lobby then fetches lobby
 * data, fills the profile, chip, grade and jackpot displays, switches feature icons, starts the
 * shop setup and hides the login panel through LodingDisable. Server pushes go to every ApiService
 * component on this object. Every way into a table clears GameInfo, stores the server URL and
 * table id, and connects the game socket, and only that connect callback loads a scene through
 * LoadGame. The jackpot counter redraws itself every 300 seconds, and most buttons either load a
 * popup prefab onto Canvas or send a request and branch on its result code.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Facebook.Unity;
using GoogleMobileAds.Api;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Service;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Exception;

public class LobbyManager : MonoBehaviour
{

	private GameObject Waiting_Panel;                     // 로띠 대기창
	public GameObject Canvas;                             // 로비 캔버스
	private MasterAgent Master;                           // 마스터 에이전트

	// User Info Panel
	public Text userId;                                   // ID
	public Text usernameText;                           // 유저 네임 텍스트
	public Image userImage;                               // 유저 이미지
	public Text UserChipText;                           // 유저 칩
	public Text UserIdOfPhotoText;                           // 유저id
	public Image UserGradeImage;                          //유저등급
	public Sprite[] GradeImageList;                 //등급 리스트

	// End User Info Panel

	// Top Button Panel
	public GameObject SmartSeat_ScrollView;             // 스마트 시트 스크롤 뷰
	public GameObject LoadingPanel;                    // 로딩 패널
	public GameObject ConfirmPanel;                    // 확인 패널
	public GameObject SearchingPanel;                  // 찾는 중 패널

	/// <summary>
	/// ApiService components on this same GameObject, collected in Awake; ServerPushResponse passes
	/// each pushed message to all of them in array order.
	/// </summary>
	private ApiService[] services;                        // API 서비스

	/// <summary>
	/// Holder for event popups created by OpenEventPopup. EventPopupDestroy, EventPopupDestroyAll
	/// and GetEventPopupCount all search only under this object, so popups placed elsewhere are not
	/// counted or removed.
	/// </summary>
	private GameObject eventPopupParent;
	/// <summary>
	/// Second holder loaded from the same prefab as eventPopupParent. It gets its own name so the
	/// two can be told apart, and other code reaches it through GetJackpotParent.
	/// </summary>
	private GameObject JackPotParent;
	public GameObject FriendRecommendList;              // 친구추천 리스트

	public GameObject JackPot_Image;                    // 잭팟 이미지
	public GameObject JackPotChipParent;                  //잭팟칩
	/// <summary>
	/// Last jackpot value from the lobby response. RefreshJackpotChip redraws with it when the
	/// periodic jackpot request returns NOT_FOUND_USER or NOT_FOUND_JACKPOT_USER.
	/// </summary>
	private long JackPotChip;							   //잭팟칩

	public GameObject FacebookIcon;						// 페이스북 아이콘
	public GameObject FacebookInviteIcon;				// 페이스북 초대 아이콘

	public GameObject BonusChipPanel;                     // 무료칩 패널

	public Button LogoImage;
	public GameObject InBoxButton;						// 인박스 버튼
	public GameObject MissionButton;
	public GameObject VipText;						//VIP 승급 정보 텍스트
	public GameObject LimitIcon;
	public Image LeaderboardEventImage;					// 리더보드에 대한 이미지
	public GameObject EventObejct;
	public GameObject CouponImage;
	public NotificationService notificationService;

	public GameObject IOSGameCenter;
	public GameObject UnityAds;
	public GameObject MissionImage;
	public GameObject ShopIcon;
	public GameObject RandomBoxIcon;
	public GameObject UnityAdsIcon;
	public GameObject MegaPhoneIcon;
	public GameObject RewardIcon;
	public GameObject MiniSlotIcon;

	/// <summary>
	/// One entry per character image under JackPotChipParent, in the same left-to-right order as
	/// the formatted jackpot string. AnimationJackPotChip walks this list, and SetJackPotChip
	/// rebuilds it on every redraw.
	/// </summary>
	private List<GameObject> JackPotChipImageList = new List<GameObject>();     //잭팟칩이미지
	/// <summary>
	/// Filled by SetShop from the item/list request flagged ETC and replaced with a new list each
	/// time; its codes are added to the in-app product list after the unflagged items.
	/// </summary>
	public List<ItemList> itemList;

	public GameObject Login_Panel;
	public LoginManager loginManager;

	/// <summary>
	/// False from the start of REQ_lobby until a lobby response with code OK has been fully
	/// applied. When the request ends in any other way, it stays false.
	/// </summary>
	public bool isLobby = false;
	private string inviteId;
	private bool isFacebook;

	void Awake()
    {
        // Awake needs the MasterAgent singleton before anything else, because every later step
        // reads or writes its shared flags and references.
        Master = MasterAgent.Instance;

        // Three cases decide the login panel. With isNewLogin and isRoomOut both set, isRoomOut is
        // cleared and the panel is left as it is. With isNewLogin set alone, the panel shows with
        // the slider at 100. With isNewLogin unset, the panel shows with the slider at 0.
        if (Master.isNewLogin)
        {
            if (Master.isRoomOut)
            {
                Master.isRoomOut = false;
            }
            else
            {
                loginManager.Loading_Slider.value = 100;
                Login_Panel.SetActive(true);
            }
        }
        else
        {
            loginManager.Loading_Slider.value = 0;
            Login_Panel.SetActive(true);
        }

        // Coming back with isRoom set skips the login panel altogether and clears the flag. The
        // icon set is chosen at once from the UserInfo.isKoreaIp value already held, because no
        // lobby response has arrived yet at this point.
        if (Master.isRoom)
        {
            Master.isRoom = false;
            Login_Panel.SetActive(false);

            if (UserInfo.isKoreaIp)
            {
                ShopIcon.SetActive(false);
                LimitIcon.SetActive(false);
                RandomBoxIcon.SetActive(false);
                UnityAdsIcon.SetActive(true);
                LeaderboardEventImage.gameObject.SetActive(false);
                MegaPhoneIcon.SetActive(false);
                UserGradeImage.gameObject.SetActive(false);
                RewardIcon.SetActive(false);
                FacebookIcon.SetActive(false);
                FacebookInviteIcon.SetActive(false);
                MiniSlotIcon.SetActive(false);
            }
            else
            {
                UnityAdsIcon.SetActive(false);
                ShopIcon.SetActive(true);
                RandomBoxIcon.SetActive(true);
                MegaPhoneIcon.SetActive(true);
                UserGradeImage.gameObject.SetActive(true);
                RewardIcon.SetActive(true);
                MiniSlotIcon.SetActive(true);
            }
        }

        // As written, this condition holds on every platform except the Windows player, OSX
        // included, and there it requests full screen at the current size.
        if (Application.platform != RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Screen.SetResolution(Screen.width, Screen.height, true);
        }

        // Shares this scene's loading, confirm and searching popups through MasterAgent, so code
        // outside the lobby can open them.
        Master.LoadingPanel = LoadingPanel; // 로딩 팝업
        Master.ConfirmPanel = ConfirmPanel; // 컨펌 팝업
        Master.SearchingPanel = SearchingPanel; // 찾는중 팝업

        // Pushed server messages now reach ServerPushResponse. It forwards them to the services
        // gathered on the next line, so pushes are only handled by services present when Awake
        // runs.
        MasterAgent.ServerCallbackMessage callback = new MasterAgent.ServerCallbackMessage(ServerPushResponse, null);
        Master.ServerPushCallback = callback;
        services = GetComponents<ApiService>();

        // Both holders come from the same prefab loaded against Canvas. Renaming them right away
        // keeps the two apart in the hierarchy.
        JackPotParent = Helper.PrefabLoad("Prefabs/Popup/Popup_Parent", Canvas, false);
        JackPotParent.name = "JackPot_Parent_Panel";

        eventPopupParent = Helper.PrefabLoad("Prefabs/Popup/Popup_Parent", Canvas, false);
        eventPopupParent.name = "EventPopup_Parent_Panel";

        Master.LobbyObjet = this.gameObject;
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Master.LobbyObjet = this.gameObject;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSGameCenter.SetActive(true);
        }

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On mobile, each closed interstitial is destroyed and SetGoogleInterstitialAd builds
            // a new one, so the next Show call finds a newly created ad instead of the one just
            // closed.
            Master.GoogleAdMob.OnAdClosed += delegate
            {
                Master.GoogleAdMob.Destroy();
                Master.SetGoogleInterstitialAd();
            };
        }

        // Calls MissionImageAniamtion at once and then every 0.5 seconds for the life of this
        // component, so the mission icon keeps flipping horizontally.
        InvokeRepeating("MissionImageAniamtion", 0f, 0.5f);
    }

    public GameObject GetJackpotParent()
    {
        return JackPotParent;
    }

    /// <summary>
    /// Each pushed JSON string goes to every service, and every service gets the whole message. Any
    /// filtering by message type has to happen inside Process.
    /// </summary>
    private void ServerPushResponse(string json)
    {
        foreach (var service in services)
        {
            service.Process(json);
        }
    }

    /// <summary>
    /// 로비 서버
    /// </summary>
    public void REQ_lobby()
    {
        // Reset first so that, while the request is pending or after any code other than OK, other
        // code reading isLobby sees the lobby as not ready.
        isLobby = false;

        if (!string.IsNullOrEmpty(UserInfo.tableId))
        {
            UserInfo.isKoreaIp = System.Convert.ToBoolean(PlayerPrefs.GetString("IsKoreaIP"));
            JoinGameRoom(UserInfo.gameServerUrl, UserInfo.tableId);
            return;
        }

        // The success path below copies the response into UserInfo first and only then updates the
        // widgets, because helpers such as RefreshUserChip and PlusUserChip read UserInfo and not
        // the response.
        Master.HttpSend<RES_Lobby>("lobby", true, new REQ_Lobby(), res =>
        {
            try
            {
                if (res.code == "OK")
                {
                    // User Info Project                    

                    userId.text = res.userId.ToString();
                    UserIdOfPhotoText.text = res.userId.ToString();
                    usernameText.text = res.name;
                    Helper.ImageLoad(userImage, res.imageUrl);
                    UserInfo.userId = res.userId;
                    UserInfo.uniqueId = res.uniqueId;
                    UserInfo.userName = res.name;
                    UserInfo.imageUrl = res.imageUrl;
                    UserInfo.userChip = res.userChip;
                    UserInfo.userGrade = res.userGrade;
                    UserInfo.remainBonusCount = res.remainBonusCount;
                    UserInfo.remainBonusTime = res.remainBonusTime;
                    UserInfo.totalBonusCount = res.totalBonusCount;
                    UserInfo.totalBonusTime = res.totalBonusTime;
                    UserInfo.isFacebookConnect = res.isFacebookConnect;
                    UserInfo.isKoreaIp = res.isKoreaIp;
                    UserInfo.isKoreaIp = false;

                    // Stored as the text of a bool so that a later REQ_lobby call holding a table
                    // id can read the flag back with Convert.ToBoolean without asking the server
                    // again.
                    PlayerPrefs.SetString("IsKoreaIP", res.isKoreaIp.ToString());

                    // Shop setup runs only off the desktop players. On Windows and OSX the in-app
                    // product list is never built.
                    if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.OSXPlayer)
                    {
                        SetShop();
                    }


                    // The bonus chip panel is set up after UserInfo has the remaining and total
                    // bonus counts and times assigned above, so it reads the new values.
                    BonusChipPanel.GetComponent<BonusChip_Panel>().InitBonusChip();
                    NewMessage_Active(res.isNewMessage);
                    MissionAlram_Active(res.isMissionCompleted);

                    LimitIcon.SetActive(res.isSpecialOffer);

                    // Desktop players always hide both Facebook icons. Elsewhere exactly one
                    // shows: the invite icon when the account is already connected, and the
                    // connect icon when it is not.
                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
                    {
                        FacebookIcon.SetActive(false);
                        FacebookInviteIcon.SetActive(false);
                    }
                    else
                    {
                        UserInfo.isFacebookConnect = res.isFacebookConnect;
                        if (res.isFacebookConnect)
                        {
                            FacebookIcon.SetActive(false);
                            FacebookInviteIcon.SetActive(true);
                        }
                        else
                        {
                            FacebookIcon.SetActive(true);
                            FacebookInviteIcon.SetActive(false);
                        }
                    }

                    // Only a true isEvent changes anything here. A false value leaves EventObejct
                    // and CouponImage as they were, whether they were set by the scene or by an
                    // earlier call.
                    if (res.isEvent)
                    {
                        EventObejct.SetActive(true);
                        CouponImage.SetActive(false);
                    }

                    // An empty or null image URL hides the leaderboard banner. Otherwise the
                    // banner is shown and the image loads from that URL.
                    if (string.IsNullOrEmpty(res.eventRankingImage))
                    {
                        LeaderboardEventImage.gameObject.SetActive(false);
                    }
                    else
                    {
                        LeaderboardEventImage.gameObject.SetActive(true);
                        Helper.ImageLoad(LeaderboardEventImage, res.eventRankingImage);
                    }




                    // Card Info Project                    

                    usernameText.text = res.name;
                    UserChipText.text = Helper.FormatComma<long>(res.userChip);
                    // GradeImageList needs at least six sprites in the order bronze, silver, gold,
                    // platinum, vip, vvip. An unknown grade leaves the current sprite in place,
                    // whereas RefreshUserGrade falls back to bronze.
                    switch (res.userGrade)
                    {
                        case "bronze": UserGradeImage.sprite = GradeImageList[0]; break;
                        case "silver": UserGradeImage.sprite = GradeImageList[1]; break;
                        case "gold": UserGradeImage.sprite = GradeImageList[2]; break;
                        case "platinum": UserGradeImage.sprite = GradeImageList[3]; break;
                        case "vip": UserGradeImage.sprite = GradeImageList[4]; break;
                        case "vvip": UserGradeImage.sprite = GradeImageList[5]; break;
                    }

                    // Cached before drawing so the five-minute refresh has a value to fall back
                    // on.
                    JackPotChip = res.jackpotChip;
                    SetJackPotChip(res.jackpotChip);

                    // Asks the friend recommendation panel to load its list, once for every
                    // successful lobby response.
                    FriendRecommendList.GetComponent<FriendRecommendPanel>().Request_FriendRecommendList();

                    // This runs after the Facebook, leaderboard and special offer settings above.
                    // In the isKoreaIp case it hides those icons again. In the other case it
                    // leaves them as set above and only turns on the remaining feature icons.
                    if (UserInfo.isKoreaIp)
                    {
                        ShopIcon.SetActive(false);
                        LimitIcon.SetActive(false);
                        RandomBoxIcon.SetActive(false);
                        UnityAdsIcon.SetActive(true);
                        LeaderboardEventImage.gameObject.SetActive(false);
                        MegaPhoneIcon.SetActive(false);
                        UserGradeImage.gameObject.SetActive(false);
                        RewardIcon.SetActive(false);
                        FacebookIcon.SetActive(false);
                        FacebookInviteIcon.SetActive(false);
                        MiniSlotIcon.SetActive(false);
                    }
                    else
                    {
                        UnityAdsIcon.SetActive(false);
                        ShopIcon.SetActive(true);
                        RandomBoxIcon.SetActive(true);
                        MegaPhoneIcon.SetActive(true);
                        UserGradeImage.gameObject.SetActive(true);
                        RewardIcon.SetActive(true);
                        MiniSlotIcon.SetActive(true);
                    }

                    // Marked ready only after all the UserInfo and widget updates above have
                    // finished.
                    isLobby = true;

                    // The login panel closes when it is visible and the login manager is no longer
                    // loading, or when it is visible on a new login. Both branches clear
                    // isNewLogin so a later lobby refresh does not pass the second test again.
                    if (Login_Panel.activeSelf && !loginManager.IsLoginLoading)
                    {
                        Master.isNewLogin = false;
                        StartCoroutine(LodingDisable());
                    }
                    else if (Login_Panel.activeSelf && Master.isNewLogin)
                    {
                        Master.isNewLogin = false;
                        StartCoroutine(LodingDisable());
                    }

                    // A visible login panel together with isRoom also closes it. LodingDisable
                    // clears isRoom as well when it finishes waiting.
                    if (Login_Panel.activeSelf && Master.isRoom)
                    {
                        Master.isRoom = false;
                        StartCoroutine(LodingDisable());
                    }
                }
            }
            catch (System.Exception e)
            {
                // An exception while applying the response goes to SelreriaException.ShowMessage
                // on the lobby canvas, so a missing widget or a bad value does not abort silently.
                SelreriaException.ShowMessage(e, Canvas.transform);
            }
        });

        // 광고 설정
        string adId = "";

        if (Application.platform == RuntimePlatform.Android)
        {
            adId = GoogleMobileAdSettings.Instance.Android_BannersUnitId;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            adId = GoogleMobileAdSettings.Instance.IOS_BannersUnitId;
        }
        else
        {
            return;
        }

        // Only one banner is created per MasterAgent. Its load handler hides it, so the banner is
        // loaded but not shown.
        if (Master.GoogleBannerView == null)
        {
            Master.GoogleBannerView = new BannerView(adId, AdSize.Banner, AdPosition.Bottom);
            Master.GoogleBannerView.OnAdLoaded += GoogleBannerView_AdLoaded;

            AdRequest request = new AdRequest.Builder().Build();
            Master.GoogleBannerView.LoadAd(request);
        }
    }

    /// <summary>
    /// Waits three seconds before hiding the login panel. After that, unless the player came back
    /// from a room, an interstitial may be shown, and Is_AdMob makes sure only one is shown for the
    /// whole MasterAgent.
    /// </summary>
    public IEnumerator LodingDisable()
    {
        // Nothing to do if the panel was already hidden, for example by an earlier run of this
        // coroutine.
        if (!Login_Panel.activeSelf)
        {
            yield break;
        }

        yield return new WaitForSeconds(3);
        Login_Panel.gameObject.SetActive(false);
        if (!Master.isRoom)
        {
            if (!Login_Panel.gameObject.activeSelf)
            {
                if (UserInfo.isAdmop)
                {
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        // An interstitial that has not loaded is destroyed and built again. Only
                        // one that reports loaded is shown, and then Is_AdMob blocks later shows
                        // from this coroutine.
                        if (!Master.GoogleAdMob.IsLoaded())
                        {
                            Master.GoogleAdMob.Destroy();
                            Master.SetGoogleInterstitialAd();
                        }

                        if (!Master.Is_AdMob && Master.GoogleAdMob.IsLoaded())
                        {
                            Master.Is_AdMob = true;
                            Master.GoogleAdMob.Show();
                        }
                    }
                }
            }
        }
        else
        {
            // Coming back from a room clears isRoom here instead of showing an ad.
            Master.isRoom = false;
        }

    }

    private void GoogleBannerView_AdLoaded(object sender, System.EventArgs e)
    {
        Master.GoogleBannerView.Hide();
    }



    /// <summary>
    /// Rebuilds the jackpot counter from images, one child per character of the comma-formatted
    /// value. For example, if the formatted text is "1,234,567", that gives seven digit images and
    /// two comma images, nine in all.
    /// </summary>
    private void SetJackPotChip(long jackPotValue)
    {
        var chip = Helper.FormatComma<long>(jackPotValue);
        // The old images and the list are cleared together so that the list stays one to one with
        // the children of JackPotChipParent.
        SelreriaChain.Clear(JackPotChipParent);
        JackPotChipImageList.Clear();

        for (int i = 0; i < chip.Length; i++)
        {
            var prefabStr = chip.Substring(i, 1);

            GameObject prefabObj = null;
            if (prefabStr == ",")
            {
                prefabObj = Helper.PrefabLoad("Prefabs/Popup/JackpotComma_Image", JackPotChipParent, false);
            }
            else
            {
                // Digit sprites are found by appending the character to the resource path, so "7"
                // loads Image/Lobby/jackpot_num7.
                prefabObj = Helper.PrefabLoad("Prefabs/Popup/JackpotNumber_Image", JackPotChipParent, false);
                SelreriaChain.sprite(prefabObj, Helper.ResourceLoad<Sprite>("Image/Lobby/jackpot_num" + prefabStr));
            }
            JackPotChipImageList.Add(prefabObj);
        }

        // The wave animation first runs 3 seconds after drawing and then every 10 seconds.
        // RefreshJackpotChip cancels this repeat on its OK path before calling back into this
        // method.
        InvokeRepeating("RepeatAnimation", 3f, 10f);

        // Each draw starts the next refresh. Through RefreshJackpotChip this forms a cycle of one
        // request every 300 seconds, which lasts as long as the response code is one of the three
        // it handles.
        StartCoroutine(RefreshJackpotChip());
    }

    private void RepeatAnimation()
    {
        StartCoroutine("AnimationJackPotChip");
    }

    /// <summary>
    /// Each image drops to y -45 over 0.2 seconds, then jumps to +45 and eases back to 0 over 0.3
    /// seconds. Starting each one 0.2 seconds after the one before gives a left-to-right wave,
    /// about 1.8 seconds long for nine images.
    /// </summary>
    private IEnumerator AnimationJackPotChip()
    {
        float duration = 0.2f;

        for (int i = 0; i < JackPotChipImageList.Count; i++)
        {
            var chipTransform = JackPotChipImageList[i].transform;
            // chipTransform is declared inside the loop, so each completion callback captures its
            // own image and not the last one in the list.
            chipTransform.DOLocalMoveY(-45, duration).SetEase(Ease.InOutBounce).OnComplete(() =>
            {
                var pos = chipTransform.localPosition;
                pos.y = 45;
                chipTransform.localPosition = pos;
                chipTransform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutBack);
            });
            yield return new WaitForSeconds(duration);
        }
    }

    private IEnumerator RefreshJackpotChip()
    {
        MasterAgent.Log("___________________________>>>>>> Refresh Jackpot Chip <<<<<<________________________");

        // The wait comes first, so the first refresh request is sent five minutes after the draw
        // that started this coroutine.
        yield return new WaitForSeconds(300);

        Master.HttpSend<RES_Jackpot>("jackpot", false, new REQ_Jackpot(), res =>
        {
            // Any other result code ends the refresh cycle, because SetJackPotChip is not called
            // again and so no new RefreshJackpotChip starts.
            if (res.code == "OK")
            {
                if (IsInvoking("RepeatAnimation"))
                {
                    CancelInvoke("RepeatAnimation");
                }

                SetJackPotChip(res.currentJackpotChip);
            }
            else if (res.code == "NOT_FOUND_USER")
            {
                SetJackPotChip(JackPotChip);
            }
            else if (res.code == "NOT_FOUND_JACKPOT_USER")
            {
                SetJackPotChip(JackPotChip);
            }
        });
    }

    /// <summary>
    /// Shows the loading popup and waits one second before the scene load starts. It then yields
    /// once per frame until the async load reports done, and closes the loading popup after that.
    /// </summary>
    public IEnumerator LoadGame(string sceneName = "Room")
    {
        Master.OpenLoading();
        yield return new WaitForSeconds(1f);

        var async = SceneManager.LoadSceneAsync(sceneName);
        while (!async.isDone)
        {
            yield return true;
        }

        if (async.isDone)
        {
            Master.CloseLoading();
            yield return async;
        }
    }

    /// <summary>
    /// 유저 정보 버튼 클릭 시 호출
    /// </summary>
    public void Profile_ButtonClick()
    {
        // Each click loads a new profile panel onto Canvas; the returned object is not used
        // further.
        var user_profile_panel = Helper.PrefabLoad("Prefabs/Popup/UserProfile_Panel", Canvas, false);
    }

    /// <summary>
    /// 퀵스타트 버튼 클릭 시 호출.
    /// </summary>
    public void QuickStart_ButtonClick()
    {
        // The loading popup opens before the request, and on OK it stays up until LoadGame closes
        // it after the Room scene finishes loading.
        Master.OpenLoading();
        Master.audioAgent.PlayAudio("button");

        REQ_PlayNow req = new REQ_PlayNow();
        req.userId = UserInfo.userId;

        Master.HttpSend<RES_PlayNow>("playnow", true, req, res =>
        {
            if (res.code == "OK")
            {
                GameInfo.Clear();
                UserInfo.gameServerUrl = res.gameServerUrl;
                GameInfo.tableId = res.tableId;

                // The socket credential is the numeric user id as text. Only when
                // Global.TargetServer is PUBLISH is UserInfo.accessToken sent instead.
                string accessTolden = UserInfo.userId.ToString();
                if (Global.TargetServer == Global.TargetServerType.PUBLISH)
                {
                    accessTolden = UserInfo.accessToken;
                }

                // The socket is created and then connected. The Room scene loads only inside the
                // connect callback, so a failed connection never calls LoadGame.
                Master.GameSoecketCreate();
                Master.GameSocketConnect(UserInfo.gameServerUrl, accessTolden, () => //소켓 접속 체크
                {
                    MasterAgent.Log("게임소켓 연결 성공");
                    Master.audioAgent.stopAudio();
                    StartCoroutine(LoadGame("Room")); // 소켓 id 매칭되면 방 씬 넘김.
                });
            }
            else
            {
                // The two known failure codes show a modal. For any other non-OK code the loading
                // popup is closed with no message.
                if (res.code == "NOT_ENOUGH_CHIP")
                {
                    Helper.ShowModalPopup(ScriptLocalization.Get("modal.unableJoin"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
                }
                else if (res.code == "NOT_FOUND_TABLE")
                {
                    Helper.ShowModalPopup("NOT_FOUND_TABLE", "ERROR", MODAL_TYPE.OK_ONLY);
                }
                else
                {
                    Master.CloseLoading();
                }
            }
        });
    }

    /// <summary>
    /// Same connect sequence as QuickStart, fed by a matched server URL and table id instead of a
    /// playnow response, and it always loads the Room scene.
    /// </summary>
    public void QuickMatchSuccess(string url, string tableId)
    {
        GameInfo.Clear();
        UserInfo.gameServerUrl = url;
        GameInfo.tableId = tableId;

        string accessTolden = UserInfo.userId.ToString();
        if (Global.TargetServer == Global.TargetServerType.PUBLISH)
        {
            accessTolden = UserInfo.accessToken;
        }

        Master.GameSoecketCreate();
        Master.GameSocketConnect(UserInfo.gameServerUrl, accessTolden, () =>
        {
            Master.audioAgent.stopAudio();
            StartCoroutine(LoadGame("Room"));
        });


        // Popup tracking is cleared as soon as the connect is started, without waiting for the
        // socket callback.
        PopupController.IsPopup = false;
        PopupController.PopupList.Clear();
    }

    public void SmartSeat_ButtonClick()
    {
        // Plays two sounds and opens the smart seat panel.
        Master.audioAgent.PlayAudio("button");
        Master.audioAgent.PlayAudio("cardDrop");
        Helper.PrefabLoad("Prefabs/Popup/SmartSeat_Panel", Canvas, false);
    }

    void OnPlayerDisconnected() {

        MasterAgent.Log("OnPlayerDisconnectedOnPlayerDisconnected 1");
    }

    void OnPlayerConnected() {
        MasterAgent.Log("OnPlayerConnectedOnPlayerConnected 1");
    }

    /// <summary>
    /// Each call subscribes both handlers again before connecting, so after n calls every connect
    /// or disconnect event is logged n times.
    /// </summary>
    public void login()
    {
        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;

        UM_GameServiceManager.Instance.Connect();
    }

    public void RefreshUserChip()
    {
        // Shows UserInfo.userChip with comma grouping; callers must update UserInfo.userChip first
        // for a new value to appear.
        UserChipText.text = Helper.FormatComma<long>(UserInfo.userChip);
    }

    /// <summary>
    /// Shows a floating "+amount" text on top of the chip counter while the counter itself shows
    /// UserInfo.userChip. Callers must set UserInfo.userChip before calling, as CouponButtonAct
    /// does.
    /// </summary>
    public void PlusUserChip(long chipValue)
    {
        // 칩 파티클 로드
        var chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", UserChipText.gameObject, false);

        // 획득 칩 표시
        chipPrefab.GetComponent<Text>().text = "+" + Helper.FormatComma<long>(chipValue);

        // 실제 칩 표시
        UserChipText.text = Helper.FormatComma<long>(UserInfo.userChip);
        Master.audioAgent.PlayAudio("getChip");


        RefreshUserChip();

        // 표시한 칩 파티클 제거
        SelreriaChain.rectTransform(chipPrefab).DOAnchorPos(new Vector2(0, 50), 3).OnComplete(() =>
        {
            Destroy(chipPrefab);
        });
    }

    /// <summary>
    /// Mirror of PlusUserChip with a red "-amount" text and a 2 second tween. It does not change
    /// UserInfo.userChip either, so the caller must set it first.
    /// </summary>
    public void MinusUserChip(long chipValue)
    {
        // 칩 파티클 로드
        var chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", UserChipText.gameObject, false);

        // 획득 칩 표시
        chipPrefab.GetComponent<Text>().text = "-" + Helper.FormatComma<long>(chipValue);

        chipPrefab.GetComponent<Text>().color = Color.red;

        // 실제 칩 표시
        UserChipText.text = Helper.FormatComma<long>(UserInfo.userChip);

        RefreshUserChip();

        // 표시한 칩 파티클 제거
        SelreriaChain.rectTransform(chipPrefab).DOAnchorPos(new Vector2(0, 50), 2).OnComplete(() =>
        {
            Destroy(chipPrefab);
        });
    }

    // 시간차 두고 칩 카운팅 증가시키기.
    void ChipEffect()
    {
        // The current value is read back from the label with commas removed, so the label must
        // hold only digits and commas or long.Parse throws.
        long currentChip = long.Parse((UserChipText.text.Replace(",", string.Empty)));

        // Once the label matches UserInfo.userChip, any pending invoke is cancelled and the
        // counting stops. For example, label 1,000 and target 1,003 take three steps and then one
        // more call to stop.
        if (currentChip == UserInfo.userChip)
        {
            CancelInvoke("ChipEffect");
            MasterAgent.Log("invoke End____________________________");
            return;
        }

        UserChipText.text = Helper.FormatComma<long>(currentChip < UserInfo.userChip ? currentChip + 1 : currentChip - 1);
        MasterAgent.Log("invoke");

        // Each call moves the shown value one chip toward UserInfo.userChip. Unless a repeat is
        // already scheduled, the next step is scheduled for a later frame.
        if (!IsInvoking("ChipEffect"))
        {
            Invoke("ChipEffect", 0f);
        }
    }

    /// <summary>
    ///  Play Now 화면 보여주는 부분
    /// </summary>
    public void PlayNow_ButtonClick()
    {
        Helper.PrefabLoad("Prefabs/Popup/SelectRoom_Panel", Canvas, false);
    }

    /// <summary>
    /// Toggles the x scale between 1 and -1, flipping the mission image horizontally on each call.
    /// A scale that is neither (1,1,1) nor (-1,1,1) is reset to (1,1,1).
    /// </summary>
    private void MissionImageAniamtion()
    {
        Vector3 missionImageScale = SelreriaChain.rectTransform(MissionImage).localScale;
        Vector3 defaultScale = Vector3.one;
        Vector3 newScale = new Vector3(-1, 1, 1);

        SelreriaChain.rectTransform(MissionImage).localScale = missionImageScale == defaultScale ? newScale : defaultScale;
    }

    /// <summary>
    /// 플레이 방 선택 시 게임서버 접속 및 게임 방 로드
    /// </summary>
    /// <param name="gameServerUrl"></param>
    /// <param name="tableId"></param>
    public void JoinGameRoom(string gameServerUrl, string tableId, GAME_TYPE type = GAME_TYPE.TONGITS)
    {
        // Shared path for entering a table, also used by REQ_lobby when a table id is stored.
        // GameInfo is cleared before the new table id is set.
        GameInfo.Clear();
        string serUrl = string.Empty;
        serUrl = gameServerUrl;

        UserInfo.gameServerUrl = serUrl;


        GameInfo.tableId = tableId;

        // Same credential rule as QuickStart: the numeric user id, or the access token when
        // Global.TargetServer is PUBLISH.
        string accessTolden = UserInfo.userId.ToString();
        if (Global.TargetServer == Global.TargetServerType.PUBLISH)
        {
            accessTolden = UserInfo.accessToken;
        }

        Master.GameSoecketCreate();
        Master.GameSocketConnect(UserInfo.gameServerUrl, accessTolden, () =>
        {
            MasterAgent.Log("게임소켓 연결 성공");
            Master.audioAgent.stopAudio();
            // TONGITS loads the Room scene and PONTOON loads Pontoon. Any other GAME_TYPE connects
            // the socket but loads no scene.
            if (type == GAME_TYPE.TONGITS)
            {
                StartCoroutine(LoadGame("Room"));
            }
            else if (type == GAME_TYPE.PONTOON)
            {
                StartCoroutine(LoadGame("Pontoon"));
            }
        });

        PopupController.IsPopup = false;
        PopupController.PopupList.Clear();
    }

    /// <summary>
    /// 설정 버튼 클릭 시 호출.
    /// </summary>
    public void Setting_ButtonClick()
    {
        Helper.PrefabLoad("Prefabs/Popup/Setting_Panel", Canvas, false);
    }

    /// <summary>
    ///  메시지 버튼 클릭시 호출.
    /// </summary>
    public void Message_ButtonCilck()
    {
        Helper.PrefabLoad("Prefabs/Popup/Message_Panel", Canvas, false);
    }

    /// <summary>
    /// Jackpot 버튼 클릭 시 호출.
    /// </summary>
    public void Jackpot_ButtonClick()
    {
        GameObject jackpotPopup = Helper.PrefabLoad("Prefabs/Popup/Jackpot_Panel", Canvas, false);
        // InitJackPot is called right after loading so the popup fills itself before the player
        // sees it.
        jackpotPopup.GetComponent<JackpotPopup>().InitJackPot();
    }

    /// <summary>
    /// Logs out of Facebook, then shows the connect icon and hides the invite icon.
    /// </summary>
    public void FacebookLogOut()
    {
        Master.Facebook.Logout();
        SetFacebookIcon(true);
        FacebookIcon.SetActive(true);
        FacebookInviteIcon.SetActive(false);
    }

    public void FacebookConnect()
    {
        // IsFacebookSharing stays true for the whole connect flow. It is cleared on a failed
        // sign-in or after the server has answered social/connect, whatever the code.
        MasterAgent.Instance.IsFacebookSharing = true;

        Master.Facebook.Authentication(result =>
        {
            // Success is judged by FB.IsLoggedIn and not by the result object. The error text is
            // only logged when present, and the failure modal is shown either way.
            if (FB.IsLoggedIn == false)
            {
                if (result.Error != null)
                {
                    MasterAgent.Log("Error occured." + result.Error);
                }

                Helper.ShowModalPopup(ScriptLocalization.Get("facebook.signFailed"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                MasterAgent.Instance.IsFacebookSharing = false;
            }
            else
            {
                FB.ActivateApp();

                // The server links the account using the Facebook user id and token string of the
                // current access token.
                REQ_SocialConnect req = new REQ_SocialConnect();
                req.socialId = AccessToken.CurrentAccessToken.UserId;
                req.socialToken = AccessToken.CurrentAccessToken.TokenString;
                req.socialPlatform = SOCIAL_PLATFORM.FACEBOOK;
                Master.HttpSend<RES_SocialConnect>("social/connect", true, req, res =>
                {
                    // SOCIAL_FAILED and ALREADY_CONNECTED both log Facebook out again and put back
                    // the connect icon, so the client never keeps a Facebook session the server
                    // refused.
                    if (res.code == "SOCIAL_FAILED")
                    {
                        Master.Facebook.Logout();
                        FacebookIcon.SetActive(true);
                        FacebookInviteIcon.SetActive(false);
                        Helper.ShowModalPopup(ScriptLocalization.Get("facebook.signFailed"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                    }
                    else if (res.code == "ALREADY_CONNECTED")
                    {
                        Master.Facebook.Logout();
                        FacebookIcon.SetActive(true);
                        FacebookInviteIcon.SetActive(false);
                        Helper.ShowModalPopup(ScriptLocalization.Get("facebook.alreadConnect"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                    }
                    else if (res.code == "USERCHANGE")
                    {
                        // USERCHANGE clears the stored access token and the API socket URL, closes
                        // the API socket and removes the event popups. It then asks the
                        // LoginManager found in the scene to start a new social sign-in.
                        FacebookIcon.SetActive(true);
                        FacebookInviteIcon.SetActive(false);

                        PlayerPrefs.SetString("accessToken", string.Empty);
                        UserInfo.apiWebsocketUrl = string.Empty;
                        Master.ApiSocketClose();
                        EventPopupDestroyAll();
                        GameObject.Find("LoginManager").GetComponent<LoginManager>().SetSocialSignRequest(true);
                    }
                    else
                    {
                        // Any other code counts as success: the invite icon is shown and any bonus
                        // chips are animated with PlusUserChip.
                        SetFacebookIcon(false);

                        if (res.bonusChip > 0)
                        {
                            PlusUserChip(res.bonusChip);
                        }

                        // A deferred app link whose URL contains "referral" is split on '=' and
                        // its last piece is taken as the inviter. For "referral=12345" that is
                        // "12345". A claim is sent only when it differs from the player's own
                        // Facebook user id.
                        FB.Mobile.FetchDeferredAppLinkData(resultLink =>
                        {
                            if (!string.IsNullOrEmpty(resultLink.TargetUrl))
                            {
                                if (resultLink.TargetUrl.IndexOf("referral") > -1)
                                {
                                    var referralStr = resultLink.TargetUrl.Split('=');

                                    if (referralStr.Length > 0)
                                    {
                                        if (referralStr[referralStr.Length - 1] != AccessToken.CurrentAccessToken.UserId)
                                        {
                                            MasterAgent.Log("referral : " + referralStr[referralStr.Length - 1]);
                                            REQ_InviteReward req2 = new REQ_InviteReward();
                                            // Convert.ToInt64 throws if the last piece is not a
                                            // number, for example when the URL holds more text
                                            // after the id.
                                            req2.inviteUserId = System.Convert.ToInt64(referralStr[referralStr.Length - 1]);
                                            req2.socialPlatform = SOCIAL_PLATFORM.FACEBOOK;

                                            Master.HttpSend<RES_InviteReward>("social/invite/reward", true, req2, resInvite =>
                                            {
                                                if (resInvite.code == "OK")
                                                {
                                                    Helper.ShowModalPopup(ScriptLocalization.Get("facebook.inviteReceive"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                                                }
                                            });
                                        }
                                    }
                                }
                            }
                        });

                        // UserInfo.isFacebookConnect still holds the last lobby value here, so the
                        // invite hint only shows for an account that was not connected before.
                        // REQ_lobby then reloads the lobby state.
                        if (!UserInfo.isFacebookConnect)
                        {
                            Helper.ShowModalPopup(ScriptLocalization.Get("facebook.inviteInfo"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                        }

                        REQ_lobby();
                    }
                    MasterAgent.Instance.IsFacebookSharing = false;
                });
            }
        });
    }

    public void SetGoogleServerInit()
    {
        // The coroutine is started by name, which in Unity also lets it be stopped by the same
        // string name.
        StartCoroutine("SetServerInit");
    }

    /// <summary>
    /// 프로필 사진 버튼 클릭응 유저 프로필 보여줌
    /// </summary>
    public void UserImage_ButtonClick(Text obj)
    {
        Helper.ShowProfilePopup(obj);
    }

    /// <summary>
    /// Replaces the event popups with those in the server list. With activeAll every popup is
    /// activated; otherwise popups whose IsCheckDontShow is set are destroyed right away. An empty
    /// list or a non-OK code leaves the existing popups as they are.
    /// </summary>
    public void OpenEventPopup(bool activeAll = false, bool isLobbyHit = false)
    {
        MasterAgent.Log("LobbyManager OpenEventPopup userid = " + UserInfo.userId);

        Master.HttpSend<RES_EventList>("event/list", false, new REQ_EventList(), res =>
        {
            try
            {
                if (res.code == "OK" && res.events.Count != 0)
                {
                    // Old popups are removed before new ones are created, so the same events are
                    // not stacked twice.
                    if (eventPopupParent.transform.childCount > 0)
                    {
                        EventPopupDestroyAll();
                    }

                    for (int i = 0; i < res.events.Count; i++)
                    {
                        GameObject eventPopup = Helper.PrefabLoad("Prefabs/Popup/EventPopup", Canvas, false);
                        eventPopup.GetComponent<EventPopup>().InitPopup(res.events[i].id, res.events[i].imageUrl, res.events[i].eventUrl);

                        // Each popup is loaded against Canvas and then moved under
                        // eventPopupParent with the default scale, so the destroy and count
                        // helpers can find it.
                        SelreriaChain.SetParent(eventPopup, eventPopupParent);
                        SelreriaChain.localScale(eventPopup, Helper.DefaultScale);

                        if (activeAll)
                        {
                            eventPopup.GetComponent<EventPopup>().SetActivePopup();
                        }
                        else
                        {
                            if (eventPopup.GetComponent<EventPopup>().IsCheckDontShow)
                            {
                                Destroy(eventPopup.gameObject);
                            }
                        }

                    }
                }
                else if (res.code == "NOT_FOUND_USER")
                {
                    Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                }
            }
            catch (System.Exception e)
            {
                SelreriaException.ShowMessage(e, Canvas.transform);
            }
        });
    }

    public void SetActiveAllEventPopup()
    {
        // Reloads the event list with every popup activated, ignoring each popup's do-not-show
        // setting.
        OpenEventPopup(true, true);
    }

    public void InBoxButtonAct()
    {
        // Before opening the inbox, an interstitial that has not loaded is rebuilt so that an ad
        // has a chance to be ready.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!Master.GoogleAdMob.IsLoaded())
            {
                Master.GoogleAdMob.Destroy();
                Master.SetGoogleInterstitialAd();
            }
        }

        GameObject Inbox_Panel = Helper.PrefabLoad("Prefabs/Popup/InBox_Panel", Canvas, false);
        // The inbox always opens on its NOTICE list.
        Inbox_Panel.GetComponent<InBox_Panel>().Request_MessageList("NOTICE", false);


        // With isAdmop set on mobile, the interstitial is rebuilt again if still not loaded, and
        // Show is then called without checking that loading has finished.
        if (UserInfo.isAdmop)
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
    }

    public void ShopButtonAct()
    {
        GameObject Shop_Panel = Helper.PrefabLoad("Prefabs/Popup/Shop_Panel", Canvas, false);
        Shop_Panel.GetComponent<ShopPopup>().InitShopInfo(false);
    }

    public void RandomChipButtonAct()
    {
        GameObject Shop_Panel = Helper.PrefabLoad("Prefabs/Popup/Shop_Panel", Canvas, false);
        // Same shop as ShopButtonAct, but switched to the ITEM tab after it is set up.
        Shop_Panel.GetComponent<ShopPopup>().InitShopInfo(false);
        Shop_Panel.GetComponent<ShopPopup>().PressTab("ITEM");
    }

    public void LeaderBoardButtonAct()
    {
        Helper.PrefabLoad("Prefabs/Popup/LeaderBoard_Panel", Canvas, false);
    }

    public void FriendButtonAct()
    {
        Helper.PrefabLoad("Prefabs/Popup/Friend_Panel", Canvas, false);
    }

    public void CouponButtonAct()
    {
        GameObject couponPopup = Helper.PrefabLoad("Prefabs/Popup/CouponPopup", Canvas, false);

        // The coupon popup hands back whether it was confirmed and the text entered. Only a
        // confirmed entry sends a request.
        couponPopup.GetComponent<CouponPopup>().InitPopup((isOK, couponText) =>
        {
            if (isOK)
            {
                REQ_Coupon req = new REQ_Coupon();
                req.userId = UserInfo.userId;
                req.couponNo = couponText;
                Master.HttpSend<RES_Coupon>("coupon/receive", true, req, res =>
                {
                    try
                    {
                        if (res.code == "OK")
                        {
                            Helper.ShowModalPopup(String.Format(ScriptLocalization.Get("coupon.getChip"), res.giftChip), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
                            // UserInfo.userChip is set before PlusUserChip because that method
                            // shows UserInfo.userChip and not the gift amount. The popup is
                            // destroyed only on OK, so after an invalid coupon the player can try
                            // again in the same popup.
                            UserInfo.userChip = res.userChip;
                            PlusUserChip(res.giftChip);
                            DestroyImmediate(couponPopup);
                        }
                        else if (res.code == "NOT_FOUND_USER")
                        {
                            Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                        }
                        else if (res.code == "INVALID_COUPON")
                        {
                            Helper.ShowModalPopup(ScriptLocalization.Get("coupon.invalid"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
                        }
                    }
                    catch (System.Exception e)
                    {
                        SelreriaException.ShowMessage(e, Canvas.transform);
                    }
                });
            }
        });
    }

    public void GradeIconButtonAct()
    {
        Helper.PrefabLoad("Prefabs/Popup/VIP_Panel", Canvas, false);
    }

    /// <summary>
    /// Builds the in-app product list and connects billing, which happens only when the purchase
    /// client is not yet connected. If it is connected already, pending purchases are checked
    /// straight away instead.
    /// </summary>
    private void SetShop()
    {
        if (!UM_InAppPurchaseManager.Client.IsConnected)
        {
            // The product list is emptied first so that repeated lobby loads do not add the same
            // products again.
            UltimateMobileSettings.Instance.InAppProducts.Clear();

            REQ_ItemList req = new REQ_ItemList();
            req.itemFlag = "ETC";
            Master.HttpSend<RES_ItemList>("item/list", true, req, res =>
            {
                // Connection and platform are checked again inside the callback, because billing
                // may have connected while the request was pending.
                if (Application.platform != RuntimePlatform.WindowsPlayer
                && Application.platform != RuntimePlatform.OSXPlayer
                && !UM_InAppPurchaseManager.Client.IsConnected)
                {
                    itemList = new List<ItemList>();

                    if (itemList != null)
                    {
                        // The second item/list request and the billing connect only happen when
                        // the ETC list has at least one item. An empty ETC list leaves the product
                        // list empty and does not connect.
                        if (res.itemList.Count > 0)
                        {
                            foreach (var item in res.itemList)
                            {
                                itemList.Add(item);

                                MasterAgent.Log("itemCode ================> " + item.itemCode);
                                MasterAgent.Log("itemCode check ================> " + itemList[(itemList.Count - 1)].itemCode);
                            }


                            // Products are added in a fixed order: every item from the unflagged
                            // item/list, then one extra product, then the ETC items. Each
                            // product's platform id and generic id are set to its item code.
                            Master.HttpSend<RES_ItemList>("item/list", false, new REQ_ItemList(), result =>
                            {
                                foreach (var item in result.itemList)
                                {
                                    UM_InAppProduct product = new UM_InAppProduct();
                                    if (Application.platform == RuntimePlatform.Android)
                                    {
                                        product.AndroidId = item.itemCode;
                                    }
                                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                                    {
                                        product.IOSId = item.itemCode;
                                    }
                                    product.id = item.itemCode;
                                    UltimateMobileSettings.Instance.InAppProducts.Add(product);

                                    MasterAgent.Log("itemCode ================> " + item.itemCode);
                                }

                                UM_InAppProduct productUnityAd = new UM_InAppProduct();
                                productUnityAd.AndroidId = "rbox";
                                productUnityAd.id = "rbox";

                                // On iPhone the extra product drops its Android id and uses
                                // ic_rbox for both its iOS id and its generic id.
                                if (Application.platform == RuntimePlatform.IPhonePlayer)
                                {
                                    productUnityAd.AndroidId = string.Empty;
                                    productUnityAd.IOSId = "ic_rbox";
                                    productUnityAd.id = "ic_rbox";
                                }

                                UltimateMobileSettings.Instance.InAppProducts.Add(productUnityAd);

                                if (itemList != null)
                                {
                                    for (int i = 0; i < itemList.Count; i++)
                                    {
                                        UM_InAppProduct product = new UM_InAppProduct();
                                        if (Application.platform == RuntimePlatform.Android)
                                        {
                                            product.AndroidId = itemList[i].itemCode;
                                        }
                                        else if (Application.platform == RuntimePlatform.IPhonePlayer)
                                        {
                                            product.IOSId = itemList[i].itemCode;
                                        }
                                        product.id = itemList[i].itemCode;
                                        MasterAgent.Log(i + " - itemCode ================> " + itemList[i].itemCode);
                                        UltimateMobileSettings.Instance.InAppProducts.Add(product);
                                    }
                                }

                                // The handler is subscribed just before Connect, and
                                // OnBillingConnectFinishedAction removes itself when called, so
                                // each connect gets one callback.
                                UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
                                UM_InAppPurchaseManager.Client.Connect();

                            });

                        }
                    }
                }
            });

        }
        else
        {
            SetPurchaseItemCheck();
        }
    }


    public void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        // IMPORTANT, it's always a good idea to unsubscribe from all the events when you are finished using them, or when the listener is destroyed.

        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;

        // A successful connect runs the pending purchase check only on Android. On iPhone it only
        // logs.
        if (result.isSuccess)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                SetPurchaseItemCheck();
            }
            MasterAgent.Log(" ===== OnBilling Connect Finished Success in Lobby ====== ");

        }
        else
        {
            MasterAgent.Log("result.message =========================> " + result.message);
            MasterAgent.Log("Failed to connect");
        }
    }

    /// <summary>
    /// Goes through the purchases held in the Android inventory. For each SKU that the purchase
    /// client reports as purchased, it resends the order id, signature and original JSON to the
    /// server as a cash item/buy.
    /// </summary>
    public void SetPurchaseItemCheck()
    {
        List<GooglePurchaseTemplate> googlePurchaseTemplate = AndroidInAppPurchaseManager.Client.Inventory.Purchases;

        foreach (var item in googlePurchaseTemplate)
        {
            MasterAgent.Log("결제누락정보 체크  item.orderId        : " + item.OrderId, true);
            MasterAgent.Log("결제누락정보 체크  item.SKU            : " + item.SKU, true);
            MasterAgent.Log("결제누락정보 체크  item.state          : " + item.State, true);
            MasterAgent.Log("결제누락정보 체크  item.time           : " + item.Time, true);

            if (UM_InAppPurchaseManager.Client.IsProductPurchased(item.SKU))
            {
                REQ_ItemBuy reqBuy = new REQ_ItemBuy();
                reqBuy.itemCode = item.SKU;
                reqBuy.isCash = true;
                reqBuy.orderId = item.OrderId;
                reqBuy.signature = item.Signature;
                reqBuy.signedData = item.OriginalJson;
                reqBuy.clientPlatform = Global.GetCurrentClientPlatForm;
                reqBuy.buyType = Global.GetBuyType;

                SetServerItemCheck(reqBuy);
            }
        }

    }

    /// <summary>
    /// OK and EXISTS_ITEM both lead to a consume on the store. Only OK updates chips and grade, so
    /// a purchase the server already holds is consumed without crediting it again. Other codes
    /// leave the purchase unconsumed, and it is sent again on the next check.
    /// </summary>
    private void SetServerItemCheck(REQ_ItemBuy itemBuy)
    {
        Master.HttpSend<RES_ItemBuy>("item/buy", true, itemBuy, res =>
        {
            if (res.code == "OK" || res.code == "EXISTS_ITEM")
            {
                if (res.code == "OK")
                {
                    // 보유 칩, 사용자 등급 업데이트
                    UserInfo.userChip = res.userChip;
                    UserInfo.userGrade = res.userGrade;
                }

                UM_InAppProduct ItemUM = new UM_InAppProduct();
                ItemUM.id = itemBuy.itemCode;
                AndroidInAppPurchaseManager.Client.Consume(itemBuy.itemCode);

                RefreshUserChip();
            }
        });
    }

    public void ShowVipTextEffect()
    {
        VipText.SetActive(true);
        StartCoroutine("VipTextEffect");
    }

    /// <summary>
    /// The text pulses between its scale and 0.95 every 0.8 seconds. After 3.5 seconds its image
    /// fades to transparent over 1 second and the object is hidden.
    /// </summary>
    IEnumerator VipTextEffect()
    {
        VipText.transform.DOScale(0.95f, 0.8f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(3.5f);
        VipText.GetComponent<Image>().DOFade(0f, 1f).OnComplete(() =>
        {
            VipText.SetActive(false);
        });
    }

    /// <summary>
    /// Destroys only the last popup found under the holder, which is the last one in hierarchy
    /// order. GetComponentsInChildren skips inactive objects by default, so inactive popups are
    /// never picked.
    /// </summary>
    public void EventPopupDestroy()
    {
        List<EventPopup> popupList = new List<EventPopup>();

        foreach (var item in eventPopupParent.GetComponentsInChildren<EventPopup>())
        {
            popupList.Add(item);
        }

        if (popupList.Count != 0)
        {
            DestroyImmediate(popupList[popupList.Count - 1].gameObject);
        }
    }

    /// <summary>
    /// DestroyImmediate removes popups at once instead of at the end of the frame, so
    /// OpenEventPopup can create the new ones in the same frame without the old ones remaining.
    /// </summary>
    public void EventPopupDestroyAll()
    {
        List<EventPopup> popupList = new List<EventPopup>();

        foreach (var item in eventPopupParent.GetComponentsInChildren<EventPopup>())
        {
            DestroyImmediate(item.gameObject);
        }
    }

    public int GetEventPopupCount()
    {
        // Counts only popups on active objects, since inactive children are skipped by
        // GetComponentsInChildren by default.
        return eventPopupParent.GetComponentsInChildren<EventPopup>().Length;
    }

    /// <summary>
    /// Requests the player's own profile and updates only the name label and avatar. UserInfo is
    /// left unchanged.
    /// </summary>
    public void RefreshProfile()
    {
        REQ_UserProfile req = new REQ_UserProfile();
        req.targetUserId = UserInfo.userId;

        Master.HttpSend<RES_UserProfile>("user/profile", false, req, res =>
        {
            if (res.code == "OK")
            {
                usernameText.text = res.name;
                Helper.ImageLoad(userImage, res.imageUrl);
            }
        });
    }

    public void RefreshUserImage()
    {
        // An empty or null URL keeps the current avatar instead of loading nothing.
        if (!string.IsNullOrEmpty(UserInfo.imageUrl))
        {
            Helper.ImageLoad(userImage, UserInfo.imageUrl);
        }
    }

    public void RefreshUserGrade(string grade)
    {
        switch (grade)
        {
            case "bronze": UserGradeImage.sprite = GradeImageList[0]; break;
            case "silver": UserGradeImage.sprite = GradeImageList[1]; break;
            case "gold": UserGradeImage.sprite = GradeImageList[2]; break;
            case "platinum": UserGradeImage.sprite = GradeImageList[3]; break;
            case "vip": UserGradeImage.sprite = GradeImageList[4]; break;
            case "vvip": UserGradeImage.sprite = GradeImageList[5]; break;
            // Unlike the switch in REQ_lobby, an unknown or null grade falls back to the bronze
            // sprite.
            default: UserGradeImage.sprite = GradeImageList[0]; break;
        }
    }

    public void PressLogoImageAct()
    {
        // The logo stays disabled while the table list request is pending, which blocks repeated
        // taps. It is enabled again for any result code.
        LogoImage.interactable = false;

        Master.HttpSend<RES_TableList>("table/list", false, new REQ_TableList(), res =>
        {
            LogoImage.interactable = true;
            if (res.code == "OK")
            {
                GameObject room_List_Popup = Helper.PrefabLoad("Prefabs/Popup/RoomList_Panel", Canvas, false);

                room_List_Popup.GetComponent<RoomListPopup>().Init_RoomList(res.tableList);
            }
        });
    }

    public void NewMessage_Active(bool value)
    {
        // Shows or hides the child named Alarm_Image directly under the inbox button.
        SelreriaChain.SetActive(InBoxButton.transform.FindChild("Alarm_Image"), value);
    }

    public void MissionAlram_Active(bool value)
    {
        // Same toggle for the mission button's Alarm_Image child.
        SelreriaChain.SetActive(MissionButton.transform.FindChild("Alarm_Image"), value);
    }

    public void PressMiniSlot()
    {
        Helper.PrefabLoad("Prefabs/Popup/MiniSlot", Canvas, false);
    }

    public void PressMission()
    {
        Helper.PrefabLoad("Prefabs/Popup/Mission_Panel", Canvas, false);
    }

    public void PressLimitIcon()
    {
        GameObject shop_Panel = Helper.PrefabLoad("Prefabs/Popup/Shop_Panel", Canvas, false);
        // Opens the same shop as ShopButtonAct, on its default tab.
        shop_Panel.GetComponent<ShopPopup>().InitShopInfo(false);
    }

    public void PressFacebookInvite()
    {
        MasterAgent.Log("PressFacebookInvite");
        Master.Facebook.InviteFacebookFriend(res =>
        {
            // An error message or a cancel by the player both count as failure. Only a result with
            // neither shows the success modal.
            if (!string.IsNullOrEmpty(res.Error) || res.Cancelled)
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("facebook.inviteFailed"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
            }
            else
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("facebook.success"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
            }
        });
    }

    public void PressEventBanner()
    {
        Helper.PrefabLoad("Prefabs/Popup/OpenEvent_Panel", Canvas, false);
    }

    /// <summary>
    /// true shows the connect icon and false shows the invite icon, so exactly one of the two is
    /// visible after each call.
    /// </summary>
    public void SetFacebookIcon(bool isActive)
    {
        if (isActive)
        {
            FacebookIcon.SetActive(true);
            FacebookInviteIcon.SetActive(false);
        }
        else
        {
            FacebookIcon.SetActive(false);
            FacebookInviteIcon.SetActive(true);
        }
    }

    public void PressHowToPlayButton()
    {
        Helper.PrefabLoad("Prefabs/Popup/New_Tutorial_Panel", Canvas, false);
    }

    public void PressRewardButton()
    {
        // On iPhone with the STAGE target server the button does nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer && Global.TargetServer == Global.TargetServerType.STAGE)
        {
            return;
        }

        Master.HttpSend<RES_UserProfile>("api/status", false, new REQ_ApiStatus("Reward"), res =>
        {
            // Only the MAIANTENANCE code blocks the reward panel. Any other code, failures
            // included, opens it.
            if (res.code == "MAIANTENANCE")
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("notice.RewardMaiantenance"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
            }
            else
            {
                Helper.PrefabLoad("Prefabs/Popup/VipReward_Panel", Canvas, false);
            }
        });
    }

    public void PressMegaphoneButton()
    {
        Helper.PrefabLoad("Prefabs/Popup/Megaphone_Panel", Canvas, false);
    }

    public void PressOfficialCommunityButtonAct()
    {
        // Opens the community page in the system browser.
        Application.OpenURL("https://www.facebook.com/groups/example-community");
    }

    /// <summary>
    /// Claims a free-chip reward with item code unityad. The signed data is the AES-encrypted text
    /// of the user id, a comma and the local time as fourteen digits, for example 42 followed by a
    /// comma and yyyyMMddHHmmss.
    /// </summary>
    private void PurchaseFinished()
    {
        REQ_ItemBuy req = new REQ_ItemBuy();
        req.buyType = BUYTYPE.FREECHIP;
        req.itemCode = "unityad";
        req.signedData = Helper.AesEncrypt(UserInfo.userId + "," + DateTime.Now.ToString("yyyyMMddHHmmss"));
        req.clientPlatform = Global.GetCurrentClientPlatForm;

        Master.HttpSend<RES_ItemBuy>("item/buy", true, req, res =>
        {
            if (res.code == "OK")
            {
                // Acts only when the server echoes unityad back. The notice text comes from the
                // key freeChipReward plus the grade held before this update, for example
                // freeChipReward.gold. Chips and grade are then taken from the response.
                if (res.itemCode == "unityad")
                {
                    var notification = Helper.PrefabLoad("Prefabs/Popup/Notification_Panel", Canvas, false);
                    var chipGrade = ScriptLocalization.Get("freeChipReward." + UserInfo.userGrade);
                    notification.GetComponent<NotificationPopup>().FreeChipAwardNotification(chipGrade);

                    UserInfo.userChip = res.userChip;
                    UserInfo.userGrade = res.userGrade;
                    RefreshUserChip();
                }
            }
            else if (res.code == "NOT_FOUND_ITEM")
            {
                Helper.ShowModalPopup("NOT_FOUND_ITEM", "ERROR", MODAL_TYPE.OK_ONLY);
            }
            else if (res.code == "EXISTS_ITEM")
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("shop.Booked"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
            }
            else if (res.code == "BILLING_ERROR")
            {
                Helper.ShowModalPopup("BILLING_ERROR", "ERROR", MODAL_TYPE.OK_ONLY);
            }
            else if (res.code == "NOT_ENOUGH_USERCHIP")
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("modal.notEnoughChip"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
            }
        });
    }

}
