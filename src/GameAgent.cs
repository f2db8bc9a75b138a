/*
 * Runs the table scene of a card game. It holds the Unity UI references set in the inspector, a
 * lazily found singleton, and a registry of players keyed by user id. Each server message reaches
 * a method that builds a new action object of the matching type and passes the message to it, so
 * the per-message work happens in those action classes. GameInit hides the result and effect
 * visuals between rounds and empties the deck, hand, dump and meld panels. The other methods use
 * DOTween to highlight meld targets, lay out meld panels, manage the draggable top deck card, move
 * cards back into the hand and play timed particle effects. Scene changes clear the game info and
 * load the next scene behind a loading screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Service;

using DG.Tweening;

/// <summary>
/// Scene component whose public fields are wired in the inspector. Other code reaches it through
/// Instance, so one copy is expected in the game scene.
/// </summary>
public class GameAgent : MonoBehaviour
{
    public GameObject canvas;

    public GameService Service;

    public Text TotalText;
    /// <summary>
    /// 배경 On 이미지.
    /// </summary>
    public GameObject BackgroundActiveImage;
    /// <summary>
    /// MainPanel
    /// </summary>
    public GameObject MainPanel;
    /// <summary>
    /// 딜러 이미지 패널
    /// </summary>
	public GameObject DealerPanel;

    public GameObject PotPanel;
    /// <summary>
    /// 중간 UI 패널.
    /// </summary>
    public GameObject CenterPanel;
    /// <summary>
    /// 플레이어 왼쪽 User 정보 패널.
    /// </summary>
    public GameObject LeftUserPanel;
    /// <summary>
    /// 플레이어 가운데 User 정보 패널.
    /// </summary>
    public GameObject CenterUserPanel;
    /// <summary>
    /// 플레이어 오른쪽 User 정보 패널
    /// </summary>
    public GameObject RightUserPanel;
    /// <summary>
    /// The three result panels are emptied by GameInit, which destroys their Button children and
    /// hides the panels.
    /// </summary>
    public GameObject LeftResultPanel;
    public GameObject RightResultPanel;
    public GameObject CenterResultPanel;
    /// <summary>
    /// 플레이어 족보 패널.
    /// </summary>
    public GameObject PlayerMeldPanel;
    /// <summary>
    /// 왼쪽 플레이어 족보 패널.
    /// </summary>
    public GameObject LeftUserMeldPanel;
    /// <summary>
    /// 오른쪽 플레이어 족보 패널.
    /// </summary>
    public GameObject RightUserMeldPanel;
    /// <summary>
    /// 플레이어 손패 패널
    /// </summary>
    public GameObject HandCardPanel;
    /// <summary>
    /// 게임 종료 후 카드 패널.
    /// </summary>
    public GameObject DeckPanel;
    /// <summary>
    /// 보너스 패널
    /// </summary>
    public GameObject BonusPanel;
    /// <summary>
    /// 보너스 패널 닫기용 투명 버튼.
    /// </summary>
    public GameObject BonusPanelBackImage;
    /// <summary>
    /// 알림 칩 패널
    /// </summary>
    public GameObject ResultChipPanel;
    /// <summary>
    /// 알림 칩 금액
    /// </summary>
    public Text ResultChipText;

    public Text PotChipText;
    /// <summary>
    /// 알림 점수 
    /// </summary>
    public Text ScoreText;
    /// <summary>
    ///  채팅 메시지 팝업 Panel
    /// </summary>
    public GameObject ChattingPanel;
    /// <summary>
    /// 내가 무었을 솎았는지 보여주는 Panel. 승리시 보여줌.
    /// </summary>
    public GameObject DumpPanel;
    /// <summary>
    /// 승자인지 패자인지 알려줌.
    /// </summary>
    public GameObject DrawActionPanel;
    /// <summary>
    /// 승자 표시 패널.
    /// </summary>
    public GameObject HitterWinPanel;

    public Button LeftUserSitButton;
    public Button RightUserSitButton;
    public Button CenterUserSitButton;
    // 정렬 패널
    public GameObject SortPanel;
    // 문양 정렬
    public Button SuitSortButton;
    // 숫자 정렬
    public Button NumberSortButton;

    public Button BetButton;
    public Button DrawButton;


    public GameObject BlockPanel;


    // Clock Panel
    public GameObject ClockPanel;
    // Warning
    public Text Warning_Text;

    public GameObject DrawImage;

    public GameObject WinStreakPanel;

    public GameObject TrophyImage;

    /// <summary>
    /// GameInit hides both win-streak number objects and resets their local scale to 10 on every
    /// axis.
    /// </summary>
    public GameObject WinStreakNumber1;

    public GameObject WinStreakNumber2;
    // 최고 승리 금액
    public GameObject BigGestWinPanel;
    public Text BigGestWinChipText;

    public GameObject WinPanel;

    public GameObject LosePanel;

    public GameObject StarLineImage;

    public GameObject CoinButton;

    public GameObject MangoButton;

    public Image BackgroundLeft;

    public Image BackgroundRight;

    /// <summary>
    /// MyTurnOn slides this image in from its parked spot and leaves it parked at x = 1200 again
    /// afterwards.
    /// </summary>
    public Image MyTurn;

    public Sprite MissionRoomTableImage;

    public GameObject RoomInfoPanel;

    public GameObject HitterWinTextPanel;

    public GameObject[] HitterWinText;

    /// <summary>
    /// Must carry a MissionPopup component. MissionOn moves this object under MissionPanel once its
    /// entry slide finishes.
    /// </summary>
    public GameObject Mission;

    public GameObject MissionPanel;

    public GameObject MissionResult;


    public GameObject TableListPanel;
    public GameObject TableItemPanel;

    #region Private 프로퍼티 선언.

    /// <summary>
    /// Backing field for Instance. It is set on first access rather than in a lifecycle method.
    /// </summary>
    private static GameAgent instance = null;

    /// <summary>
    /// 선택한 카드에 대한 정보 Dictionary. 
    /// Key : 선택한 카드 (string)
    /// Value : selected는 선택유무, gameObject는 카드에 대한 정보 (Dictionary)
    /// </summary>
    private Dictionary<string, Hashtable> DicChoiceCards = new Dictionary<string, Hashtable>();

    /// <summary>
    /// 유저 정보 Dictionary.
    /// Key : UserId (long)
    /// Value : Player 객체.
    /// </summary>
    private Dictionary<long, Player> DicPlayer = new Dictionary<long, Player>();
    /// <summary>
    /// 유저 별로 만들어진 meld panel을 저장. Key에 따라 meld배열 저장(int[])
    /// </summary>
    public Dictionary<int, Hashtable> DicPlayerMeldPanels = new Dictionary<int, Hashtable>();
    /// <summary>
    /// Effect GameObject 저장
    /// </summary>
    public Dictionary<string, GameObject> DicEffect = new Dictionary<string, GameObject>();

    #endregion

    /// <summary>
    /// Player 정보 전체 Get 용.
    /// </summary>
    public Dictionary<long, Player> GetPlayers
    {
        // Returns the live dictionary, not a copy, so a caller that adds or removes entries
        // changes the registry itself.
        get { return DicPlayer; }
    }

    /// <summary>
    /// 싱글톤 처리.
    /// </summary>
	public static GameAgent Instance
    {
        get
        {
            // First searches the loaded scene, so the component set up in the inspector is reused
            // when one exists.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameAgent)) as GameAgent;
            }

            // Only when no GameAgent exists at all does this create a bare object named GameAgent.
            // Its public UI fields then start unassigned.
            if (instance == null)
            {
                var obj = new GameObject("GameAgent");
                instance = obj.AddComponent(typeof(GameAgent)) as GameAgent;
            }
            return instance;
        }
    }

    /// <summary>
    /// UserId에 해당하는 Player 객체를 가져옴.
    /// </summary>
    /// <param name="userId"></param>
    /// <returns></returns>
    public Player GetPlayer(long userId = long.MinValue)
    {
        // long.MinValue is the default that stands for "the local user", so calling GetPlayer()
        // with no argument returns the current user's Player.
        if (userId == long.MinValue) { userId = UserInfo.userId; }
        // An unknown id returns null rather than throwing.
        if (!DicPlayer.ContainsKey(userId))
        {
            return null;
        }
        else
        {
            return DicPlayer[userId];
        }
    }

    /// <summary>
    /// Finds a seat by scanning the local player's TablePlayers map, then reads the matching Player
    /// back from DicPlayer by user id. If chair 2 is held by user 77, the result is DicPlayer[77],
    /// or null if user 77 was never added. An int argument binds to this overload instead of the
    /// long one, so an id held in an int would be treated as a chair number.
    /// </summary>
    public Player GetPlayer(int _chairNumber)
    {
        // Needs the local user to be registered already, because me is used without a check.
        Player me = GetPlayer();
        foreach (KeyValuePair<long, Player> tablePlayer in me.TablePlayers)
        {
            if (tablePlayer.Value.chairNumber == _chairNumber)
            {
                return GetPlayer(tablePlayer.Value.userId);
            }
        }

        return null;
    }

    /// <summary>
    /// 태그에 맞는 플레이어 객체를 찾아서 반환.
    /// </summary>
    /// <param name="tag">Player Tag</param>
    /// <returns></returns>
    public Player GetPlayer(string tag)
    {
        // Matches the given tag against each table player's MeldPanel tag and returns the first
        // match, or null if none match.
        Player me = GetPlayer();
        foreach (KeyValuePair<long, Player> tablePlayer in me.TablePlayers)
        {
            if (tablePlayer.Value.MeldPanel.tag == tag)
            {
                return GetPlayer(tablePlayer.Value.userId);
            }
        }

        return null;
    }

    /// <summary>
    /// A duplicate user id keeps the Player registered first and only writes a log line.
    /// </summary>
    public void AddPlayer(Player player)
    {
        if (!DicPlayer.ContainsKey(player.userId))
        {
            DicPlayer.Add(player.userId, player);
        }
        else
        {
            MasterAgent.Log("GameAgent 175   " + player.userId + " 이미 등록된 Player 입니다.");
        }
    }

    public void RemovePlayer(int chairNumber)
    {
        // Players are keyed by userId, so the entry is looked up by its chair number first.
        Player player = DicPlayer.Values.FirstOrDefault(p => p.chairNumber == chairNumber);
        if (player != null)
        {
            DicPlayer.Remove(player.userId);
        }
        // The meld panel entry is removed by chair number even when no player sat there.
        // Dictionary.Remove on a missing key simply returns false.
        DicPlayerMeldPanels.Remove(chairNumber);
    }

    /// <summary>
    /// 게임 Clear.
    /// </summary>
    public void GameInit()
    {
        // 별
        SelreriaChain.anchoredPosition(StarLineImage, 900f, 595f);
        // Win and lose banners are hidden after the star line is moved back to its starting
        // position of (900, 595).
        LosePanel.SetActive(false);
        WinPanel.SetActive(false);

        // 무승부 이미지
        DrawImage.SetActive(false);

        DrawActionPanel.SetActive(false);

        HitterWinTextPanel.SetActive(false);

        WinStreakNumber1.gameObject.SetActive(false);
        WinStreakNumber2.gameObject.SetActive(false);

        SelreriaChain.localScale(WinStreakNumber1.gameObject, new Vector3(10, 10, 10));

        SelreriaChain.localScale(WinStreakNumber2.gameObject, new Vector3(10, 10, 10));

        WinStreakPanel.SetActive(false);

        BigGestWinPanel.SetActive(false);

        SelreriaChain.Clear(DeckPanel);
        Player _player = GetPlayer();
        SelreriaChain.Clear(HandCardPanel);

        DrawActionPanel.SetActive(false);

        BlockPanel.SetActive(false);

        // 카드 정렬 버튼 비활성화.
        SelreriaChain.SetActive(SuitSortButton, false);
        SelreriaChain.SetActive(NumberSortButton, false);

        // Only the Button children of the result panels are destroyed here. The panels themselves
        // stay and are hidden a few steps later.
        SelreriaChain.Destory(LeftResultPanel.GetComponentsInChildren<Button>());
        SelreriaChain.Destory(RightResultPanel.GetComponentsInChildren<Button>());
        SelreriaChain.Destory(CenterResultPanel.GetComponentsInChildren<Button>());

        // Emoticons are searched across the whole scene by tag, so every emoticon is removed,
        // whichever player showed it.
        GameObject[] Emoticons = GameObject.FindGameObjectsWithTag("Emoticon");
        SelreriaChain.Destory(Emoticons);

        LeftResultPanel.SetActive(false);
        RightResultPanel.SetActive(false);
        CenterResultPanel.SetActive(false);

        BonusPanel.SetActive(false);
        BonusPanelBackImage.SetActive(false);

        HitterWinPanel.SetActive(false);

        ClockPanel.SetActive(false);

        ResultChipText.text = string.Empty;
        ResultChipPanel.SetActive(false);

        // Dump cards and their holder panels are searched only under DumpPanel. Meld panels are
        // searched across the whole scene.
        SelreriaChain.Destory(SelreriaChain.findGameObjectsWithTag(DumpPanel, "DumpCard"));
        SelreriaChain.Destory(SelreriaChain.findGameObjectsWithTag(DumpPanel, "DumpCardPanel"));
        SelreriaChain.Destory(GameObject.FindGameObjectsWithTag("MeldPanel"));

        // Only seated players are reset. For each one, the winner, hitter, meld, block, mission
        // and turn visuals are switched off, the hand panel is emptied, and the pick, dump-pick
        // and bet flags are cleared along with the picked dump card.
        foreach (KeyValuePair<long, Player> player in GetPlayers)
        {
            if (!player.Value.IS_Sit) { continue; }
            player.Value.WinnerImage.SetActive(false);
            player.Value.WinnerCrownImage.SetActive(false);
            player.Value.HitterOff();
            player.Value.MeldOff();
            player.Value.BlockOff();
            player.Value.MissionOff();
            player.Value.TurnOff();
            SelreriaChain.Clear(player.Value.HandCardPanel);
            player.Value.DrawTextImage.gameObject.SetActive(false);
            player.Value.IS_Pick = false;
            player.Value.IS_PickDump = false;
            player.Value.IS_Bet = false;
            player.Value.pickDumpCard = string.Empty;
        }
    }

    #region 레디스 처리용
    /// <summary>
    /// Every handler in this region follows the same pattern: it builds a new action object for
    /// each message, calls Action on it, and then drops it.
    /// </summary>
    public void Join(BaseMessage message)
    {
        JoinAction action = new JoinAction();
        action.Action(message);
    }

    public void Sit(BaseMessage message)
    {
        SitAction action = new SitAction();
        action.Action(message);
    }

    public void Stand(BaseMessage message)
    {
        StandAction action = new StandAction();
        action.Action(message);
    }

    public void BetStart(BaseMessage message)
    {
        BetStartAction action = new BetStartAction();
        action.Action(message);
    }

    public void Bet(BaseMessage message)
    {
        BetAction action = new BetAction();
        action.Action(message);
    }

    public void Dealer(BaseMessage message)
    {
        DealerAction action = new DealerAction();
        action.Action(message);
    }

    public void DealerCardChoice(BaseMessage message)
    {
        DealerCardChoiceAction action = new DealerCardChoiceAction();
        action.Action(message);
    }

    public void Shuffle(BaseMessage message)
    {
        ShuffleAction action = new ShuffleAction();
        action.Action(message);
    }

    public void PickDeck(BaseMessage message)
    {
        PickDeckAction action = new PickDeckAction();
        action.Action(message);
    }

    public void PickDump(BaseMessage message)
    {
        PickDumpAction action = new PickDumpAction();
        action.Action(message);
    }

    public void Dump(BaseMessage message)
    {
        DumpAction action = new DumpAction();
        action.Action(message);
    }

    public void Meld(BaseMessage message)
    {
        MeldAction action = new MeldAction();
        action.Action(message);
    }

    public void Layoff(BaseMessage message)
    {
        LayoffAction action = new LayoffAction();
        action.Action(message);
    }

    public void Draw(BaseMessage message)
    {
        DrawAction action = new DrawAction();
        action.Action(message);
    }

    public void DrawResult(BaseMessage message)
    {
        DrawResultAction action = new DrawResultAction();
        action.Action(message);
    }

    public void GameResult(BaseMessage message)
    {
        GameResultAction action = new GameResultAction();
        action.Action(message);
    }

    public void Out(BaseMessage message)
    {
        OutAction action = new OutAction();
        action.Action(message);
    }

    public void ChattingMessage(BaseMessage message)
    {
        ChattingAction action = new ChattingAction();
        action.Action(message);
    }

    public void Emoticon(BaseMessage message)
    {
        EmoticonAction action = new EmoticonAction();
        action.Action(message);
    }

    public void TableItem(BaseMessage message)
    {
        TableItemAction action = new TableItemAction();
        action.Action(message);
    }

    public void AutoCard(BaseMessage message)
    {

    }

    public void PotResult(BaseMessage message)
    {
        PotResultAction action = new PotResultAction();
        action.Action(message);
    }

    public void GameStatic(BaseMessage message)
    {
        GameStaticAction action = new GameStaticAction();
        action.Action(message);
    }

    public void GameNotification(BaseMessage message)
    {
        GameNotificationAction action = new GameNotificationAction();
        action.Action(message);
    }

    public void CardMission(BaseMessage message)
    {
        CardMissionAction action = new CardMissionAction();
        action.Action(message);
    }

    public void Pickup(BaseMessage message)
    {
        PickupAction action = new PickupAction();
        action.Action(message);
    }

    /// <summary>
    /// 게임 이어하기.
    /// </summary>
    /// <param name="message"></param>
    public void GameReconnect(BaseMessage message)
    {
        GameReconnectAction action = new GameReconnectAction();
        action.Action(message);
    }
    #endregion

    /// <summary>
    /// 경고 메시지 설정.
    /// </summary>
    /// <param name="message"></param>
    public void SetWarningText(string message)
    {
        // 메시지 초기화.
        SelreriaChain.anchoredPosition(Warning_Text.gameObject, 0, 0);
        // Stops any running tween on the text without completing it. This keeps an earlier
        // message's OnComplete from hiding the new text partway through its rise.
        Warning_Text.DOKill(false);

        Warning_Text.gameObject.SetActive(true);
        Warning_Text.text = message;
        // The text rises 100 local units on Y over one second and hides itself when the tween
        // ends.
        Warning_Text.transform.DOLocalMoveY(100, 1.0f, false).OnComplete(() => { Warning_Text.gameObject.SetActive(false); });
    }

    /// <summary>
    /// Clears the game info and sets isRoomOut on MasterAgent before loading the lobby. MoveLogin
    /// does the same steps except for setting the flag.
    /// </summary>
    public void MoveLobby()
    {
        GameInfo.Clear();
        MasterAgent.Instance.isRoomOut = true;
        StartCoroutine(LoadScene());
    }
    /// <summary>
    /// 로그인 화면으로 이동.
    /// </summary>
    public void MoveLogin()
    {
        GameInfo.Clear();
        StartCoroutine(LoadLoginScene());
    }

    /// <summary>
    /// Shows the loading screen, waits one second, resets the popup state, then checks the async
    /// load once per frame until it finishes and closes the loading screen.
    /// </summary>
    IEnumerator LoadLoginScene()
    {
        MasterAgent.Instance.OpenLoading();
        yield return new WaitForSeconds(1.0f);
        PopupController.IsPopup = false;
        PopupController.PopupList.Clear();
        // 로그인
        AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Login");

        while (!async.isDone)
        {
            // Yielding a plain value makes Unity resume the coroutine on the next frame.
            yield return true;
        }

        if (async.isDone)
        {
            MasterAgent.Instance.CloseLoading();
            yield return async;
        }

    }

    IEnumerator LoadScene()
    {
        MasterAgent.Instance.OpenLoading();
        yield return new WaitForSeconds(1.0f);
        PopupController.IsPopup = false;

        // The popup list is cleared only if it exists.
        if (PopupController.PopupList != null)
        {
            PopupController.PopupList.Clear();
        }

        // 로비.
        AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("NewLobby");

        while (!async.isDone)
        {
            yield return true;
        }

        if (async.isDone)
        {
            MasterAgent.Instance.CloseLoading();
            yield return async;
        }

    }

    /// <summary>
    /// Highlights where the current selection could be melded by setting the activation sprite and
    /// full alpha. With 0 or 2 cards chosen, every highlight is cleared. With exactly 1 card, each
    /// meld panel in the scene is tested against that card. With more than 2, only the local
    /// PlayerMeldPanel lights up, and only when the chosen cards form a straight or a triple.
    /// </summary>
    public void SetMeldActivity()
    {
        Player player = GetPlayer();

        if (player == null) { return; }

        if (player.handCards.GetChoiceCards.Count == 0 || player.handCards.GetChoiceCards.Count == 2)
        {

            SetMeldActivityClear();

        }
        else if (player.handCards.GetChoiceCards.Count == 1)
        {
            Card tempCard = null;
            // The loop keeps only the last key, which is the single chosen card when this branch
            // runs.
            foreach (KeyValuePair<string, Hashtable> choiceCard in player.handCards.GetChoiceCards)
            {
                tempCard = new Card(choiceCard.Key) { };
            }

            GameObject[] meldPanels = GameObject.FindGameObjectsWithTag("MeldPanel");
            foreach (GameObject meldPanel in meldPanels)
            {
                // Treats buttons[0] as the low end of the meld and the last button as the high
                // end.
                Button[] buttons = meldPanel.GetComponentsInChildren<Button>();

                Card firstCard = new Card(buttons[0].name);
                Card lastCard = new Card(buttons[buttons.Length - 1].name);
                bool isCanMeld = false;

                // A triple matches when both ends share the chosen rank. A straight matches when
                // the suits agree and the chosen rank is one below the first card or one above the
                // last. For example, against a run of 5, 6 and 7 in one suit, a 4 or an 8 of that
                // suit qualifies.
                if (firstCard.rank == tempCard.rank && lastCard.rank == tempCard.rank)
                {
                    // triple
                    isCanMeld = true;
                }
                else if (firstCard.suit == tempCard.suit && (firstCard.rank - 1) == tempCard.rank && lastCard.suit == tempCard.suit)
                {
                    // Straight1
                    isCanMeld = true;
                }
                else if (firstCard.suit == tempCard.suit && (lastCard.rank + 1) == tempCard.rank && lastCard.suit == tempCard.suit)
                {
                    // Straight2
                    isCanMeld = true;
                }

                // Panels that do not match are left as they were rather than dimmed.
                if (isCanMeld)
                {
                    Image meldImage = meldPanel.GetComponent<Image>();
                    meldImage.sprite = Helper.ResourceLoad<Sprite>("Card/card_activation");
                    var color = meldImage.color;
                    color.a = 1.0f;
                    meldImage.color = color;
                }
            }
        }
        else if (player.handCards.GetChoiceCards.Count > 2)
        {
            if (player.handCards.IsStraight || player.handCards.IsTriple)
            {
                Image meldImage = PlayerMeldPanel.GetComponent<Image>();
                meldImage.sprite = Helper.ResourceLoad<Sprite>("Card/card_activation");
                var color = meldImage.color;
                color.a = 1.0f;
                meldImage.color = color;
            }
            else
            {
                SetMeldActivityClear();
            }
        }
    }

    /// <summary>
    /// Makes every meld panel fully transparent, the local PlayerMeldPanel included, while keeping
    /// the activation sprite in place. SetMeldActivity can then highlight a panel just by raising
    /// its alpha.
    /// </summary>
    public void SetMeldActivityClear()
    {

        GameObject[] meldPanels = GameObject.FindGameObjectsWithTag("MeldPanel");

        Color color = new Color(255, 255, 255, 255);
        // 실제 작업 수행부.
        foreach (GameObject meldPanel in meldPanels)
        {
            Image meldImage = meldPanel.GetComponent<Image>();
            meldImage.sprite = Helper.ResourceLoad<Sprite>("Card/card_activation");
            color.a = 0.0f;
            meldImage.color = color;
        }
        Image myMeldImage = PlayerMeldPanel.GetComponent<Image>();
        myMeldImage.sprite = Helper.ResourceLoad<Sprite>("Card/card_activation");
        // The local panel keeps its own RGB and only its alpha drops to zero.
        color = myMeldImage.color;
        color.a = 0.0f;
        myMeldImage.color = color;
    }

    /// <summary>
    /// 나한테 온 족보인지 상대의 족보인지 구분하고 이에 따른 정렬 기능 수행
    /// </summary>
    /// <param name="tag">user Meld tag</param>
    public void MeldPanelSort(string tag)
    {
        // Any tag other than the two side tags maps to PlayerMeldPanel. Layout happens only for
        // PlayerMeld, LeftPlayerMeld and RightPlayerMeld.
        GameObject targetPanel = tag == "LeftPlayerMeld" ? LeftUserMeldPanel : tag == "RightPlayerMeld" ? RightUserMeldPanel : PlayerMeldPanel;

        // 모든 족보패널들 가져옴.
        GameObject[] targetMeldPanels = SelreriaChain.findGameObjectsWithTag(targetPanel, "MeldPanel");
        // Packs the local panels from left to right. Each center sits at the total width of the
        // earlier panels plus half its own width, and y is left unchanged. Widths of 180 and 110
        // give centers at 90 and 235.
        if (tag == "PlayerMeld")
        {
            float posX = 0;
            for (int i = 0; i < targetMeldPanels.Length; i++)
            {

                GameObject meldPanel = targetMeldPanels[i];
                if (i == 0)
                {
                    SelreriaChain.anchoredPosition(meldPanel, SelreriaChain.sizeDelta(meldPanel).x / 2, SelreriaChain.anchoredPosition(meldPanel).y);
                    posX += SelreriaChain.sizeDelta(meldPanel).x;
                }
                else
                {
                    SelreriaChain.anchoredPosition(meldPanel, posX + SelreriaChain.sizeDelta(meldPanel).x / 2, SelreriaChain.anchoredPosition(meldPanel).y);
                    posX += SelreriaChain.sizeDelta(meldPanel).x;
                }
            }
        }

        else if (tag == "LeftPlayerMeld" || tag == "RightPlayerMeld")
        {
            // compareSizeY starts at a 30-unit margin. Panels already at x = 50 times direction
            // (-50 on the left, 50 on the right) form the main column and are stacked downward
            // from the top. Every other panel is collected for a second column.
            float compareSizeY = 30f;
            float posY = 0f;
            float tempPosY = 0f;
            float direction = tag == "LeftPlayerMeld" ? -1 : 1;
            float meldStandardPosX = 50f * direction;
            int t = 0;

            List<GameObject> lst = new List<GameObject>();  // 기준점 정렬되는애들.
            List<GameObject> otherLst = new List<GameObject>(); // 나머진애들.

            GameObject maxSizeYMeldPanel = null;

            for (t = 0; t < targetMeldPanels.Length; t++)
            {
                GameObject meldPanel = targetMeldPanels[t];
                if (SelreriaChain.anchoredPosition(meldPanel).x == meldStandardPosX)
                {
                    compareSizeY += SelreriaChain.sizeDelta(meldPanel).y;
                    lst.Add(meldPanel);
                }
                else
                {
                    tempPosY += SelreriaChain.sizeDelta(meldPanel).y;
                    otherLst.Add(meldPanel);
                    continue;
                }

                if (maxSizeYMeldPanel == null)
                {
                    maxSizeYMeldPanel = meldPanel;
                }
                else if (SelreriaChain.sizeDelta(maxSizeYMeldPanel).y < SelreriaChain.sizeDelta(meldPanel).y)
                {
                    maxSizeYMeldPanel = meldPanel;
                }

                // Center y is the negative of the earlier stacked heights plus half this panel's
                // height. Heights of 145 and then 110 give y = -72.5 and y = -200.
                float restPosY = t == 0 ? (SelreriaChain.sizeDelta(meldPanel).y / 2) * -1 : (posY + (SelreriaChain.sizeDelta(meldPanel).y / 2)) * -1;

                SelreriaChain.anchoredPosition(meldPanel, SelreriaChain.anchoredPosition(meldPanel).x, restPosY);
                posY += SelreriaChain.sizeDelta(meldPanel).y;
            }

            // If the column plus its margin is taller than the target panel, the tallest panel
            // moves to the second column and the rest are stacked again. For example, heights of
            // 145, 110 and 160 in a 400-high panel give 30 + 415 = 445, so the 160 panel moves.
            if (compareSizeY > SelreriaChain.sizeDelta(targetPanel).y)
            {
                otherLst.Add(maxSizeYMeldPanel);
                t = 0;
                posY = 0;
                foreach (GameObject element in lst)
                {
                    // 동일한 대상 건너뛰기.
                    if (element.name == maxSizeYMeldPanel.name) { continue; }
                    float restPosY = t == 0 ? (SelreriaChain.sizeDelta(element).y / 2) * -1 : (posY + (SelreriaChain.sizeDelta(element).y / 2)) * -1;

                    SelreriaChain.anchoredPosition(element, SelreriaChain.anchoredPosition(element).x, restPosY);
                    posY += SelreriaChain.sizeDelta(element).y;
                    ++t;
                }
            }

            posY = 0;
            t = 0;
            // The second column sits on the opposite side from the main column. Its x is half the
            // panel's width with the sign flipped, so left panels move right and right panels move
            // left. These panels are stacked top-down the same way.
            foreach (GameObject element in otherLst)
            {
                direction = tag == "LeftPlayerMeld" ? 1 : -1;
                float restPosY = t == 0 ? (SelreriaChain.sizeDelta(element).y / 2) * -1 : (posY + (SelreriaChain.sizeDelta(element).y / 2)) * -1;
                SelreriaChain.anchoredPosition(element, SelreriaChain.sizeDelta(element).x / 2 * direction, restPosY);
                posY += SelreriaChain.sizeDelta(element).y;
                ++t;
            }
        }
    }

    public void SetSortButtonActive(bool isActive)
    {
        SortPanel.SetActive(isActive);
    }

    GameObject[] GetMeldPanel(string tag)
    {
        GameObject[] meldPanels = GameObject.FindGameObjectsWithTag("MeldPanel");
        List<GameObject> convertList = new List<GameObject>();
        foreach (GameObject meldPanel in meldPanels)
        {
            if (meldPanel.transform.parent.tag == tag)
            {
                convertList.Add(meldPanel);
            }
        }

        return convertList.ToArray();
    }

    /// <summary>
    /// Takes the last DeckCard found under DeckPanel as the top of the deck and attaches one
    /// DeckDrag to it. If the local player has not picked this turn, the card's holder is also lit.
    /// </summary>
    public void LastDeckCardAddDragComponent()
    {
        GameObject[] deckCards = SelreriaChain.findGameObjectsWithTag(DeckPanel, "DeckCard");
        if (deckCards.Length <= 0) { return; }
        GameObject deckCard = deckCards[deckCards.Length - 1];

        if (deckCard.GetComponent<DeckDrag>() == null)
        {
            deckCard.AddComponent<DeckDrag>();
        }

        // Needs the local player to be registered, because me is used without a check.
        Player me = GetPlayer(UserInfo.userId);
        if (me.IS_Pick == false)
        {
            SetLastDeckCardActivity(true);
        }
    }

    /// <summary>
    /// Makes sure the top card has both DeckDrag and CanvasGroup, then toggles the Image on the
    /// card's parent. The drag component stays attached whether isActive is true or false.
    /// </summary>
    public void SetLastDeckCardActivity(bool isActive)
    {
        GameObject[] deckCards = SelreriaChain.findGameObjectsWithTag(DeckPanel, "DeckCard");
        if (deckCards.Length <= 0) { return; }
        GameObject deckCard = deckCards[deckCards.Length - 1].gameObject;

        if (deckCard.GetComponent<DeckDrag>() == null)
        {
            deckCard.AddComponent<DeckDrag>();
        }
        if (deckCard.GetComponent<CanvasGroup>() == null)
        {
            deckCard.AddComponent<CanvasGroup>();
        }

        deckCard.transform.parent.GetComponent<Image>().enabled = isActive;
    }

    /// <summary>
    /// DestroyImmediate removes the components at once, so a component check later in the same
    /// frame already sees them gone.
    /// </summary>
    public void LastDeckCardRemoveDragComponent()
    {
        GameObject[] deckCards = SelreriaChain.findGameObjectsWithTag(DeckPanel, "DeckCard");
        if (deckCards.Length <= 0) { return; }
        GameObject deckCard = deckCards[deckCards.Length - 1].gameObject;

        DestroyImmediate(deckCard.GetComponent<DeckDrag>());
        DestroyImmediate(deckCard.GetComponent<CanvasGroup>());
    }

    /// <summary>
    /// A positive count is shown as given. Zero or the default -1 falls back to the number of deck
    /// card objects, so count 12 shows 12, and count 0 with five deck cards shows 5.
    /// </summary>
    public void SetLastDeckCardCount(int count = -1)
    {
        GameObject[] deckCards = SelreriaChain.findGameObjectsWithTag(DeckPanel, "DeckCard");
        if (deckCards.Length <= 0) { return; }
        GameObject deckCard = deckCards[deckCards.Length - 1].gameObject;

        deckCard.FindChild("Text").GetComponent<Text>().font = (Font)Resources.Load("Font/ALLER_RG");
        deckCard.FindChild("Text").GetComponent<Text>().text = count > 0 ? count.ToString() : deckCards.Length.ToString();
    }

    /// <summary>
    /// Chained tweens: slide to the origin in 0.3 s, fade to full alpha in 0.5 s, slide to x =
    /// -1200 in 0.3 s, then jump to x = 1200 ready for the next turn.
    /// </summary>
    public void MyTurnOn()
    {
        MyTurn.rectTransform().DOAnchorPos(Vector2.zero, 0.3f, false).OnComplete(() =>
        {
            MyTurn.DOFade(1.0f, 0.5f).OnComplete(() =>
            {
                MyTurn.rectTransform().DOAnchorPos(new Vector2(-1200, 0), 0.3f, false).OnComplete(() =>
                {
                    MyTurn.gameObject.anchoredPosition(1200, 0);
                });
            });
        });
    }

    /// <summary>
    /// Shows the mission and slides it to the origin in 0.5 s. It then starts the background
    /// animation and moves the popup under MissionPanel. After a 2 s delay it scales to 0.35 and
    /// moves to the anchored origin of its new parent, both in parallel, and finally deactivates
    /// the mission cards and stops the background animation.
    /// </summary>
    public void MissionOn()
    {
        Mission.GetComponent<MissionPopup>().ShowMission();
        Mission.rectTransform().DOAnchorPos(Vector2.zero, 0.5f, false).OnComplete(() =>
        {
            Mission.GetComponent<MissionPopup>().Start_BG_Animation();
            Mission.SetParent(MissionPanel);
            Mission.rectTransform().DOScale(0.35f, 0.5f).SetDelay(2f);
            Mission.rectTransform().DOAnchorPos(Vector2.zero, 0.5f, false).SetDelay(2f).OnComplete(() =>
            {
                Mission.GetComponent<MissionPopup>().InActiveAllCards();
                Mission.GetComponent<MissionPopup>().Stop_BG_Animation();
            });
        });
    }

    /// <summary>
    /// Dump Card Panel 정리
    /// </summary>
    public void SetDumpCardPanelClear()
    {
        GameObject[] dumpCardPanels = GameObject.FindGameObjectsWithTag("DumpCardPanel");

        foreach (GameObject dumpCardPanel in dumpCardPanels)
        {
            Button button = dumpCardPanel.GetComponentInChildren<Button>();

            DestroyImmediate(dumpCardPanel.GetComponent<Image>());
            if (button != null)
            {
                DestroyImmediate(button.GetComponent<DumpDrag>());
                DestroyImmediate(button.GetComponent<DragObject>());
                DestroyImmediate(button.GetComponent<DeckDrag>());
                // The ShineElement child is destroyed only when a ComponentShine is present.
                if (button.GetComponent<ComponentShine>())
                {
                    DestroyImmediate(button.GetComponent<ComponentShine>());
                    DestroyImmediate(button.gameObject.FindChild("ShineElement").gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Dealer 에 의해 무를 클릭했을 때 카드들에 대한 복구 작업 수행.
    /// </summary>
    /// <param name="message">메시지 (족보, 솎음, 점수따기 내모두 사용됨) </param>
    public void SetCardRestore(BaseMessage message, ACTION_STATE action)
    {
        // Moves cards back into the local user's hand for a meld, layoff or dump message. Each
        // card is registered in the hand's card maps and slides to the next free slot. When the
        // tween ends, its click handler is rebound to CardChoice.
        Player player = GetPlayer(UserInfo.userId);

        // 족보의 경우.
        if (ACTION_STATE.MELD == action)
        {
            RES_Meld receive = message as RES_Meld;
            // Card ids are separated by commas, and empty entries are dropped. The meld panel is
            // found under PlayerMeldPanel by chair number and meld index.
            string[] cardInfo = receive.cardInfo.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            GameObject meldPanel = PlayerMeldPanel.FindChild("Meld_" + GetPlayer().chairNumber + "_" + receive.meldIndex).gameObject;
            MasterAgent.Log("SetCardResotore meldPanel : " + meldPanel.name);
            int cardCount = cardInfo.Length;
            int completeCount = 0;
            foreach (string card in cardInfo)
            {
                int handCardCount = player.HandCardPanel.GetComponentsInChildren<Button>().Length;
                // Each hand slot is 80 units wide starting at x = 267. A hand of 7 cards places
                // the next card at 827. The count is read inside the loop, and earlier cards have
                // already been moved under the hand, so the restored cards fan out as 827, 907 and
                // so on.
                float posX = handCardCount > 0 ? 267f + (handCardCount * 80f) : 267f;

                GameObject meldCard = meldPanel.FindChild(card).gameObject;
                // An untagged card no longer matches any of the tag searches in this class.
                meldCard.tag = "Untagged";

                meldCard.name = card;

                meldCard.SetParent(player.HandCardPanel);
                meldCard.sizeDelta(Helper.HandCardSize);
                meldCard.anchorMax(Helper.MiddleLeft);
                meldCard.anchorMin(Helper.MiddleLeft);
                meldCard.localScale(Helper.DefaultScale);

                meldCard.AddComponent<CanvasGroup>();

                // Dictionary.Add throws on a duplicate key, so the card must not already be in the
                // hand's maps.
                player.handCards.cards.Add(card, new Card(card));
                player.handCards.cardsGameObject.Add(card, meldCard);

                meldCard.rectTransform().DOAnchorPos(new Vector2(posX, -10f), 0.3f, false).OnComplete(() =>
                {
                    meldCard.transform.SetAsLastSibling();
                    meldCard.GetComponent<Button>().onClick.RemoveAllListeners();
                    meldCard.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        player.handCards.CardChoice(meldCard);
                    });

                    // completeCount is one variable shared by every callback. The meld panel is
                    // destroyed only once the last card's tween has finished.
                    ++completeCount;

                    if (completeCount == cardCount)
                    {
                        Destroy(meldPanel);
                    }
                });
            }
        }

        // 솎음의 경우
        else if (ACTION_STATE.LAYOFF == action)
        {
            RES_Layoff receive = message as RES_Layoff;
            // The source meld is found on the player named in the message, not on the local user.
            // It is located by that player's chair number and meld index.
            Player layoffPlayer = GetPlayer(receive.layoffUserId);
            GameObject meldPanel = layoffPlayer.MeldPanel.FindChild("Meld_" + receive.layoffChairNumber + "_" + receive.layoffMeldIndex).gameObject;
            int handCardsCount = player.HandCardPanel.GetComponentsInChildren<Button>().Length;
            float posX = handCardsCount > 0 ? 267f + (handCardsCount * 80f) : 267f;

            GameObject layoffMeldCard = meldPanel.FindChild(receive.layoffCard).gameObject;
            layoffMeldCard.tag = "Untagged";
            layoffMeldCard.name = receive.layoffCard;
            layoffMeldCard.SetParent(player.HandCardPanel);
            layoffMeldCard.sizeDelta(Helper.HandCardSize);
            layoffMeldCard.anchorMax(Helper.MiddleLeft);
            layoffMeldCard.anchorMin(Helper.MiddleLeft);
            layoffMeldCard.localScale(Helper.DefaultScale);

            layoffMeldCard.AddComponent<CanvasGroup>();

            player.handCards.cards.Add(receive.layoffCard, new Card(receive.layoffCard));
            player.handCards.cardsGameObject.Add(receive.layoffCard, layoffMeldCard);

            layoffMeldCard.rectTransform().DOAnchorPos(new Vector2(posX, -10f), 0.3f, false).OnComplete(() =>
            {
                layoffMeldCard.transform.eulerAngles = Vector3.zero; // 비정상 각도 인 상태로 오는 경우가 있어서 수정.
                layoffMeldCard.transform.SetAsLastSibling();
                layoffMeldCard.GetComponent<Button>().onClick.RemoveAllListeners();
                layoffMeldCard.GetComponent<Button>().onClick.AddListener(() =>
                {
                    player.handCards.CardChoice(layoffMeldCard);
                });

                // The buttons are read after the card has left, so the remaining cards set the new
                // size: 35 units per card plus 40. Three cards give 145, vertically for the side
                // panels and horizontally for the local one.
                Button[] cards = meldPanel.GetComponentsInChildren<Button>();
                float meldCounts = (cards.Length * 35f) + 40f;
                string meldPanelTag = meldPanel.transform.parent.tag;
                float direction = meldPanelTag == "LeftPlayerMeld" ? -1 : 1;
                if(meldPanelTag == "LeftPlayerMeld" || meldPanelTag == "RightPlayerMeld"){
                    meldPanel.sizeDelta(meldPanel.sizeDelta().x, meldCounts);
                } else {
                    meldPanel.sizeDelta(meldCounts, meldPanel.sizeDelta().y);
                }

                // Cards are placed again from 37 in steps of 35. On the left side y is negative,
                // giving -37, -72 and -107. On the right the same values are positive, and the
                // local panel uses them as x.
                float temp = 37f;
                foreach (Button tempCards in cards)
                {
                    if (meldPanelTag == "LeftPlayerMeld" || meldPanelTag == "RightPlayerMeld")
                    {
                        tempCards.gameObject.anchoredPosition(0, (temp * direction));
                        temp += 35f;
                    }
                    else
                    {
                        tempCards.gameObject.anchoredPosition(temp, 0);
                        temp += 35f;
                    }
                }

                // The owner's panels are laid out again because this meld's height or width has
                // changed.
                MeldPanelSort(meldPanelTag);
            });
        }

        // 솎음의 카드를 가져오는 경우.
        else if (ACTION_STATE.DUMP == action)
        {
            RES_Dump receive = message as RES_Dump;
            // Marks the local player's turn. The dump card named in the message must be under
            // DumpPanel.
            player.IS_Turn = true;
            int handCardCount = player.HandCardPanel.GetComponentsInChildren<Button>().Length;
            float posX = handCardCount > 0 ? 267f + (handCardCount * 80f) : 267f;

            GameObject[] cards = SelreriaChain.findGameObjectsWithTag(DumpPanel, "DumpCard");
            GameObject card = null;
            foreach (GameObject element in cards)
            {
                if (element.name == receive.cardInfo)
                {
                    card = element;
                    break;
                }
            }

            GameObject dumpCardPanel = card.transform.parent.gameObject;

            card.SetParent(player.HandCardPanel);
            card.sizeDelta(Helper.HandCardSize);
            card.localScale(Helper.DefaultScale);
            card.anchorMin(Helper.MiddleLeft);
            card.anchorMax(Helper.MiddleLeft);
            card.AddComponent<CanvasGroup>();

            // The card's old holder is destroyed after the card has been moved out of it.
            Destroy(dumpCardPanel);

            player.handCards.cards.Add(card.name, new Card(card.name));
            player.handCards.cardsGameObject.Add(card.name, card);

            card.rectTransform().DOAnchorPos(new Vector2(posX, -10f), 0.3f, false).OnComplete(() =>
            {
                card.transform.eulerAngles = Vector3.zero; // 비정상 각도 인 상태로 오는 경우가 있어서 수정.
                card.transform.SetAsLastSibling();
                card.GetComponent<Button>().onClick.RemoveAllListeners();
                card.GetComponent<Button>().onClick.AddListener(() =>
                {
                    player.handCards.CardChoice(card);
                });
            });
        }
    }

    /// <summary>
    /// Run with StartCoroutine. The prefab is looked up in DicEffect by name, so an unknown name
    /// throws. Audio follows the user's sound-effect setting. The particle system plays under
    /// target at the given anchored position. WINSTREAK is also scaled to (40, 40, 1). After time
    /// seconds the effect stops and is destroyed, so a time of 2 keeps it for about two seconds.
    /// </summary>
    public IEnumerator SetEffect(string name, GameObject target, Vector2 position, float time)
    {
        GameObject effect = Instantiate(DicEffect[name]);
        if (effect.GetComponent<AudioSource>())
        {
            effect.GetComponent<AudioSource>().enabled = UserInfo.isSoundEffect;
        }
        effect.SetParent(target);
        effect.localPosition(Helper.DefaultScale);
        effect.anchoredPosition(position);
        effect.GetComponent<ParticleSystem>().Play();
        if (name == "WINSTREAK")
        {
            effect.localScale(new Vector3(40, 40, 1));
        }
        yield return new WaitForSeconds(time);
        effect.GetComponent<ParticleSystem>().Stop();
        DestroyImmediate(effect);
    }
}
