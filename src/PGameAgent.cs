/*
 * Drives the scene side of a pontoon table as one lazily found singleton. Server messages enter
 * through one-line handlers that each hand the message to a fresh action object; those actions
 * call back into this agent's chair lookups, card and chip animations and bar toggles. Chairs live
 * in ChairDic keyed by chair number, and round state is shared through the static PGameInfo and
 * UserInfo flags, with sounds played through MasterAgent. Card flights take 0.45 s and chip
 * flights 0.6 s, and the coroutines wait those same times so that callers resume when the tween
 * has landed. End-of-round cleanup runs as delayed coroutines that GameSocketCloseAndClearData
 * stops by name before it wipes the session.
 */
using System.Collections;
using System.Collections.Generic;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.MessageSet;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;

public class PGameAgent : MonoBehaviour
{
    /// <summary>
    /// Looks first for an existing PGameAgent in the loaded scene and caches it. Only if none
    /// exists does it build a bare GameObject with the component. That fallback has none of the
    /// inspector references below assigned, so methods that touch UI fields would fail on it.
    /// </summary>
    public static PGameAgent Instance
    {
        get
        {

            // The cached reference is rechecked on every access, so it is found again after the
            // scene object is destroyed.
            if(instance == null)
            {
                instance = FindObjectOfType(typeof(PGameAgent)) as PGameAgent;
            }

            if (instance == null)
            {
                GameObject container = new GameObject("PGameAgent");
                instance = container.AddComponent(typeof(PGameAgent)) as PGameAgent;
            }

            return instance;
        }
    }
    /// <summary>
    /// Backing field for Instance; stays null until the first access.
    /// </summary>
    private static PGameAgent instance = null;

    public PontoonManager pontoonManager;
    public BettingManager bettingManager;

    /// <summary>
    /// Registry of seats keyed by chair number. GetChairListOrder expects keys 1 to 5 to be
    /// present.
    /// </summary>
    public Dictionary<int, Chair> ChairDic = new Dictionary<int, Chair>();
    public Dictionary<int, Vector3[]> ChipSetPositionDic = new Dictionary<int, Vector3[]>();
    /// <summary>
    /// Card sprites keyed by card name. The dealing animations read the "back" entry for every
    /// face-down card in flight, so it must exist before any deal.
    /// </summary>
    public Dictionary<string, Sprite> CardDic = new Dictionary<string, Sprite>();

    public GameObject ChipStartPosition;

    public Text MinBetText;
    public Text MaxBetText;

    public GameObject CardShoeArea;
    /// <summary>
    /// Holds the remaining shoe count as plain digits. MinusShoeCount parses it, so it must be
    /// numeric whenever a card is drawn.
    /// </summary>
    public Text ShoeCountText;

    public GameObject DealerCardArea;
    public GameObject DealerChipArea;
    /// <summary>
    /// Dealer hand view; its Cards list and CardCount decide where the next dealer card lands.
    /// </summary>
    public CardSet DealerCard;
    /// <summary>
    /// Template bundle from which winner payouts are copied in MoveChipBundleToChair.
    /// </summary>
    public ChipBundle DealerChip;
    public GameObject DistroyCard_Area;
    /// <summary>
    /// Prefab cloned by DistroyCard for the burn animation; each clone is destroyed, not pooled.
    /// </summary>
    public GameObject DumpCardAnim;
    public GameObject ShoeCardImage;

    public GameObject PlayButtonPanel;
    public GameObject BettingButtonPanel;
    /// <summary>
    /// Each entry must carry both a Button and an Image, since PlayButtonsOFF reads both
    /// components.
    /// </summary>
    public GameObject[] PlayButtonList;

    public Button SurrenderButton;
    public Button DoubleButton;
    public Button SplitButton;
    public Button StayButton;
    public Button HitButton;

    /// <summary>
    /// Each entry must carry a Button component for BetButtonsOFF.
    /// </summary>
    public GameObject[] BetButtonList;
    public Button StandUpButton;
    public Button ClearBetButton;
    public Button RebetButton;
    public Button DealButton;
    public GameObject DealEffectButton;
    public GameObject DealReadyButton;

    /// <summary>
    /// Overlay that blocks betting input; ShowBettingBar hides it only after its slide-in finishes.
    /// </summary>
    public GameObject BettingBarBlockPanel;

    public GameObject[] InsuranceChipAreaList;
    /// <summary>
    /// Cleared together by InsuranceChipClear at the end of each round.
    /// </summary>
    public ChipBundle[] InsuranceChipList;
    public InsurancePanel InsurancePanel;
    public GameObject[] YesNoButtonList;

    public GameObject PlaceYourBet;
    public GameObject NoMoreBet;

    public GameObject PlayNowPanel;
    public Text Log_Text;

    public GameObject LoadingPanel;

    public NoticeText NoticeText;
    public GameObject TableItemPanel;

    public GameObject PontoonAnim;
    public GameObject SixCardAnim;
    public GameObject LuckySevenAnim;


    /// <summary>
    /// Returns null for an unregistered number instead of throwing. Callers that dereference the
    /// result directly, such as IsMyChair, depend on the number being registered.
    /// </summary>
    public Chair GetChair(int chairNum)
    {
        if (ChairDic.ContainsKey(chairNum))
            return ChairDic[chairNum];
        else
            return null;
    }

