/*
 * Drives the lobby screen: Awake registers this object's panels and a push callback on the shared
 * MasterAgent singleton, and Start calls LobbyInit, which either rejoins a pending Tongits table
 * or requests lobby data and fills the user, shop, bonus, alarm, event, grade and jackpot UI from
 * the reply. On Android and iPhone it then creates one hidden bottom banner. The jackpot total is
 * drawn as one image per character, animated on a timer and re-requested every 300 seconds while
 * the server answers with a known code. Other public methods redraw chips, grade, badges and the
 * user image from the static UserInfo, open room popups, and resend purchases that Google Play
 * holds but the server has not recorded.
 */
using DG.Tweening;
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Com.Selreria.Casino;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Service;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Exception;

/// <summary>
/// Public fields are serialized scene references; most methods below assume they are set and call
/// GetComponent on them without null checks.
/// </summary>
public class NewLobbyManager : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake from MasterAgent.Instance; the lobby shares room flags, panels, ads and the
    /// push callback with the rest of the game through it.
    /// </summary>
    private MasterAgent Master;
    public GameObject Canvas;
    public GameObject LoadingPanel;
    public Text userIdText;     //  사용자 아이디 
    public Text usernameText;   //  사용자 이름
    public Image userImage;     //  사용자 이미지
    public Text UserChipText;   //  사용자 칩
    public Image UserGradeImage;
    /// <summary>
    /// Indexed 0 to 5 in the order bronze, silver, gold, platinum, vip, vvip, so it needs at least
    /// six sprites or the grade switches throw.
    /// </summary>
    public Sprite[] GradeImageList;

    public GameObject SearchingPanel;           //  검색창

    public GameObject FriendRecommendList;      //  회원추천 리스트

    public GameObject BonusChipPanel;           //  보너스칩

    public GameObject InBoxButton;
    public GameObject MissionButton;
    public GameObject VipText;

    public GameObject LimitIcon;
    public Image LeaderboardEventImage;

    public GameObject EventObejct;
    /// <summary>
    /// Index 0 is shown when the lobby reply has no event and index 1 when res.isEvent is true, so
    /// two sprites are needed.
    /// </summary>
    public Sprite[] EventImages;

    public MegaPhonePanel MegaPhonePanel;

    public NotificationService notificationService;

    public GameObject FacebookManager;

    public GameObject UnityAds;

    public GameObject ShopItemInit;

    /// <summary>
    /// Filled in Awake with the ApiService components on this same GameObject; each push message is
    /// handed to every one of them.
    /// </summary>
    private ApiService[] services;

    //  게임로비에서 서버에 로비 정보를 요청했는지에 대한 체크용
    [HideInInspector]
    public bool isLobby = false;

    public GameObject JackPotChipParent;

    [HideInInspector]
    private long JackPotChip;

    /// <summary>
    /// One object per character of the formatted jackpot string, in display order; rebuilt by
    /// SetJackPotChip and walked by AnimationJackPotChip.
    /// </summary>
    private List<GameObject> JackPotChipImageList = new List<GameObject>();


    /// <summary>
    /// Clears the room-return flags and publishes this lobby's loading panel, root object, search
    /// panel and push handler on Master before Start runs LobbyInit.
    /// </summary>
    void Awake()
    {
        Master = MasterAgent.Instance;  

        //  방에서 다시 로비로 갔을떄
        if( Master.isRoomOut)
        {
            Master.isRoomOut = false;
        }
        //  로비에서 게임방으로 갔다가 왔을 때
        if( Master.isRoom)
        {
            Master.isRoom = false;
        }

        if (Application.platform != RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            Screen.SetResolution(Screen.width, Screen.height, true);
        } 

        Master.LoadingPanel = LoadingPanel;

        Master.LobbyObjet = this.gameObject;

        Master.SearchingPanel = SearchingPanel;

        //  콜백메서드 등록이 변경됨 
        MasterAgent.ServerCallbackMessage CallBack = new MasterAgent.ServerCallbackMessage(ServerPushResponse, null);
        // Replacing Master.ServerPushCallback routes all later server pushes to ServerPushResponse
        // on this lobby.
        Master.ServerPushCallback = CallBack;

        // GetComponents only looks at this GameObject, not its children.
        services = GetComponents<ApiService>();

        // 구글 광고 삭제 
        if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
        {
            // Each time the interstitial closes it is destroyed and SetGoogleInterstitialAd builds
            // a new one.
            Master.GoogleAdMob.OnAdClosed += delegate (object sender, EventArgs args) 
            {
                Master.GoogleAdMob.Destroy();
                Master.SetGoogleInterstitialAd();
            };
        }

        // The static flag makes NaverPlugOpen(false) run only on the first lobby entry while the
        // flag is still false.
        if (!UserInfo.isLobbyNaverPlug)
        {
            Master.NaverPlugOpen(false);
            UserInfo.isLobbyNaverPlug = true;
        }

    }

    /// <summary>
    /// The same json goes to every service; each service's Process decides whether the message
    /// concerns it.
    /// </summary>
    private void ServerPushResponse ( string json )
    {
            foreach (ApiService service in services)
            {
                service.Process(json);
            }

    }
    void Start () 
    {
        LobbyInit();
	}
	
    /// <summary>
    /// isLobby stays false until a lobby reply is fully applied. A non-empty table id that does not
    /// start with 'p' joins that Tongits table and returns early, skipping both the lobby request
    /// and the banner; for example "t12" joins, while "p12" or an empty id continues to the lobby
    /// request.
    /// </summary>
    public void LobbyInit ()
    {
        isLobby = false;
        if(!string.IsNullOrEmpty(UserInfo.tableId) && UserInfo.tableId[0] != 'p'){
            MasterAgent.Instance.JoinGameRoom(UserInfo.gameServerUrl, UserInfo.tableId, GAME_TYPE.TONGITS);
            return;
        }

        //  로비 정보 요청
        Master.HttpSend<RES_Lobby>("lobby", true,
            new REQ_Lobby(), 
            (res) =>
        {
            // Any exception while applying the reply, such as a missing component or a short
            // sprite array, is logged and shown over Canvas through SelreriaException, and isLobby
            // then stays false.
            try
            {

            // Codes other than OK change nothing here and leave isLobby false.
            if (res.code == "OK")
            {
                
                //  사용자 정보
                userIdText.text     = res.userId.ToString();
                usernameText.text   = res.name;

                Helper.ImageLoad(userImage, res.imageUrl);

                // UserInfo is static shared state; RefreshUserChip, PlusUserChip and the purchase
                // check later read these values.
                UserInfo.userId             = res.userId;
                UserInfo.uniqueId           = res.uniqueId;
                UserInfo.userName           = res.name;
                UserInfo.imageUrl           = res.imageUrl;
                UserInfo.userChip           = res.userChip;
                UserInfo.userGrade          = res.userGrade;
                UserInfo.remainBonusCount   = res.remainBonusCount;
                UserInfo.remainBonusTime    = res.remainBonusTime;
                UserInfo.totalBonusCount    = res.totalBonusCount;
                UserInfo.totalBonusTime     = res.totalBonusTime;
                UserInfo.isFacebookConnect  = res.isFacebookConnect;

                //  상점 정보
                if(Application.platform != RuntimePlatform.WindowsEditor && 
                   Application.platform != RuntimePlatform.OSXEditor){

                    // Only on devices: ShopItemInit receives this lobby's RefreshUserChip as a
                    // callback before its Init runs.
                    ShopItemInit.GetComponent<ShopItemInit>().RefreshUserChip = RefreshUserChip;
                    ShopItemInit.GetComponent<ShopItemInit>().Init();
                }
                

                //  보너스 칩 
                BonusChipPanel.GetComponent<New_BonusChip>().InitBonusChip();
                
                //  인박스 알람
                SelreriaChain.FindChild(InBoxButton, "New_Image").gameObject.SetActive(res.isNewMessage);
                //  미션 알람
                SelreriaChain.FindChild(MissionButton, "New_Image").gameObject.SetActive(res.isMissionCompleted);

                
                // The limited-offer icon is shown only when the server flags a special offer.
                LimitIcon.SetActive(res.isSpecialOffer);
                if (Application.platform == RuntimePlatform.WindowsEditor ||
                    Application.platform == RuntimePlatform.OSXEditor)
                {
                    FacebookManager.GetComponent<FacebookManager>().FacebookIcon.SetActive(false);
                }
                else
                {
                    UserInfo.isFacebookConnect = res.isFacebookConnect;
                    FacebookManager.GetComponent<FacebookManager>().FacebookGetChip.SetActive(!UserInfo.isFacebookConnect);
                    // The label reads INVITE once Facebook is connected and CONNECT otherwise, and
                    // the get-chip badge shows only while not connected.
                    SelreriaChain.FindChild(FacebookManager.GetComponent<FacebookManager>().FacebookIcon, "Text").GetComponent<Text>().text = res.isFacebookConnect ? "  INVITE" : "CONNECT";
                }


                //  이벤트 정보
                EventObejct.GetComponent<Image>().sprite = res.isEvent ? EventImages[1] : EventImages[0];
                // The leaderboard event image is hidden when the url is empty, though ImageLoad is
                // still called with it.
                LeaderboardEventImage.gameObject.SetActive(!string.IsNullOrEmpty(res.eventRankingImage));
                Helper.ImageLoad(LeaderboardEventImage, res.eventRankingImage);

                usernameText.text = res.name;
                UserChipText.text = Helper.FormatComma(res.userChip);
                // An unknown grade string leaves the previous sprite in place, unlike
                // RefreshUserGrade, which falls back to bronze.
                switch (res.userGrade)
                {
                    case "bronze":      UserGradeImage.sprite = GradeImageList[0]; break;
                    case "silver":      UserGradeImage.sprite = GradeImageList[1]; break;
                    case "gold":        UserGradeImage.sprite = GradeImageList[2]; break;
                    case "platinum":    UserGradeImage.sprite = GradeImageList[3]; break;
                    case "vip":         UserGradeImage.sprite = GradeImageList[4]; break;
                    case "vvip":        UserGradeImage.sprite = GradeImageList[5]; break;
                }

                //  잭팟칩 
                JackPotChip = res.jackpotChip;
                // Besides drawing the digits, this schedules the bounce animation and starts the
                // 300-second refresh cycle.
                SetJackPotChip (res.jackpotChip);

                //   설정 정보 
                Debug.Log("<color=blue>================================================================== </color>");
                Debug.Log("<color=blue> UserInfo.isSound : " + UserInfo.isSound + " </color>");
                Debug.Log("<color=blue> UserInfo.isSoundEffect : " + UserInfo.isSoundEffect + " </color>");
                Debug.Log("<color=blue>================================================================== </color>");
                // Sound and friend-notification settings come from UserInfo, not from the lobby
                // reply.
                Master.Setting.IsSound = UserInfo.isSound;
                Master.Setting.IsSoundEffect = UserInfo.isSoundEffect;
                Master.Setting.IsFriendOnline = UserInfo.isFriendNotification;

                FriendRecommendList.GetComponent<FriendRecommendPanel>().Request_FriendRecommendList();
                
                // Set only after every UI step above has succeeded.
                isLobby = true;
                  
                if (Master.isNewLogin)
                {
                    Master.isNewLogin = false;
                }

                if (Master.isRoom)
                {
                    Master.isRoom = false;
                }
            }

            }catch(Exception e){
                Debug.Log("====================================================================================");
                Debug.Log(e.Message);
                Debug.Log("====================================================================================");

                SelreriaException.ShowMessage(e, this.Canvas.transform, string.Empty);

            }

        });


        // On any platform other than Android or iPhone the method returns here, so no banner is
        // created in the editor or on desktop.
        string adId = string.Empty;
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
        
        // The banner is built once and kept on Master, so later LobbyInit calls reuse it; the
        // OnAdLoaded handler hides it as soon as it loads, so loading does not display it.
        if (Master.GoogleBannerView == null)
        {
            Master.GoogleBannerView = new BannerView(adId, AdSize.Banner, AdPosition.Bottom);
            Master.GoogleBannerView.OnAdLoaded += delegate (object sender, EventArgs e) 
            {
                Master.GoogleBannerView.Hide();
            };

            AdRequest request = new AdRequest.Builder().Build();
            Master.GoogleBannerView.LoadAd(request);
        }
        
    }

    //  잭팟 팝업 오픈 
    public void Jackpot_ButtonClick ()
    {
        // Loads the jackpot popup prefab under Canvas and initialises it.
        GameObject jackpotObject = Helper.PrefabLoad("Prefabs/Popup/Jackpot_Panel", Canvas, false);
        jackpotObject.GetComponent<JackpotPopup>().InitJackPot();
    }

    //  잭팟 칩 출력
    private void SetJackPotChip (long jackPotValue)
    {
        // If FormatComma turns 1234567 into "1,234,567", the loop below makes nine objects: seven
        // digit images using sprites jackpot_1 through jackpot_7 and two comma images.
        string bettingChip = Helper.FormatComma(jackPotValue, 0);

        // Clearing the parent and the list first makes a refresh replace the old digits instead of
        // appending to them.
        SelreriaChain.Clear(JackPotChipParent);

        JackPotChipImageList.Clear();
        for (int i = 0; i < bettingChip.Length; i++)
        {
            string chip = bettingChip.Substring(i, 1);

            GameObject Obj = null;
            if (chip == ",")
            {
                Obj = Helper.PrefabLoad("Prefabs/Popup/JackpotComma_Image", JackPotChipParent, false);
            }
            else
            {
                Obj = Helper.PrefabLoad("Prefabs/Popup/JackpotNumber_Image", JackPotChipParent, false);
                // Each character selects the sprite "Image/Lobby/jackpot_" plus that character, so
                // every character other than a comma needs a matching sprite.
                SelreriaChain.sprite(Obj, Helper.ResourceLoad<Sprite>("Image/Lobby/jackpot_" + chip));
                Obj.GetComponent<Image>().SetNativeSize();
            }
            JackPotChipImageList.Add(Obj);
        }

        // The animation first plays 3 seconds from now and then every 10 seconds.
        // RefreshJackpotChip calls this method again after 300 seconds for each handled reply
        // code, so the refresh repeats every 5 minutes until an unhandled code arrives.
        InvokeRepeating("RepeatAnimation", 3f, 10f);
        StartCoroutine(RefreshJackpotChip());
    }
    //  반복적으로 칩이 오르는 에니메에션 호출
    private void RepeatAnimation()
    {
        StartCoroutine("AnimationJackPotChip");
    }
    //  잭팟칩이 오르는 에니메에션
    private IEnumerator AnimationJackPotChip()
    {
        // Each character drops to y -45 over 0.2 s, jumps to +45 and settles back at 0 over 0.3 s;
        // the 0.2 s wait per character staggers them left to right, so with nine characters the
        // last one starts 1.6 s after the first.
        float duration = 0.2f;
        for (int i = 0; i < JackPotChipImageList.Count; i++)
        {
            GameObject chipImage = JackPotChipImageList[i];
            chipImage.transform.DOLocalMoveY(-45f, duration).SetEase(Ease.InOutBounce).OnComplete(() =>
            {
                // Teleporting to +45 after the drop makes the character appear to roll in from
                // above.
                Vector3 position = chipImage.transform.localPosition;
                position.y = 45f;
                chipImage.transform.localPosition = position;

                chipImage.transform.DOLocalMoveY(0f, 0.3f).SetEase(Ease.OutBack);
            });

            yield return new WaitForSeconds(duration);
        }
    }
    //  잭팟칩을 체크하는 코루틴
    private IEnumerator RefreshJackpotChip()
    {
        MasterAgent.Log("___________________________>>>>>> Refresh Jackpot Chip <<<<<<________________________");
        // The first request is made only after waiting 300 seconds.
        yield return new WaitForSeconds(300);
        Master.HttpSend<RES_Jackpot>("jackpot", false, new REQ_Jackpot(), (res) =>
        {
            if (res.code == "OK")
            {
                // Only an OK reply cancels the pending animation before redrawing; the two
                // not-found codes redraw with the stored lobby value instead.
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

    //  유저 칩 

    //  유저 칩 갱신 
    public void RefreshUserChip()
    {
        // Reads UserInfo.userChip, so callers must update that value first.
        UserChipText.text = Helper.FormatComma(UserInfo.userChip);
    }
    /// <summary>
    /// 클라이언트에서 유저칩 증가
    /// </summary>
    public void PlusUserChip( long chipValue)
    {
        // Shows a "+amount" ChipChange text under the chip label, plays the getChip sound and
        // redraws the label from UserInfo.userChip; chipValue only sets the popup text and is not
        // added to the total here. The popup moves to (0, 50) over 3 seconds and is then
        // destroyed.
        GameObject chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", UserChipText.gameObject, false);
        chipPrefab.GetComponent<Text>().text = "+" + Helper.FormatComma(chipValue);
        UserChipText.text = Helper.FormatComma(UserInfo.userChip);
        Master.audioAgent.PlayAudio("getChip");

        RefreshUserChip();

        chipPrefab.rectTransform().DOAnchorPos(new Vector2(0, 50), 3).OnComplete( () =>
        {
            Destroy(chipPrefab);
        });
    }
    //  클라이언트 에서 유저 칩 감소 
    public void MinusUserChip( long chipValue)
    {
        // Same flow as PlusUserChip with a red "-amount" text, no sound and a 2-second move.
        GameObject chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", UserChipText.gameObject, false);
        chipPrefab.GetComponent<Text>().text = "-" + Helper.FormatComma(chipValue);
        chipPrefab.GetComponent<Text>().color = Color.red;
        UserChipText.text= Helper.FormatComma( UserInfo.userChip );

        RefreshUserChip();

        chipPrefab.rectTransform().DOAnchorPos(new Vector2(0, 50), 2).OnComplete(() =>
        {
            Destroy(chipPrefab);
        });
    }

    // Mission 알람
    public void MissionAlram_Active(bool value)
    {
        // Shows or hides the New_Image badge on the mission button.
        SelreriaChain.SetActive(SelreriaChain.FindChild(MissionButton, "New_Image"), value);
    }
    // NewMessage 알람 
    public void NewMessage_Active(bool value)
    {
        // Shows or hides the New_Image badge on the inbox button.
        SelreriaChain.SetActive(SelreriaChain.FindChild(InBoxButton, "New_Image"), value);
    }

    //  게임 시작 버튼 목록
    public void TongitsRoomList()
    {
        GameObject TongitsRoomListPanel =  Helper.PrefabLoad("Prefabs/Popup/SelectRoom_Panel", Canvas, false);
    }

    public void PontoonRoomList()
    {
        GameObject PontoonRoomListPanel = Helper.PrefabLoad("Prefabs/Popup/PontoonRoomList_Panel", Canvas, false);
    }

    //  배스트 룸 입장
    public void QuickMatchSuccess(string url, string tableId)
    {
        // Always joins as a Tongits table with the url and table id returned by the quick match.
        Master.JoinGameRoom(url, tableId, GAME_TYPE.TONGITS);
    }

    //페이스북 연동 후  버튼 체인지 
    public void RefreshUserImage()
    {
        // A null or empty url keeps the current image.
        if(UserInfo.imageUrl != null && UserInfo.imageUrl != "")
        {
            Helper.ImageLoad(userImage, UserInfo.imageUrl);
        }
    }

    //  게임 종료시 서버에서 준 정보로 등급 조정

    public void   RefreshUserGrade(string grade)
    {
        // A null or unknown grade falls to default and shows the bronze sprite.
        switch (grade)
        {
            case "bronze":      UserGradeImage.sprite = GradeImageList[0]; break;
            case "silver":      UserGradeImage.sprite = GradeImageList[1]; break;
            case "gold":        UserGradeImage.sprite = GradeImageList[2]; break;
            case "platinum":    UserGradeImage.sprite = GradeImageList[3]; break;
            case "vip":         UserGradeImage.sprite = GradeImageList[4]; break;
            case "vvip":        UserGradeImage.sprite = GradeImageList[5]; break;
            default:            UserGradeImage.sprite = GradeImageList[0]; break;
        }
    }

    public void ShowVipTextEffect()
    {
        // The VIP text must be active before the coroutine tweens it.
        VipText.SetActive(true);

        StartCoroutine("VipTextEffect");
    }

    IEnumerator VipTextEffect()
    {
        // Scales toward 0.95 and back every 0.8 s with no end, then after 3.5 s the image fades
        // out over 1 s and the object is deactivated.
        VipText.transform.DOScale(0.95f, 0.8f).SetLoops(-1, LoopType.Yoyo);

        yield return new WaitForSeconds(3.5f);
            
        VipText.GetComponent<Image>().DOFade(0f, 1f).OnComplete(() =>
        {
            VipText.SetActive(false);
        });

    }

    /// <summary>
    /// 로비에서 결제누락건이 있는지 확인.
    /// 결제가 가능한 상태인지 확인하고 누락된건이 확인되면 서버로 쏜다.
    /// </summary>
    public void SetPurchaseItemCheck()
    {
        #region 결제가 된 항목을 체크하여 초기화 한다.

        // Walks the Google Play inventory, logs each purchase's fields, and for every SKU the
        // cross-platform manager reports as purchased, sends an item-buy request carrying the
        // order id, signature and signed json.
        List<GooglePurchaseTemplate> ConsumedItems = AndroidInAppPurchaseManager.Client.Inventory.Purchases;
        foreach (GooglePurchaseTemplate item in ConsumedItems)
        {
            MasterAgent.Log("결제누락정보 체크  item.originalJson   : " + item.OriginalJson, true);
            MasterAgent.Log("결제누락정보 체크  item.orderId        : " + item.OrderId, true);
            MasterAgent.Log("결제누락정보 체크  item.signature      : " + item.Signature, true);
            MasterAgent.Log("결제누락정보 체크  item.SKU            : " + item.SKU, true);
            MasterAgent.Log("결제누락정보 체크  item.token          : " + item.Token, true);
            MasterAgent.Log("결제누락정보 체크  item.state          : " + item.State, true);
            MasterAgent.Log("결제누락정보 체크  item.time           : " + item.Time, true);

            if (UM_InAppPurchaseManager.Client.IsProductPurchased (item.SKU)){
                REQ_ItemBuy req = new REQ_ItemBuy();
                req.itemCode = item.SKU;
                req.isCash = true;
                req.orderId = item.OrderId;
                req.signature = item.Signature;
                req.signedData = item.OriginalJson;
                req.clientPlatform = Global.GetCurrentClientPlatForm;   //  플랫폼 정보 칩 아이템 구매 추가
                req.buyType = Global.GetBuyType;                        //  인앱의 종류를 정상,상품권,메가폰으로 구분해서 보내준다.
                SetServerItemCheck(req);
                
            }
        }
        #endregion
    }

    /// <summary>
    /// 구글플레이에 결제가 됬지만 서버에 전송이 안된건을 수동으로 호출한다.(서버에 항목중복시 제외)
    /// </summary>
    private void SetServerItemCheck( REQ_ItemBuy itemBuy )
    {
        // OK means the server granted the item, so chips and grade are taken from the reply;
        // EXISTS_ITEM means it was already recorded, so no totals change. Both codes consume the
        // purchase and redraw the chip label, while any other code leaves it unconsumed, so the
        // next check sends it again.
        Master.HttpSend<RES_ItemBuy>("item/buy", true, itemBuy, (res) =>
        {
            if (res.code == "OK" || res.code == "EXISTS_ITEM")
            {
                if( res.code == "OK" ){
                    UserInfo.userChip = res.userChip;
                    UserInfo.userGrade = res.userGrade;
                }

                UM_InAppProduct product = new UM_InAppProduct();
                product.id = itemBuy.itemCode;

                // Consuming only after the server acknowledges keeps the purchase in the inventory
                // whenever the request fails.
                AndroidInAppPurchaseManager.Client.Consume(itemBuy.itemCode);

                RefreshUserChip();
            }
        });
    }

}
