/*
 * Runs a Pontoon card table scene in Unity. On Awake it fills the object pools, builds a lookup
 * from card name to sprite and a map of chairs, and hands every scene reference to the PGameAgent
 * singleton so other code can drive the table UI. Player actions such as sit, hit, double, stay,
 * split, surrender, stand and out are sent as request messages over the game socket, and every
 * reply goes to GameService.ProcessRun. Server pushes arrive in ServerPushResponse, which answers
 * a "GPS0" status with a join request and passes everything else to the same processor. The menu
 * and emoticon button rows slide open and shut with DOTween, and opening one row closes the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using I2.Loc;
using Newtonsoft.Json;

using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Service;
using Com.Selreria.Casino.Support;


public class PontoonManager : MonoBehaviour
{
    /// <summary>
    /// Singletons cached in Awake; Master also carries the game socket and the two callbacks wired
    /// there.
    /// </summary>
    private MasterAgent             Master;
    private PGameAgent              PgameAgent;
    private GameService             Service;

    public GameObject               Canvas;
    /// <summary>
    /// Awake maps index i to chair number i + 1, so five entries give chairs 1 to 5, the only
    /// numbers the action handlers accept; each entry must exist, since a null element throws when
    /// GetComponent is called on it.
    /// </summary>
    public GameObject[]             ChairList = new GameObject[5];

    /// <summary>
    /// GameSocketTimeOutClose raises this flag and stores the code; Update handles it once and then
    /// clears it.
    /// </summary>
    private bool                    IsGameSocketError;
    private string                  SocketError;

    /// <summary>
    /// Set true by Update when a socket error is handled.
    /// </summary>
    private bool                    Is_JoinMaxWaitTime;
    private const float             JoinMaxWaitTime = 8f;
    private float                   JoinWaitTime;

    /// <summary>
    /// Gap in UI units added to a button's width to space the slid-out buttons; EmoticonAnimTime is
    /// the tween length in seconds for both the menu and emoticon rows.
    /// </summary>
    private const float             ElementDistance = 11f;
    private const float             EmoticonAnimTime = 0.3f;

    public Text                     MinBetText;
    public Text                     MaxBetText;

    [System.Serializable]
    public class Card
    {
        public string   name;
        public Sprite   sprite;
    }
    /// <summary>
    /// Copied into CardDic in Awake; names must be unique, because Dictionary.Add throws
    /// ArgumentException on a duplicate key.
    /// </summary>
    public Card[]                   cards;
    /// <summary>
    /// PgameAgent gets this same dictionary instance, not a copy, so later changes are seen on both
    /// sides.
    /// </summary>
    public Dictionary<string, Sprite>    CardDic = new Dictionary<string, Sprite>();

    public GameObject               CardShoeArea;
    public Text                     ShoeCountText;
    public CardSet                  DealerCard;
    public ChipBundle               DealerChip;
    public GameObject               DealerCardArea;
    public GameObject               DealerChipArea;
    public GameObject               DistroyCard_Area;

    public GameObject               ShoeCardImage;


    public GameObject               ChipPrefab;
    public GameObject               ChipSetPrefab;
    public GameObject               ChipBundlePrefab;
    public GameObject               CardPrefab;
    public GameObject               CardSetPrefab;
    public GameObject               DealerChipSetPrefab;

    public GameObject               DumpCardAnim;


    public GameObject               PlayButtonPanel;
    public GameObject               BettingButtonPanel;

    public GameObject[]             PlayButtonList;
    public Button                   SurrenderButton;
    public Button                   DoubleButton;
    public Button                   SplitButton;
    public Button                   StayButton;
    public Button                   HitButton;

    public GameObject[]             BetButtonList;
    public Button                   StandUpButton;
    public Button                   ClearBetButton;
    public Button                   RebetButton;
    public Button                   DealButton;
    public GameObject               DealEffectButton;
    public GameObject               DealReadyButton;

    public GameObject               BettingBarBlockPanel;

    public Button[]                 Menus;
    public Button[]                 Emoticons;

    public Button                   DirtyLookEmoticon;
    public Button                   SlipperEmoticon;

    public GameObject[]             InsuranceChipAreaList;
    public ChipBundle[]             InsuranceChipList;

    public InsurancePanel           InsurancePanel;
    public GameObject[]             YesNoButtonList;

    public Sprite                   Menu_btn_ON;
    public Sprite                   Menu_btn_OFF;

    public GameObject               PlaceYourBet;
    public GameObject               NoMoreBet;
    public GameObject               PlayNowPanel;

    public Text                     Log_Text;
    public GameObject               TableListPanel;

    public GameObject               LoadingPanel;
    public NoticeText               NoticeText;


    public GameObject               PontoonAnim;
    public GameObject               SixCardAnim;
    public GameObject               LuckySevenAnim;


    /// <summary>
    /// Track whether each button row is expanded; the click handlers read them to choose between
    /// opening and collapsing.
    /// </summary>
    private bool                    IsMenuOpen;
    private bool                    IsEmoticonOpen;

    private void Awake()
    {
        Master = MasterAgent.Instance;
        PgameAgent = PGameAgent.Instance;
        Service = GameService.Instance;

        // The socket layer reports errors here; the handler only records them, and Update does the
        // work.
        Master.GameSocketTimeOutClose = GameSocketTimeOutClose;

        // Every message the server pushes unasked is routed to ServerPushResponse.
        Master.ServerPushCallback = new MasterAgent.ServerCallbackMessage(ServerPushResponse);

        // Empties the shared pool before the pools for this table are created below.
        ObjectPool.Instance.Dispose();

        // Starting pool size per item type, passed to ObjectPool.Create with the matching ITEM
        // key.
        int ChipSize        = 30;
        int ChipSetSize     = 50;
        int ChipBundleSize  = 20;
        int CardSize        = 20;
        int CardSetSize     = 10;
        int DealerChipSet   = 10;

        ObjectPool.Instance.Create(ChipPrefab,          ChipSize,       ITEM.CHIP);
        ObjectPool.Instance.Create(ChipSetPrefab,       ChipSetSize,    ITEM.CHIP_SET);
        ObjectPool.Instance.Create(ChipBundlePrefab,    ChipBundleSize, ITEM.CHIP_BUNDLE);
        ObjectPool.Instance.Create(CardPrefab,          CardSize,       ITEM.CARD);
        ObjectPool.Instance.Create(CardSetPrefab,       CardSetSize,    ITEM.CARD_SET);
        ObjectPool.Instance.Create(DealerChipSetPrefab, DealerChipSet,  ITEM.DEALER_CHIP_SET);

        foreach(Card c in cards)
        {
            CardDic.Add(c.name, c.sprite);
        }

        // ChairDic.Add throws if PgameAgent.ChairDic already holds any of the keys 1 to 5.
        for(int i = 0; i < ChairList.Length; i++)
        {
            PgameAgent.ChairDic.Add(i + 1, ChairList[i].GetComponent<Chair>());
        }

        // Scene references are handed to the agent here, so code that reads these PgameAgent
        // fields depends on this Awake having run.
        PgameAgent.MinBetText           = MinBetText;
        PgameAgent.MaxBetText           = MaxBetText;
        PgameAgent.pontoonManager       = this;
        PgameAgent.bettingManager       = gameObject.GetComponent<BettingManager>();
        PgameAgent.CardDic              = CardDic;
        PgameAgent.CardShoeArea         = CardShoeArea;
        PgameAgent.ShoeCountText        = ShoeCountText;
        PgameAgent.DealerCardArea       = DealerCardArea;
        PgameAgent.DealerChipArea       = DealerChipArea;
        PgameAgent.DistroyCard_Area     = DistroyCard_Area;
        PgameAgent.DealerCard           = DealerCard;
        PgameAgent.DealerChip           = DealerChip;
        PgameAgent.NoticeText           = NoticeText;
        PgameAgent.DumpCardAnim         = DumpCardAnim;
        PgameAgent.ShoeCardImage        = ShoeCardImage;

        PgameAgent.PlayButtonPanel      = PlayButtonPanel;
        PgameAgent.BettingButtonPanel   = BettingButtonPanel;

        PgameAgent.PlayButtonList       = PlayButtonList;
        PgameAgent.BetButtonList        = BetButtonList;

        PgameAgent.SurrenderButton      = SurrenderButton;
        PgameAgent.DoubleButton         = DoubleButton;
        PgameAgent.SplitButton          = SplitButton;
        PgameAgent.StayButton           = StayButton;
        PgameAgent.HitButton            = HitButton;

        PgameAgent.StandUpButton        = StandUpButton;
        PgameAgent.ClearBetButton       = ClearBetButton;
        PgameAgent.RebetButton          = RebetButton;
        PgameAgent.DealButton           = DealButton;
        PgameAgent.DealEffectButton     = DealEffectButton;
        PgameAgent.DealReadyButton      = DealReadyButton;

        PgameAgent.BettingBarBlockPanel = BettingBarBlockPanel;

        PgameAgent.InsuranceChipAreaList= InsuranceChipAreaList;
        PgameAgent.InsuranceChipList    = InsuranceChipList;
        PgameAgent.InsurancePanel       = InsurancePanel;
        PgameAgent.YesNoButtonList      = YesNoButtonList;

        PgameAgent.PlaceYourBet         = PlaceYourBet;
        PgameAgent.NoMoreBet            = NoMoreBet;
        PgameAgent.PlayNowPanel         = PlayNowPanel;

        PgameAgent.Log_Text             = Log_Text;

        PgameAgent.LoadingPanel         = LoadingPanel;


        PgameAgent.PontoonAnim          = PontoonAnim;
        PgameAgent.SixCardAnim          = SixCardAnim;
        PgameAgent.LuckySevenAnim       = LuckySevenAnim;


        // The loading panel starts visible when the scene opens.
        LoadingPanel.SetActive(true);
    }

    private void Update()
    {
        if (IsGameSocketError)
        {
            // The flag is cleared first, so each recorded error is handled only once.
            IsGameSocketError = false;

            MasterAgent.Log("ErrorCode : " + SocketError);

            Is_JoinMaxWaitTime = true;

            // Drops game state and marks the game socket as closed before telling the player.
            GameInfo.Clear();
            Master.IS_GameSocket = false;

            // Only codes "1001" and "9999" show a popup; any other code is logged and the state is
            // cleared with no message.
            if (SocketError == "1001")
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("game.timeOut"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, delegate (bool bol) { });
            }
            else if (SocketError == "9999")
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("game.socketDisconnect"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, delegate (bool bol) { });
            }
        }
    }


    //============================================
    //==============그 외 함수목록================
    //============================================

    /// <summary>
    /// 자리선택
    /// </summary>
    public void Sit_Act(int chairNumber)
    {

        Master.GameSocketSend(new PREQ_Sit(chairNumber), (res) =>
        {
            // 소켓 리턴
            Service.ProcessRun(res);
        });
    }

    /// <summary>
    /// 히트
    /// </summary>
    public void Hit_Act()
    {
        // The button is disabled at once to block repeat taps; in this method it is re-enabled
        // only on the early-return path.
        HitButton.interactable = false;
        
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        int ChairNumber = PGameInfo.PlayingChairNumber;

        Chair chair = PgameAgent.GetChair(ChairNumber);

        // Valid chair numbers run from 1 to 5; a zero, negative, larger or unknown chair makes
        // this a no-op.
        if(ChairNumber <= 0 || ChairNumber > 5 || chair == null)
        {
            HitButton.interactable = true;
            return;
        }

        // Without a split the index is 0; after a split it is CardIndex - 1, so CardIndex 1 gives
        // 0 and CardIndex 2 gives 1.
        int cardIndex = 0;

        if(chair.Is_Split)
        {
            cardIndex = chair.CardIndex - 1;
        }
        // The play buttons are turned off before sending, so no second action can go out while
        // this one is pending.
        PgameAgent.PlayButtonsOFF();

        Master.GameSocketSend(new PREQ_Hit(chair.ChairNumber, cardIndex, P_HIT_TYPE.HIT), (res) =>
        {
            Service.ProcessRun(res);
        });
    }

    /// <summary>
    /// 더블
    /// </summary>
    public void Double_Act()
    {
        DoubleButton.interactable = false;

        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        int ChairNumber = PGameInfo.PlayingChairNumber;

        Chair chair = PgameAgent.GetChair(ChairNumber);

        if (ChairNumber <= 0 || ChairNumber > 5 || chair == null)
        {
            DoubleButton.interactable = true;
            return;
        }

        int doubleBetIndex = (chair.CardIndex == 2 ? chair.DoubleBetIndex_2 : chair.DoubleBetIndex_1);

        int cardIndex = 0;

        // Same hand index rule as Hit_Act: CardIndex - 1 for a split hand, otherwise 0.
        if (chair.Is_Split)
        {
            cardIndex = chair.CardIndex - 1;
        }

        PREQ_Hit HitMessage = new PREQ_Hit(chair.ChairNumber, cardIndex, P_HIT_TYPE.DOUBLE);
        // CardIndex 2 picks DoubleBetIndex_2 and any other value picks DoubleBetIndex_1; the
        // server gets the choice in doubleBetIndex.
        HitMessage.doubleBetIndex = (chair.CardIndex == 2 ? chair.DoubleBetIndex_2 : chair.DoubleBetIndex_1);

        PgameAgent.PlayButtonsOFF();

        Master.GameSocketSend(HitMessage, (res) =>
        {
            Service.ProcessRun(res);
        });
    }

    /// <summary>
    /// 스테이
    /// </summary>
    public void Stay_Act()
    {
        StayButton.interactable = false;

        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        int ChairNumber = PGameInfo.PlayingChairNumber;

        Chair chair = PgameAgent.GetChair(ChairNumber);

        if (ChairNumber <= 0 || ChairNumber > 5 || chair == null)
        {
            StayButton.interactable = true;
            return;
        }

        int cardIndex = 0;

        // Same hand index rule as Hit_Act: CardIndex - 1 for a split hand, otherwise 0.
        if (chair.Is_Split)
        {
            cardIndex = chair.CardIndex - 1;
        }

        PgameAgent.PlayButtonsOFF();

        Master.GameSocketSend(new PREQ_Hit(chair.ChairNumber, cardIndex, P_HIT_TYPE.STAY), (res) =>
        {
            Service.ProcessRun(res);
        });
    }

    /// <summary>
    /// 스플릿
    /// </summary>
    public void Split_Act()
    {
        SplitButton.interactable = false;

        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        int ChairNumber = PGameInfo.PlayingChairNumber;

        Chair chair = PgameAgent.GetChair(ChairNumber);

        if (ChairNumber <= 0 || ChairNumber > 5 || chair == null)
        {
            SplitButton.interactable = true;
            return;
        }

        PgameAgent.PlayButtonsOFF();

        // The split request carries only the chair number, with no hand index.
        Master.GameSocketSend(new PREQ_Split(ChairNumber), (res) =>
        {
            Service.ProcessRun(res);
        });
    }


    /// <summary>
    /// 서랜더
    /// </summary>
    public void Surrender_Act()
    {
        SurrenderButton.interactable = false;

        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        int ChairNumber = PGameInfo.PlayingChairNumber;

        Chair chair = PgameAgent.GetChair(ChairNumber);

        if (ChairNumber <= 0 || ChairNumber > 5 || chair == null)
        {
            SurrenderButton.interactable = true;
            return;
        }

        int cardIndex = 0;

        // Here the mapping runs the other way from Hit_Act: CardIndex 2 gives 0 and any other
        // value gives 1, so CardIndex 1 sends 1 here but 0 from Hit_Act.
        if (chair.Is_Split)
        {
            cardIndex = (chair.CardIndex == 2 ? 0 : 1);
        }

        PgameAgent.PlayButtonsOFF();

        Master.GameSocketSend(new PREQ_Hit(chair.ChairNumber, cardIndex, P_HIT_TYPE.SURREND), (res) =>
        {
            Service.ProcessRun(res);
        });
    }

    /// <summary>
    /// 스탠드업
    /// </summary>
    public void Stand_Act()
    {

        // Ignored while not seated, during a shuffle or during the dealer's turn; the button is
        // left as it was in these cases.
        if (!PGameInfo.isSit || PGameInfo.Is_ShuffleTime || PGameInfo.Is_DealerTurnTime)
            return;

        StandUpButton.interactable = false;

        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        // While bets are open, standing marks Is_BettingTimeStand and clears the bets through
        // BettingManager; no Stand request is sent on this path.
        if (PGameInfo.Is_BettingTime)
        {
            PGameInfo.Is_BettingTimeStand = true;
            gameObject.GetComponent<BettingManager>().ClearBet();
        }
        else
        {
            Master.GameSocketSend(new PREQ_Stand(), (res) =>
            {
                Service.ProcessRun(res);
            });
        }
    }


    /// <summary>
    /// Sends a Stand request with none of the state checks that Stand_Act makes.
    /// </summary>
    public void BettingStand_Act()
    {
        Master.GameSocketSend(new PREQ_Stand(), (res) =>
        {
            Service.ProcessRun(res);
        });
    }


    /// <summary>
    /// 아웃
    /// </summary>
    public void Out_Act()
    {
        // Opposite seat check to Stand_Act: leaving the table is only sent when the player is not
        // seated, and never during a shuffle or the dealer's turn.
        if (PGameInfo.isSit || PGameInfo.Is_ShuffleTime || PGameInfo.Is_DealerTurnTime)
            return;

        Master.GameSocketSend(new PREQ_Out(), (res) =>
        {
            Service.ProcessRun(res);
        });
    }










    //============================================
    //==============소켓 처리 함수모음============
    //============================================

    public void GameSocketTimeOutClose(string error)
    {
        // The code is stored before the flag is raised, so Update always reads the code that goes
        // with the flag.
        SocketError = error;
        IsGameSocketError = true;
    }


    /// <summary>
    /// 서버에게 밀려오는 메세지 처리
    /// </summary>
    private void ServerPushResponse(string json)
    {
        Debug.Log("RES : " + json);
        // Only serverStatus is read from the parsed message; the raw JSON string is what goes on
        // to ProcessRun.
        BaseMessage data = JsonConvert.DeserializeObject<BaseMessage>(json);
        if (data.serverStatus == "GPS0")
        {
            /* 서버로 부터 GPS0 을 받으면 조인시켜준다. */
            Master.GameSocketSend(new PREQ_Join(PGameInfo.tableId), (res) =>
            {
                Service.ProcessRun(res);
            });
        }
        else
        {
            Debug.Log("____ 서버 메세지 ____");
            Service.ProcessRun(json);
        }
    }






    //============================================
    //================UI 버튼 함수모음============
    //============================================

    public void MenuButtonClick(bool isClose = false)
    {
        Master.audioAgent.PlayAudio("button", 1f);

        // Menus[0] is the toggle button and stays in place; the others fan out to its right. With
        // a 60 unit width, distanceX is 71 and button i moves to startX + 71 * i.
        float startX        = Menus[0].anchoredPosition().x;
        float Y             = Menus[0].anchoredPosition().y;
        float buttonSize    = Menus[0].sizeDelta().x;
        float distanceX     = buttonSize + ElementDistance;

        if (!IsMenuOpen && !isClose)
        {
            // Passing true makes the emoticon handler only collapse its row; its collapse branch
            // does not call back here, so the two handlers do not recurse.
            EmoticonButtonClick(true);

            // The loop stops at 1, so the toggle itself never moves.
            for (int i = Menus.Length - 1; i > 0; i--)
            {
                Menus[i].rectTransform().DOAnchorPos(new Vector2(distanceX * i + startX, Y), EmoticonAnimTime, false);
                Menus[i].SetActive(true);
            }

            // The sprite shows the open state: OFF while expanded, ON while collapsed.
            Menus[0].sprite(Menu_btn_OFF);
            IsMenuOpen = true;
        }
        else
        {
            // Collapsing tweens every button back onto the toggle's position; they are not
            // deactivated here. This branch also runs when isClose is true and the row is already
            // closed.
            for (int i = Menus.Length - 1; i > 0; i--)
            {
                Menus[i].rectTransform().DOAnchorPos(new Vector2(Menus[0].anchoredPosition().x, Menus[0].anchoredPosition().y), EmoticonAnimTime, false);
            }

            Menus[0].sprite(Menu_btn_ON);
            IsMenuOpen = false;
        }
    }


    public void EmoticonButtonClick(bool isClose = false)
    {
        Master.audioAgent.PlayAudio("button", 1f);

        float startX = Emoticons[0].anchoredPosition().x;
        float Y = Emoticons[0].anchoredPosition().y;
        float buttonSize = Emoticons[0].sizeDelta().x;
        float distanceX = buttonSize + ElementDistance;

        if (!IsEmoticonOpen && !isClose)
        {
            // Closes the menu row first; with true the menu handler only collapses, so opening one
            // row always shuts the other.
            MenuButtonClick(true);

            for (int i = Emoticons.Length - 1; i > 0; i--)
            {
                // The row fans out to the left: x = -(distanceX * i + |startX|). With startX -50
                // and a 60 unit width, button 1 lands at -(71 + 50) = -121.
                Emoticons[i].rectTransform().DOAnchorPos(new Vector2((distanceX * i + Mathf.Abs(startX)) * -1, Y), EmoticonAnimTime, false);
            }

            // These two emoticons are not in the Emoticons array and move to fixed positions
            // instead of the computed spacing.
            DirtyLookEmoticon.rectTransform().DOAnchorPos(new Vector2(-144f, -95f), EmoticonAnimTime, false);
            SlipperEmoticon.rectTransform().DOAnchorPos(new Vector2(-238f, -95f), EmoticonAnimTime, false);
            IsEmoticonOpen = true;
        }
        else
        {
            for (int i = Emoticons.Length - 1; i > 0; i--)
            {
                Emoticons[i].rectTransform().DOAnchorPos(new Vector2(Emoticons[0].anchoredPosition().x, Emoticons[0].anchoredPosition().y), EmoticonAnimTime, false);
            }

            // On collapse the two extra emoticons return to Emoticons[0]'s position along with the
            // rest.
            DirtyLookEmoticon.rectTransform().DOAnchorPos(new Vector2(Emoticons[0].anchoredPosition().x, Emoticons[0].anchoredPosition().y), EmoticonAnimTime, false);
            SlipperEmoticon.rectTransform().DOAnchorPos(new Vector2(Emoticons[0].anchoredPosition().x, Emoticons[0].anchoredPosition().y), EmoticonAnimTime, false);
            IsEmoticonOpen = false;
        }
    }

    public void SettingButton()
    {
        // Settings popup is built from a Resources path and parented under Canvas.
        Helper.PrefabLoad("Prefabs/Popup/Setting_Panel", Canvas, false);
    }

    public void InboxButton()
    {
        GameObject inbox = Helper.PrefabLoad("Prefabs/Popup/InBox_Panel_test", Canvas, false);
        // After loading, the inbox popup is asked for its NOTICE message list.
        inbox.GetComponent<InBox_Panel>().Request_MessageList("NOTICE", false);
    }

    public void LeaveButton()
    {
        Debug.Log("PGameInfo.isJoin : " + PGameInfo.isJoin);
        Debug.Log("PGameInfo.isSit  : " + PGameInfo.isSit);

        // When joined and seated, Is_LeaveRequest is set and a Stand is sent. When joined but not
        // seated, an Out is sent. When not joined, the lobby scene loads at once with no request.
        if (PGameInfo.isJoin)
        {
            if (PGameInfo.isSit)
            {
                PGameInfo.Is_LeaveRequest = true;
                Master.GameSocketSend(new PREQ_Stand(), (res) =>
                {
                    Service.ProcessRun(res);
                });
            }
            else
            {
                Master.GameSocketSend(new PREQ_Out(), (res) =>
                {
                    Service.ProcessRun(res);
                });
            }
        }
        else
        {
            Helper.SceneLoad("NewLobby");
        }
    }

    public void ShopButton()
    {
        GameObject Shop_Panel = Helper.PrefabLoad("Prefabs/Popup/Shop_Panel", Canvas, false);
        // The shop popup is loaded under Canvas and then set up with InitShopInfo(false).
        Shop_Panel.GetComponent<ShopPopup>().InitShopInfo(false);
    }

    public void TableButton()
    {
        // The table list can only be opened while standing; a seated player gets a localized
        // notice and nothing is requested.
        if (PGameInfo.isSit)
        {
            PgameAgent.NoticeText.ShowNotice(ScriptLocalization.Get("pontoon.tableMove"));
            return;
        }

        TableListPanel.GetComponent<TableListPanel>().Request_TableList();
    }
}