    /// <summary>
    /// Returns null when the object has no Chair component or its Chair is not one of the
    /// registered seats. A Chair that exists in the scene but is missing from ChairDic therefore
    /// yields null.
    /// </summary>
    public Chair GetChair(GameObject chairObejct)
    {
        Chair chairClass = chairObejct.GetComponent<Chair>();
        if (chairClass == null)
        {
            return null;
        }
        // Compares by reference to confirm that the component is a registered seat.
        foreach (Chair chair in ChairDic.Values)
        {
            if (chair == chairClass)
            {
                return chair;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a new list on each call, so callers can modify it without affecting ChairDic. The
    /// order follows the dictionary's enumeration order, not the chair numbers.
    /// </summary>
    public List<Chair> GetChairList()
    {
        List<Chair> ChairList = new List<Chair>();

        foreach(Chair chair in ChairDic.Values)
        {
            ChairList.Add(chair);
        }
        return ChairList;
    }

    /// <summary>
    /// Returns seats in chair-number order: index 0 holds chair 1 and index 4 holds chair 5. A
    /// missing key among 1 to 5 throws KeyNotFoundException.
    /// </summary>
    public Chair[] GetChairListOrder()
    {
        Chair[] ChairList = new Chair[5];

        for (int i = 0; i < 5; i++)
        {
            ChairList[i] = ChairDic[i + 1];
        }
        return ChairList;
    }

    /// <summary>
    /// A user may occupy several chairs. Only the one flagged Is_MainChair is returned; if the user
    /// has none, the result is null.
    /// </summary>
    public Chair GetUserMainChair(long userId)
    {
        foreach (KeyValuePair<int, Chair> chair in ChairDic)
        {
            if (chair.Value.UserId == userId)
            {
                if (chair.Value.Is_MainChair)
                    return chair.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetUserMainChair, but returns 0 when there is no match. Payout code uses the
    /// result as a dictionary key.
    /// </summary>
    public int GetUserMainChairNumber(long userId)
    {
        foreach (KeyValuePair<int, Chair> chair in ChairDic)
        {
            if (chair.Value.UserId == userId)
            {
                if (chair.Value.Is_MainChair)
                    return chair.Value.ChairNumber;
            }
        }
        return 0;
    }

    /// <summary>
    /// Collects the numbers of every chair this user sits in; the list is empty rather than null
    /// when there are none.
    /// </summary>
    public List<int> GetUserSitChairNumber(long userId)
    {
        List<int> SitChairList = new List<int>();
        foreach (KeyValuePair<int, Chair> chair in ChairDic)
        {
            if (chair.Value.UserId == userId)
            {
                if (chair.Value.Is_Sit)
                    SitChairList.Add(chair.Value.ChairNumber);
            }
        }
        return SitChairList;
    }

    /// <summary>
    /// Overload without a user: collects every occupied chair on the table, regardless of owner.
    /// </summary>
    public List<int> GetUserSitChairNumber()
    {
        List<int> SitChairList = new List<int>();
        foreach (KeyValuePair<int, Chair> chair in ChairDic)
        {
            if (chair.Value.Is_Sit)
                SitChairList.Add(chair.Value.ChairNumber);
        }
        return SitChairList;
    }

    /// <summary>
    /// Unlike the number-returning overloads, this returns null instead of an empty list, so
    /// callers must null-check before iterating.
    /// </summary>
    public List<Chair> GetUserSitChair(long userId)
    {
        List<Chair> SitChairList = new List<Chair>();
        foreach (KeyValuePair<int, Chair> chair in ChairDic)
        {
            if (chair.Value.UserId == userId)
            {
                if (chair.Value.Is_Sit)
                    SitChairList.Add(chair.Value);
            }
        }
        // An empty result is turned into null here.
        if (SitChairList.Count == 0)
            return null;
        return SitChairList;
    }

    /// <summary>
    /// Compares the seat's owner with the logged-in UserInfo.userId. chairNum must be registered,
    /// since GetChair's null result is dereferenced directly.
    /// </summary>
    public bool IsMyChair(int chairNum)
    {
        if (GetChair(chairNum).UserId == UserInfo.userId)
            return true;

        return false;
    }

    /// <summary>
    /// Calls TurnOFF only on seats whose Is_Turn flag is set, leaving the others untouched.
    /// </summary>
    public void SetChairTurnOFF()
    {
        foreach (KeyValuePair<int, Chair> chair in ChairDic)
        {
            if (chair.Value.Is_Turn)
                chair.Value.TurnOFF();
        }
    }    



    /// <summary>
    /// Clears every occupied seat, then resets PGameInfo with Clear(false).
    /// GameSocketCloseAndClearData passes true instead.
    /// </summary>
    public void AllChairClear()
    {
        List<int> userList = GetUserSitChairNumber();
        if(userList != null)
        {
            foreach(int key in userList)
            {
                Chair chair = GetChair(key);
                chair.Clear();
            }
        }
        PGameInfo.Clear(false);
    }

    /// <summary>
    /// Each handler from here to Emoticon creates a new action object per message and runs it at
    /// once. The agent keeps no per-message state, so the order of processing equals the order of
    /// calls.
    /// </summary>
    public void Join(BaseMessage message)
    {
        PJoinAction joinAction = new PJoinAction();
        joinAction.Action(message);
    }

    public void Bet(BaseMessage message)
    {
        PBetAction betAction = new PBetAction();
        betAction.Action(message);
    }

    public void Sit(BaseMessage message)
    {
        PSitAction sitAction = new PSitAction();
        sitAction.Action(message);
    }

    public void Stand(BaseMessage message)
    {
        PStandAction standAction = new PStandAction();
        standAction.Action(message);
    }

    public void BetStart(BaseMessage message)
    {
        PBetStartAction betStartAction = new PBetStartAction();
        betStartAction.Action(message);
    }

    public void Deal(BaseMessage message)
    {
        PDealAction dealAction = new PDealAction();
        dealAction.Action(message);
    }

    public void Shuffle(BaseMessage message)
    {
        PShuffleAction shuffleAction = new PShuffleAction();
        shuffleAction.Action(message);
    }

    public void FirstResult(BaseMessage message)
    {
        PFirstResultAction FirstResult = new PFirstResultAction();
        FirstResult.Action(message);
    }

    public void Hit(BaseMessage message)
    {
        PHitAction hitAction = new PHitAction();
        hitAction.Action(message);
    }

    public void Split(BaseMessage message)
    {
        PSplitAction splitAction = new PSplitAction();
        splitAction.Action(message);
    }

    public void Insurance(BaseMessage message)
    {
        PInsuranceAction insuranceAction = new PInsuranceAction();
        insuranceAction.Action(message);
    }

    public void DealerCardAction(BaseMessage message)
    {
        PDealerCardAction dealerCardAction = new PDealerCardAction();
        dealerCardAction.Action(message);
    }

    public void Out(BaseMessage message)
    {
        POutAction outAction = new POutAction();
        outAction.Action(message);
    }

    public void ChattingMessage(BaseMessage message)
    {
        ChattingAction chattingAction = new ChattingAction();
        chattingAction.Action(message);
    }

    public void Emoticon(BaseMessage message)
    {
        PEmoticonAction pEmoticonAction = new PEmoticonAction();
        pEmoticonAction.Action(message);
    }

    /// <summary>
    /// Appends one card and overwrites the hand's point text with the new total.
    /// </summary>
    public void SetDealerCard(string card, string point)
    {
        DealerCard.Cards.Add(card);
        DealerCard.CardPoint = point;
    }

    public void SetDealerCard(string[] cards, string point)
    {
        for (int i = 0; i < cards.Length; i++)
        {
            DealerCard.Cards.Add(cards[i]);
        }
        DealerCard.CardPoint = point;
    }

    /// <summary>
    /// Copies the point array into a new list. The last entry becomes the displayed total, and the
    /// whole list is kept for per-card reveals. An empty point array throws when the last element
    /// is indexed.
    /// </summary>
    public void SetDealerCard(List<string> cards , string[] point)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            DealerCard.Cards.Add(cards[i]);
        }
        List<string> PointList = new List<string>();
        for (int i = 0; i < point.Length; i++)
        {
            PointList.Add(point[i]);
        }
        // Example: point {"5","15"} shows "15" as CardPoint and stores both values.
        DealerCard.CardPoint = PointList[PointList.Count - 1];
        DealerCard.DealerCardPointList = PointList;
    }

    /// <summary>
    /// Unlike the array overload, this keeps the caller's list object itself as
    /// DealerCardPointList, so later changes to that list are visible there. point must not be
    /// empty.
    /// </summary>
    public void SetDealerCard(List<string> cards, List<string> point)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            DealerCard.Cards.Add(cards[i]);
        }
        DealerCard.CardPoint = point[point.Count - 1];
        DealerCard.DealerCardPointList = point;
    }

    /// <summary>
    /// Decrements the on-screen shoe count by one per card drawn. int.Parse throws a
    /// FormatException if the text is not a number, for example while ShuffleAnimation has set it
    /// to "Shuffling".
    /// </summary>
    public void MinusShoeCount()
    {
        int nowCount = int.Parse(ShoeCountText.text);
        nowCount -= 1;
        ShoeCountText.text = nowCount.ToString();
    }

    /// <summary>
    /// The landing spot of the next dealer card is chosen by how many cards the dealer hand already
    /// counts. The dealing code reads it before ShowCard is called for the card in flight.
    /// </summary>
    public Vector2 GetShoeCardPos()
    {
        return Helper.SHOE_CARD_TO_POS[DealerCard.CardCount];
    }

    /// <summary>
    /// Burn animation: plays a clone of DumpCardAnim together with the shoe's own animation and a
    /// draw sound. Callers that yield on it resume after 0.5 s.
    /// </summary>
    public IEnumerator DistroyCard()
    {
        GameObject card = Instantiate(DumpCardAnim, CardShoeArea.transform);
        card.localScale(Vector3.one);
        card.GetComponent<Animation>().Play();
        ShoeCardImage.GetComponent<Animation>().Play();
        MasterAgent.Instance.audioAgent.PlayAudio("EC_ShufflePick");
        yield return new WaitForSeconds(0.5f);
        // The clone came from Instantiate, not from the Helper item pool, so it is destroyed
        // rather than returned with RemoveItem.
        Destroy(card);
    }


    /// <summary>
    /// Runs the opening deal one step after another: burn, then each chair's card in array order,
    /// then the dealer's face-down card. chairList and shoeCards must align index by index, and
    /// shoeCards needs at least as many entries as chairList.
    /// </summary>
    public IEnumerator CardAnimation(Chair[] chairList, string[] shoeCards, GameObject[] cardPos , string dealerCard, string dealerPoint)
    {

        // Yielding on the nested coroutine holds the deal until the burn finishes.
        yield return StartCoroutine(DistroyCard());
        for (int i = 0; i < chairList.Length; i++)
        {
            // Each chair's ShowCard is awaited in turn, so seats receive their cards one at a time
            // in array order.
            yield return StartCoroutine(chairList[i].ShowCard(shoeCards[i]));
        }

        // This decrement accounts for the dealer's card drawn below.
        MinusShoeCount();

        // A pooled card shows its back while in flight; the real face is shown through DealerCard
        // only after it lands.
        GameObject dealercard = Helper.LoadItem(ITEM.CARD, CardShoeArea);
        dealercard.GetComponent<Image>().sprite = CardDic["back"];
        dealercard.SetParent(DealerCardArea);
        MasterAgent.Instance.audioAgent.PlayAudio("EC_ShufflePick");
        ShoeCardImage.GetComponent<Animation>().Play();
        // The coroutine returns without waiting for this 0.45 s flight. The dealer card is
        // revealed and the pooled card released in the OnComplete callback.
        dealercard.rectTransform().DOAnchorPos(new Vector2(0, 0), 0.45f).OnComplete(()=> 
        {
            DealerCard.ShowCard(dealerCard, dealerPoint);
            Helper.RemoveItem(ITEM.CARD, dealercard);
        });
    }


    /// <summary>
    /// Flies one face-down card from the shoe to slot cardIndex of a chair. It waits 0.45 s, the
    /// same length as the flight, so a caller that yields on it resumes once the card has landed.
    /// The temporary card goes back to the pool on completion, so the chair's own card display is
    /// expected to be set up separately.
    /// </summary>
    public IEnumerator ShowCardFromShoe(Chair toChair, int cardIndex)
    {
        MinusShoeCount();

        GameObject card = Helper.LoadItem(ITEM.CARD, CardShoeArea);
        card.GetComponent<Image>().sprite = Instance.CardDic["back"];
        card.rectTransform().localRotation = new Quaternion(0, 0, 60, 0);
        // The card is reparented first, so the target anchored position below is measured in that
        // slot's space.
        card.SetParent(toChair.CardArea[cardIndex]);

        // The grey-to-white tint and the fade out and in run at the same time, each taking 0.1 s
        // plus 0.1 s, giving a short flash at the start of the 0.45 s flight.
        card.GetComponent<Image>().DOColor(new Color(125f / 255f, 125f / 255f, 125f / 255f, 1), 0.1f).OnComplete(() =>
        {
            card.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.1f);
        });

        card.GetComponent<Image>().DOFade(0f, 0.1f).OnComplete(() =>
        {
            card.GetComponent<Image>().DOFade(1f, 0.1f);
        });

        ShoeCardImage.GetComponent<Animation>().Play();
        MasterAgent.Instance.audioAgent.PlayAudio("EC_ShufflePick");
        // Slot 0 uses the normal hand layout; slots 1 and 2 use the split layout.
        Vector2 targetPos = cardIndex == 0 ? toChair.GetShoeCardPos(cardIndex, P_CARDSET_TYPE.BASIC) : toChair.GetShoeCardPos(cardIndex, P_CARDSET_TYPE.SPLIT);

        card.rectTransform().DORotate(Vector3.zero, 0.45f);

        card.rectTransform().DOAnchorPos(targetPos, 0.45f).OnComplete(() =>
        {
            Helper.RemoveItem(ITEM.CARD, card);
        });

        // Matches the 0.45 s move and rotation, so sequential deals do not overlap.
        yield return new WaitForSeconds(0.45f);

    }

    /// <summary>
    /// Same flight as ShowCardFromShoe, but the split layout is always used and the card shrinks to
    /// the split size during the flight.
    /// </summary>
    public IEnumerator ShowSplitCardFromShoe(Chair toChair, int cardIndex)
    {
        MinusShoeCount();

        GameObject card = Helper.LoadItem(ITEM.CARD, CardShoeArea);
        card.GetComponent<Image>().sprite = Instance.CardDic["back"];
        card.rectTransform().localRotation = new Quaternion(0, 0, 60, 0);
        card.SetParent(toChair.CardArea[cardIndex]);

        card.GetComponent<Image>().DOColor(new Color(125f / 255f, 125f / 255f, 125f / 255f, 1), 0.1f).OnComplete(() =>
        {
            card.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.1f);
        });

        card.GetComponent<Image>().DOFade(0f, 0.1f).OnComplete(() =>
        {
            card.GetComponent<Image>().DOFade(1f, 0.1f);
        });

        ShoeCardImage.GetComponent<Animation>().Play();
        MasterAgent.Instance.audioAgent.PlayAudio("EC_ShufflePick");
        card.rectTransform().DORotate(Vector3.zero, 0.45f);
        // The size tween runs alongside the move and rotation, all lasting 0.45 s.
        card.rectTransform().DOSizeDelta(Helper.P_SPLIT_SIZE, 0.45f);

        card.rectTransform().DOAnchorPos(toChair.GetShoeCardPos(cardIndex, P_CARDSET_TYPE.SPLIT), 0.45f).OnComplete(() =>
        {
            Helper.RemoveItem(ITEM.CARD, card);
        });

        yield return new WaitForSeconds(0.45f);

    }




    /// <summary>
    /// Starts the dealer draw sequence without waiting for it; shoeCards and cardPoints are matched
    /// index by index.
    /// </summary>
    public void GetDealerCard(List<string> shoeCards, List<string> cardPoints)
    {
        StartCoroutine(GetDealerCardAnimation(shoeCards, cardPoints));
    }

    /// <summary>
    /// Copies both arrays into lists and then runs the same coroutine. cardPoints needs at least as
    /// many entries as shoeCards.
    /// </summary>
    public void GetDealerCard(string[] shoeCards, string[] cardPoints)
    {
        List<string> shoeCardList = new List<string>();
        for (int i = 0; i < shoeCards.Length; i++)
            shoeCardList.Add(shoeCards[i]);

        List<string> cardPointList = new List<string>();
        for (int i = 0; i < cardPoints.Length; i++)
            cardPointList.Add(cardPoints[i]);

        StartCoroutine(GetDealerCardAnimation(shoeCardList, cardPointList));
    }

    /// <summary>
    /// Opens with a start sound and a 1 s pause, then the burn (0.5 s), then 0.9 s per card: 0.45 s
    /// of flight and 0.45 s of hold after the reveal. For example, three cards take about 1 + 0.5 +
    /// 3 × 0.9 = 4.2 s.
    /// </summary>
    public IEnumerator GetDealerCardAnimation(List<string> shoeCards, List<string> cardPoints) 
    {
        MasterAgent.Instance.audioAgent.PlayAudio("EC_GameStart");
        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(DistroyCard());
        for (int i = 0; i < shoeCards.Count; i++)
        {
            MinusShoeCount();
            GameObject dealercard = Helper.LoadItem(ITEM.CARD, CardShoeArea);
            dealercard.GetComponent<Image>().sprite = CardDic["back"];

            // Every dealer card starts tilted and is rotated back to zero during its flight.
            dealercard.rectTransform().localRotation = new Quaternion(0, 0, 60, 0);

            dealercard.GetComponent<Image>().DOColor(new Color(125f / 255f, 125f / 255f, 125f / 255f, 1), 0.1f).OnComplete(() => 
            {
                dealercard.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.1f);
            });

            dealercard.GetComponent<Image>().DOFade(0f, 0.1f).OnComplete(() =>
            {
                dealercard.GetComponent<Image>().DOFade(1f, 0.1f);
            });
            dealercard.SetParent(DealerCardArea);
            dealercard.rectTransform().DORotate(Vector3.zero, 0.45f);
            // The target depends on the card count before this card is revealed, so each new card
            // lands in the next free spot.
            dealercard.rectTransform().DOAnchorPos(GetShoeCardPos(), 0.45f);
            MasterAgent.Instance.audioAgent.PlayAudio("EC_ShufflePick");
            ShoeCardImage.GetComponent<Animation>().Play();
            yield return new WaitForSeconds(0.45f);

            // The reveal happens only after the flight time, and each card's point text replaces
            // the previous one.
            DealerCard.ShowCard(shoeCards[i], cardPoints[i]);
            Helper.RemoveItem(ITEM.CARD, dealercard);

            // Holds the revealed card on screen before the next draw begins.
            yield return new WaitForSeconds(0.45f);

        }

    }

    /// <summary>
    /// Moves a losing hand's bet to the dealer after a 1 s delay. When isResult is false, cardIndex
    /// is ignored and the chair's current CardIndex is used.
    /// </summary>
    public void DealerTakeChipFromLoser(int chairNumber, int cardIndex, bool isResult = false)
    {
        Chair chair = GetChair(chairNumber);
        StartCoroutine(MoveChipBundle(chair, DealerChipArea, cardIndex, isResult));
    }

    public void DealerTakePairChipFromLoser(int chairNumber)
    {
        Chair chair = GetChair(chairNumber);
        StartCoroutine(MovePairChipBundle(chair, DealerChipArea));
    }
    public void DealerTakePairChipFromLoser(Chair chair)
    {
        StartCoroutine(MovePairChipBundle(chair, DealerChipArea));
    }

    /// <summary>
    /// After 1 s, a copy of the chair's pair-bet chips flies to targetPos in 0.6 s and is returned
    /// to the pool when it arrives.
    /// </summary>
    IEnumerator MovePairChipBundle(Chair chair, GameObject targetPos)
    {
        yield return new WaitForSeconds(1f);

        GameObject copyChipBundle = chair.PairChip.CopyChipBundle(chair.PairArea);

        copyChipBundle.SetParent(targetPos);
        MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipThrow");
        copyChipBundle.rectTransform().DOAnchorPos(new Vector2(0, 0), 0.6f).OnComplete(() =>
        {
           
            Helper.RemoveItem(ITEM.CHIP_BUNDLE, copyChipBundle);
        });
    }

    /// <summary>
    /// Works out which hand slot lost, then sends that slot's bet copy and its double-bet copies to
    /// targetPos. All of these flights start in the same frame.
    /// </summary>
    IEnumerator MoveChipBundle(Chair chair, GameObject targetPos, int _cardIndex, bool isResult)
    {
        yield return new WaitForSeconds(1f);
        int CardIndex = _cardIndex;

        // On a split chair the server's hand index is shifted by one, because slot 0 is the
        // unsplit hand and the split hands use slots 1 and 2. For example, server index 1 maps to
        // slot 2.
        if (chair.Is_Split)
            CardIndex = _cardIndex + 1;

        // Only a result-time call marks the hand's card as lost; otherwise the chair's current
        // slot replaces the computed index entirely.
        if(isResult)
            chair.Card[CardIndex].SetLose();
        else
            CardIndex = chair.CardIndex;

        // Started rather than awaited, so the bet chips and the double chips below fly together.
        StartCoroutine(BetChipMoveTarget(chair, CardIndex, targetPos));

        // Slot 2's doubles live in DoubleBetChip_02; every other slot, including 0 and 1, uses
        // DoubleBetChip_01.
        if (CardIndex == 2)
        {
            foreach (ChipBundle chip in chair.DoubleBetChip_02)
            {
                // Empty double bundles are skipped, so no empty copy flies.
                if (chip.Dic.Count == 0)
                    continue;
                GameObject copyChipBundle_02 = chip.CopyChipBundle(chair.BetArea);

                copyChipBundle_02.SetParent(targetPos);

                // The throw sound plays for chips going to the dealer and the bring sound for any
                // other target.
                if (targetPos == DealerChipArea)
                    MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipThrow");
                else
                    MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring");

                copyChipBundle_02.rectTransform().DOAnchorPos(new Vector2(0, 0), 0.6f).OnComplete(() =>
                {
                    Helper.RemoveItem(ITEM.CHIP_BUNDLE, copyChipBundle_02);
                });
            }
        }
        else
        {
            foreach (ChipBundle chip in chair.DoubleBetChip_01)
            {
                if (chip.Dic.Count == 0)
                    continue;
                GameObject copyChipBundle_01 = chip.CopyChipBundle(chair.BetArea);

                copyChipBundle_01.SetParent(targetPos);

                if (targetPos == DealerChipArea)
                    MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipThrow");
                else
                    MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring");

                copyChipBundle_01.rectTransform().DOAnchorPos(new Vector2(0, 0), 0.6f).OnComplete(() =>
                {
                    Helper.RemoveItem(ITEM.CHIP_BUNDLE, copyChipBundle_01);
                });
            }
        }



    }

    /// <summary>
    /// Sends a copy of one hand's bet bundle to targetPos. The copy is returned to the pool after a
    /// 0.6 s wait that matches the tween, not from an OnComplete callback.
    /// </summary>
    IEnumerator BetChipMoveTarget(Chair chair, int cardIndex, GameObject targetPos)
    {
        GameObject copyChipBundle = chair.BetChip[cardIndex].CopyChipBundle(chair.BetArea);

        copyChipBundle.SetParent(targetPos);
        copyChipBundle.rectTransform().DOAnchorPos(new Vector2(0, 0), 0.6f);
        if (targetPos == DealerChipArea)
            MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipThrow");
        else
            MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring");
        // Waiting the full tween time before RemoveItem prevents the copy from vanishing
        // mid-flight.
        yield return new WaitForSeconds(0.6f);
        Helper.RemoveItem(ITEM.CHIP_BUNDLE, copyChipBundle);
    }

    /// <summary>
    /// Starts the payout for every winner listed in the dealer result without waiting for it.
    /// </summary>
    public void DealerGiveChipToWinner(PRES_DealerCard res)
    {
        StartCoroutine(MoveChipBundleToChair(res));
    }

    /// <summary>
    /// For each winner, builds keyed chip amounts (main bet plus up to three doubles, each keyed by
    /// chair number) and copies them out of the dealer bundle. The copies fly to the winning hand
    /// and are then merged into the chair's bundles. Winners are not staggered; all of their
    /// coroutines start in the same frame after the 0.5 s delay.
    /// </summary>
    IEnumerator MoveChipBundleToChair(PRES_DealerCard res)
    {
        yield return new WaitForSeconds(0.5f);

        // A null winner list ends the payout after the delay, with no chips moved.
        if (res.winUserList == null)
        {
            yield break;
        }

        for (int i = 0; i < res.winUserList.Count; i++)
        {
            Dictionary<int, ChipSet> dic = new Dictionary<int, ChipSet>();
            Dictionary<int, ChipSet> doubleDic_01 = new Dictionary<int, ChipSet>();
            Dictionary<int, ChipSet> doubleDic_02 = new Dictionary<int, ChipSet>();
            Dictionary<int, ChipSet> doubleDic_03 = new Dictionary<int, ChipSet>();
            int cardIndex = 0;

            // Same slot mapping as MoveChipBundle: on a split chair the server index plus one
            // selects slot 1 or 2.
            Chair chair = GetChair(res.winUserList[i].chairNumber);
            if (chair.Is_Split)
                cardIndex = res.winUserList[i].cardInfoIndex + 1;
            else
                cardIndex = res.winUserList[i].cardInfoIndex;


            chair.Card[cardIndex].SetWin();
            // The winner's main bet is keyed by the owner's main chair number, which is 0 if the
            // owner has no main chair.
            int mainChairNumber = GetUserMainChairNumber(GetChair(res.winUserList[i].chairNumber).UserId);

            // A main bet of zero or less adds no entry, so only the betChipList amounts may remain
            // in dic.
            if (res.winUserList[i].betChip > 0)
            {
                ChipSet chipSet = new ChipSet();
                chipSet.ChipValue = res.winUserList[i].betChip;
                dic.Add(mainChairNumber, chipSet);
            }

            // Double amounts are sorted by position into three separate dictionaries. Entries
            // beyond index 2 are ignored.
            if (res.winUserList[i].doubleChipList != null)
            {
                if (res.winUserList[i].doubleChipList.Count != 0)
                {
                    int count = res.winUserList[i].doubleChipList.Count;

                    // For example, doubleChipList {100, 200} fills doubleDic_01 with 100 and
                    // doubleDic_02 with 200, and leaves doubleDic_03 empty.
                    for (int j = 0; j < res.winUserList[i].doubleChipList.Count; j++)
                    {
                        if (j == 0)
                        {
                            ChipSet chipSet = new ChipSet();
                            chipSet.ChipValue = res.winUserList[i].doubleChipList[0];
                            doubleDic_01.Add(mainChairNumber, chipSet);
                        }
                        else if (j == 1)
                        {
                            ChipSet chipSet = new ChipSet();
                            chipSet.ChipValue = res.winUserList[i].doubleChipList[1];
                            doubleDic_02.Add(mainChairNumber, chipSet);
                        }
                        else if (j == 2)
                        {
                            ChipSet chipSet = new ChipSet();
                            chipSet.ChipValue = res.winUserList[i].doubleChipList[2];
                            doubleDic_03.Add(mainChairNumber, chipSet);
                        }
                    }
                }
            }


            // Extra bets from other chairs of the same win are merged, each under its own chair
            // number.
            if(res.winUserList[i].betChipList != null && res.winUserList[i].betChipList.Count > 0)
            {
                for (int j = 0; j < res.winUserList[i].betChipList.Count; j++)
                {
                    ChipSet chipSet = new ChipSet();
                    chipSet.ChipValue = res.winUserList[i].betChipList[j].betChip;
                    // Dictionary.Add throws on a duplicate key, so each chairNumber in betChipList
                    // must differ from the others and from the main chair number when a main bet
                    // was added.
                    dic.Add(res.winUserList[i].betChipList[j].chairNumber, chipSet);
                    
                    if (res.winUserList[i].betChipList[j].doubleChipList != null)
                    {
                        if (res.winUserList[i].betChipList[j].doubleChipList.Count != 0)
                        {
                            int count = res.winUserList[i].betChipList[j].doubleChipList.Count;

                            for (int k = 0; k < res.winUserList[i].betChipList[j].doubleChipList.Count; k++)
                            {
                                if (k == 0)
                                {
                                    ChipSet chipSet2 = new ChipSet();
                                    chipSet2.ChipValue = res.winUserList[i].betChipList[j].doubleChipList[0];
                                    // Double amounts from each betChipList entry are keyed by that
                                    // entry's chair number, like its bet amount.
                                    doubleDic_01.Add(res.winUserList[i].betChipList[j].chairNumber, chipSet2);
                                }
                                else if (k == 1)
                                {
                                    ChipSet chipSet2 = new ChipSet();
                                    chipSet2.ChipValue = res.winUserList[i].betChipList[j].doubleChipList[1];
                                    doubleDic_02.Add(res.winUserList[i].betChipList[j].chairNumber, chipSet2);
                                }
                                else if (k == 2)
                                {
                                    ChipSet chipSet2 = new ChipSet();
                                    chipSet2.ChipValue = res.winUserList[i].betChipList[j].doubleChipList[2];
                                    doubleDic_03.Add(res.winUserList[i].betChipList[j].chairNumber, chipSet2);
                                }
                            }
                        }
                    }
                }
            }
            
            // Each dictionary yields its own chip bundle copied out of the dealer area; only
            // non-null results are animated below.
            GameObject doubleChipBundle = DealerChip.CopyDicChipBundle(dic , DealerChipArea, false);
            GameObject doubleChipBundle_01 = DealerChip.CopyDicChipBundle(doubleDic_01, DealerChipArea, false);
            GameObject doubleChipBundle_02 = DealerChip.CopyDicChipBundle(doubleDic_02, DealerChipArea, false);
            GameObject doubleChipBundle_03 = DealerChip.CopyDicChipBundle(doubleDic_03, DealerChipArea, false);

            // The main payout lands on the bet slot chosen by cardIndex.
            if (doubleChipBundle != null)
            {
                StartCoroutine(WinUserChipAnimation(chair, doubleChipBundle, cardIndex, dic));
            }

            // Double bundles and their areas are picked per slot: slot 1 or an unsplit hand uses
            // the _01 set, and split slot 2 uses the _02 set.
            ChipBundle[] doubleBetChip = null;
            GameObject[] doubleArea = null;

            // On a split chair only slots 1 and 2 assign these arrays.
            if(chair.Is_Split)
            {
                if (cardIndex == 1)
                {
                    doubleBetChip = chair.DoubleBetChip_01;
                    doubleArea = chair.DoubleBetArea_01;
                }
                else if (cardIndex == 2)
                {
                    doubleBetChip = chair.DoubleBetChip_02;
                    doubleArea = chair.DoubleBetArea_02;
                }
            }
            else
            {
                doubleBetChip = chair.DoubleBetChip_01;
                doubleArea = chair.DoubleBetArea_01;
            }


            if (doubleChipBundle_01 != null)
            {
                StartCoroutine(WinUserDoubleChipAnimation(doubleChipBundle_01, doubleArea[0], doubleBetChip[0], doubleDic_01));
            }

            if (doubleChipBundle_02 != null)
            {
                StartCoroutine(WinUserDoubleChipAnimation(doubleChipBundle_02, doubleArea[1], doubleBetChip[1], doubleDic_02));
            }

            if (doubleChipBundle_03 != null)
            {
                StartCoroutine(WinUserDoubleChipAnimation(doubleChipBundle_03, doubleArea[2], doubleBetChip[2], doubleDic_03));
            }

            // Runs in parallel with the landing animations; both wait 0.6 s, so the move to the
            // player starts as the won chips arrive.
            StartCoroutine(WinUserMoveChipAnimation(chair , cardIndex, doubleBetChip));
        }
    }

    /// <summary>
    /// After 0.6 s, moves the hand's bet bundle and every double bundle of that hand to the player,
    /// including double bundles that received no payout.
    /// </summary>
    public IEnumerator WinUserMoveChipAnimation(Chair chair, int cardIndex, ChipBundle[] doubleBetChip)
    {
        yield return new WaitForSeconds(0.6f);
        chair.BetChip[cardIndex].MoveChipSetToPlayer(false);


        for (int j = 0; j < doubleBetChip.Length; j++)
        {
            doubleBetChip[j].MoveChipSetToPlayer(false);
        }
    }

    /// <summary>
    /// Reparents the payout copy to the double area, flies it there in 0.6 s, then merges the
    /// amounts into the real double bundle and releases the copy. A null bundle ends the coroutine
    /// at once.
    /// </summary>
    public IEnumerator WinUserDoubleChipAnimation(GameObject doubleChipBundle, GameObject doubleArea, ChipBundle doubleBetChip, Dictionary<int, ChipSet> Dic)
    {
        if (doubleChipBundle == null)
            yield break;

        doubleChipBundle.SetParent(doubleArea);
        doubleChipBundle.rectTransform().DOAnchorPos(new Vector2(0, 0), 0.6f);
        yield return new WaitForSeconds(0.6f);

        doubleBetChip.AddChipBundle(Dic);
        Helper.RemoveItem(ITEM.CHIP_BUNDLE, doubleChipBundle);
    }

    /// <summary>
    /// Both branches merge Dic into BetChip[cardIndex] after a 0.6 s flight. A split hand targets
    /// that slot's bundle object and scales the chips down to the split size; an unsplit hand flies
    /// to the shared BetArea.
    /// </summary>
    public IEnumerator WinUserChipAnimation(Chair chair, GameObject betChipBundle , int cardIndex, Dictionary<int, ChipSet> Dic)
    {
        if (chair.Is_Split)
        {
            // Parenting to the split slot's own bundle keeps the payout aligned with that smaller
            // hand.
            betChipBundle.SetParent(chair.BetChip[cardIndex].gameObject);
            betChipBundle.rectTransform().DOScale(Helper.SPLIT_CHIP_SCALE, 0.6f);
            betChipBundle.rectTransform().DOAnchorPos(new Vector2(0, 0), 0.6f);
            MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring");
            yield return new WaitForSeconds(0.6f);
            chair.BetChip[cardIndex].AddChipBundle(Dic);
            Helper.RemoveItem(ITEM.CHIP_BUNDLE, betChipBundle);
        }
        else
        {
            betChipBundle.SetParent(chair.BetArea);
            betChipBundle.rectTransform().DOAnchorPos(new Vector2(0, 0), 0.6f);
            MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring");
            yield return new WaitForSeconds(0.6f);
            chair.BetChip[cardIndex].AddChipBundle(Dic);
            Helper.RemoveItem(ITEM.CHIP_BUNDLE, betChipBundle);
        }
    }

    public void CreatDealerChipBundle(ChipBundle chipBundle)
    {
        GameObject copyChip = Helper.LoadItem(ITEM.CHIP_BUNDLE, DealerChipArea);
        ChipBundle copyChipBundle = chipBundle.gameObject.GetComponent<ChipBundle>();
    }

    #region Play Bar
    /// <summary>
    /// Disables and greys every play button. The Double button stays off only if this runs before
    /// PlayButtonON.
    /// </summary>
    public void PlayButtonsOFF()
    {
        foreach (GameObject button in PlayButtonList)
        {
            button.GetComponent<Button>().interactable = false;
            button.GetComponent<Image>().color = Helper.PLAYBAR_OFF_COLOR;
        }
    }

    /// <summary>
    /// Enables Stay and Hit, sets Split and Surrender from PGameInfo, and decides Double per hand.
    /// When isDouble is false the Double button is left exactly as it was.
    /// </summary>
    public void PlayButtonON(Chair chair , bool isDouble = false)
    {
        print("<color=yellow>================================================================== </color>");
        print("<color=yellow>isDouble : " + isDouble + "</color>");
        print("<color=yellow>chair.CardIndex : " + chair.CardIndex + "</color>");
        print("<color=yellow>chair.DoubleBetIndex_1 : " + chair.DoubleBetIndex_1 + "</color>");
        print("<color=yellow>chair.DoubleBetIndex_2 : " + chair.DoubleBetIndex_2 + "</color>");
        print("<color=yellow>================================================================== </color>");

        // A hand may be doubled while its own double count is below 3.
        if (isDouble)
        {
            print("<color=green>=========1111111 </color>");
            // Slot 2 checks DoubleBetIndex_2 and every other slot checks DoubleBetIndex_1. For
            // example, CardIndex 2 with DoubleBetIndex_2 at 3 leaves Double disabled.
            if (chair.CardIndex == 2)
            {
                print("<color=green>=========222222 </color>");
                if (chair.DoubleBetIndex_2 < 3)
                {
                    print("<color=green>=========333333 </color>");
                    DoubleButton.interactable = true;
                    DoubleButton.GetComponent<Image>().color = Helper.PLAYBAR_ON_COLOR;
                }
                else
                {
                    print("<color=green>=========4444444 </color>");
                    DoubleButton.interactable = false;
                }

            }
            else
            {
                print("<color=green>=========5555555 </color>");
                if (chair.DoubleBetIndex_1 < 3)
                {
                    print("<color=green>=========666666 </color>");
                    DoubleButton.interactable = true;
                    DoubleButton.GetComponent<Image>().color = Helper.PLAYBAR_ON_COLOR;
                }
                else
                {
                    print("<color=green>=========7777777 </color>");
                    DoubleButton.interactable = false;
                }
            }
        }
        

        // These two follow the table-wide flags only; the chair passed in does not affect them.
        SplitButton.interactable = PGameInfo.Is_SplitON;
        SurrenderButton.interactable = PGameInfo.Is_SurrenderON;

        StayButton.interactable = true;
        StayButton.GetComponent<Image>().color = Helper.PLAYBAR_ON_COLOR;

        HitButton.interactable = true;
        HitButton.GetComponent<Image>().color = Helper.PLAYBAR_ON_COLOR;
    }

    /// <summary>
    /// Chair-independent variant: Double follows PGameInfo.Is_DoubleON and is only ever switched on
    /// here, never off.
    /// </summary>
    public void PlayButtonON()
    {
        if (PGameInfo.Is_DoubleON)
        {
            DoubleButton.interactable = true;
            DoubleButton.GetComponent<Image>().color = Helper.PLAYBAR_ON_COLOR;
        }


        SplitButton.interactable = PGameInfo.Is_SplitON;
        SurrenderButton.interactable = PGameInfo.Is_SurrenderON;

        StayButton.interactable = true;
        StayButton.GetComponent<Image>().color = Helper.PLAYBAR_ON_COLOR;

        HitButton.interactable = true;
        HitButton.GetComponent<Image>().color = Helper.PLAYBAR_ON_COLOR;
    }
    #endregion

    #region Betting Bar
    /// <summary>
    /// Disables the bet buttons without changing their colour.
    /// </summary>
    public void BetButtonsOFF()
    {
        foreach (GameObject button in BetButtonList)
        {
            button.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Blocks betting input with the overlay and disables the bar buttons. DealButton is left in
    /// its current state.
    /// </summary>
    public void InActiveBettingBar()
    {
        BettingBarBlockPanel.SetActive(true);

        StandUpButton.interactable = false;
        ClearBetButton.interactable = false;
        RebetButton.interactable = false;
        bettingManager.InActiveBetChip();
    }

    /// <summary>
    /// Clear and Deal need a placed bet in this round; Rebet is offered only after the first bet
    /// has been made.
    /// </summary>
    public void ActiveBettingBar()
    {
        StandUpButton.interactable = true;
        ClearBetButton.interactable = PGameInfo.Is_Bet;
        RebetButton.interactable = !PGameInfo.Is_FirstBet;
        DealButton.interactable = PGameInfo.Is_Bet;

        BettingBarBlockPanel.SetActive(false);
        bettingManager.RefreshBetChip();
    }

    /// <summary>
    /// Applies the same button rules as ActiveBettingBar, resets the deal state, and slides the bar
    /// up to y = -383 over 0.5 s.
    /// </summary>
    public void ShowBettingBar()
    {
        StandUpButton.interactable = true;
        ClearBetButton.interactable = PGameInfo.Is_Bet;
        RebetButton.interactable = !PGameInfo.Is_FirstBet;
        DealButton.interactable = PGameInfo.Is_Bet;
        DealEffectButton.SetActive(false);
        DealReadyButton.SetActive(false);
        bettingManager.RefreshBetChip();
        // Resetting isDeal here lets a new deal start for the coming round.
        PGameInfo.isDeal = false;
        // The block overlay is removed only when the slide ends, so chips cannot be placed while
        // the bar is still moving.
        BettingButtonPanel.rectTransform().DOAnchorPosY(-383f, 0.5f).SetEase(Ease.OutCubic).OnComplete(() => 
        {
            print("배팅바 이벤트 끝");
            BettingBarBlockPanel.SetActive(false);
        });
    }

    /// <summary>
    /// Slides the bar down to y = -590 over 0.5 s; button states are not changed.
    /// </summary>
    public void HideBettingBar()
    {
        BettingButtonPanel.rectTransform().DOAnchorPosY(-590f, 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            print("배팅바 이벤트 끝");
        }); 
    }

    /// <summary>
    /// Only Stay and Hit are enabled; the other play buttons keep their current state.
    /// </summary>
    public void ShowGameBar()
    {
        StayButton.interactable = true;
        HitButton.interactable = true;
    }

    /// <summary>
    /// Disables all play buttons but, unlike PlayButtonsOFF, leaves their colours unchanged.
    /// </summary>
    public void HideGameBar()
    {
        foreach (GameObject button in PlayButtonList)
        {
            button.GetComponent<Button>().interactable = false;
        }
    }


    #endregion

    #region Sit Area
    /// <summary>
    /// Shows the sit prompt only on empty seats.
    /// </summary>
    public void ActiveSitArea()
    {
        foreach (Chair chair in GetChairList())
        {
            if (!chair.Is_Sit)
                chair.SitArea.SetActive(true);
        }
    }

    public void InActiveSitArea()
    {
        foreach (Chair chair in GetChairList())
        {
            chair.SitArea.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every sit prompt, then after 0.3 s shows them again on the seats that are empty at
    /// that moment.
    /// </summary>
    public IEnumerator ActiveSitAfterSec()
    {
        InActiveSitArea();
        yield return new WaitForSeconds(0.3f);
        ActiveSitArea();
    }
    #endregion
    

    /// <summary>
    /// StopCoroutine with a string only stops coroutines that were started with StartCoroutine and
    /// the same method name.
    /// </summary>
    public void StopClearChairAndDealerCard()
    {
        StopCoroutine("Clear");
        StopCoroutine("DealerCardClear");
    }

    /// <summary>
    /// Clears only the dealer hand, the insurance flags and the insurance chips after the delay (3
    /// s by default); seats are left untouched.
    /// </summary>
    public IEnumerator DealerCardClear(float waitTime = 3f)
    {
        yield return new WaitForSeconds(waitTime);
        
        DealerCard.Clear();

        PGameInfo.Is_Insurance = false;
        PGameInfo.isRebet = false;
        InsuranceChipClear();

    }

    /// <summary>
    /// Empties each insurance chip bundle, one per table slot.
    /// </summary>
    public void InsuranceChipClear()
    {
        for(int i =0; i< InsuranceChipList.Length; i++)
        {
            InsuranceChipList[i].Clear();
        }
    }
    // 몇초간 유지되고 사라지는 부분
    public IEnumerator Clear()
    {
        // Keeps the round's cards and chips visible for 5 s before resetting.
        yield return new WaitForSeconds(5f);
        
        // Only occupied seats are reset; empty seats have no round state to clear.
        List<int> sitChairList = GetUserSitChairNumber();

        for (int i = 0; i < sitChairList.Count; i++)
        {
            Chair chair = GetChair(sitChairList[i]);

            chair.ClearCard();
            chair.ClearChip();

            // Per-round flags and double counts are reset, but ownership and Is_Sit are kept, so
            // players stay seated for the next round.
            chair.CardIndex = 0;
            chair.Is_Bet = false;
            chair.Is_Turn = false;
            chair.Is_Pair = false;
            chair.Is_DoubleBet = false;
            chair.Is_Insurance = false;
            chair.Is_Split = false;

            chair.DoubleBetIndex_1 = 0;
            chair.DoubleBetIndex_2 = 0;

            chair.DoubleBetArea_02_Object.SetActive(false);
            chair.Timer.gameObject.SetActive(false);
            chair.InActiveMaxAndDoubleButton();
            

        }
        // After the seats, the dealer hand and the table-wide round flags are cleared, allowing
        // the next betting phase to start fresh.
        DealerCard.Clear();

        PGameInfo.Is_Insurance = false;
        PGameInfo.isRebet = false;
        PGameInfo.Is_Bet = false;
        PGameInfo.Is_DealerTurnTime = false;

        InsuranceChipClear();
    }



    /// <summary>
    /// Hides the bars, the insurance panel, the round banners and the result animations together.
    /// </summary>
    public void ClearPanel()
    {
        HideBettingBar();
        PlayButtonsOFF();
        InsurancePanel.gameObject.SetActive(false);
        PlaceYourBet.SetActive(false);
        NoMoreBet.SetActive(false);

        PontoonAnim.SetActive(false);
        SixCardAnim.SetActive(false);
        LuckySevenAnim.SetActive(false);

        DealEffectButton.SetActive(false);
        DealReadyButton.SetActive(false);
    }

    /// <summary>
    /// Ends the table session: stops pending cleanup coroutines, resets game info, forgets the
    /// table and server, and closes the socket.
    /// </summary>
    public void GameSocketCloseAndClearData()
    {
        // Stopping the delayed clears first prevents them from touching seats and flags after the
        // session data is wiped.
        StopClearChairAndDealerCard();

        PGameInfo.Clear(true);

        // Empty strings mark that no table or game server is selected.
        UserInfo.tableId = string.Empty;
        UserInfo.gameServerUrl = string.Empty;

        MasterAgent.Instance.NetworkPanel = null;
        MasterAgent.Instance.GameSocketClose();
        MasterAgent.Instance.audioAgent.PlayAudio("button");
    }



    #region 사운드 문제
    /// <summary>
    /// Counts PGameInfo.betTime down once per second while betting is open. For example, starting
    /// at 2 it goes 1, 0, -1, then clamps to 0 and closes betting after about 3 s.
    /// </summary>
    public IEnumerator BetTimeCountAnimation()
    {
        while (true)
        {
            if (!PGameInfo.Is_BettingTime)
                yield break;

            // The check runs before each wait, so the counter goes one step below zero before it
            // is clamped back to 0.
            if(PGameInfo.betTime < 0)
            {
                PGameInfo.betTime = 0;
                PGameInfo.Is_BettingTime = false;
                yield break;
            }

            // The decrement follows the wait, so the shown value stays for a full second before it
            // drops.
            yield return new WaitForSeconds(1f);
            PGameInfo.betTime -= 1;
        }
        

    }

    /// <summary>
    /// Replaces the shoe count with a word and pulses its alpha. MinusShoeCount cannot parse the
    /// text until a number is written back.
    /// </summary>
    public void ShuffleAnimation()
    {
        ShoeCountText.text = "Shuffling";
        // Six yoyo loops of 0.5 s last 3 s; an even loop count ends back at the starting alpha.
        ShoeCountText.DOFade(0.3f, 0.5f).SetLoops(6, LoopType.Yoyo);
        MasterAgent.Instance.audioAgent.PlayAudio("EC_Shuffle");
    }

    #endregion
    
}
