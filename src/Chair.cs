/*
 * Drives one seat of the card table UI. It holds the seated user's identity, chip count and
 * per-hand flags, shows or hides the seat's widgets, and owns the bet, pair and double chip
 * bundles and the card sets for the seat's hands. PGameAgent, cached in Awake, supplies the shoe
 * animation, turn switching and lookups of which chairs a user holds, while PGameInfo and UserInfo
 * carry the local player's shared state, which SetChairInfo and RefreshChip write. CardIndex picks
 * the active hand, and with it both the CardSet and the BetChip bundle that AddBetChip, ShowCard
 * and TurnON act on. Clear resets the seat to empty and runs from Awake; SetChairInfo fills it in
 * once UserId and the other hidden fields have been assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;

public class Chair : MonoBehaviour
{
    /// <summary>
    /// Cached from PGameAgent.Instance in Awake and used for shoe animations, turning other chairs'
    /// turns off and looking up which chairs a user holds.
    /// </summary>
    private PGameAgent PgameAgent;

    public int ChairNumber;                      //의자 넘버

    public GameObject UserInfoObejct;            // 유저 정보 오브젝트
    public Image Timer;                          //타이머

    public GameObject UserPhotoArea;             //유저 사진 영역
    public Image UserImage;                      //유저 사진

    public Text UserIdText;                      //유저 아이디
    public Text UserNameText;                    //유저 닉네임
    public Text UserChipText;                    //유저 소지금

    public GameObject MAX_Button;
    public GameObject DOUBLE_Button;
    public GameObject[] CardArea;                //카드 영역
    public GameObject ChipArea;                  //칩 이동 영역

    public GameObject SitArea;                   //마우스 감지 영역
    public GameObject SitArrow;                  //화살표

    public GameObject BetArea;                   //배팅 영역
    public GameObject PairArea;                  //페어플레이 영역

    public GameObject[] DoubleBetArea_01;        //더블 배팅 영역 (01)
    public GameObject[] DoubleBetArea_02;        //더블 배팅 영역 (02)
    public GameObject DoubleBetArea_02_Object;   //더블 배팅 영역 (02) 게임 오브젝트

    public GameObject BetAnimation;              //베팅 애니메이션

    [HideInInspector]
    public long UserId;                          //유저 아이디

    [HideInInspector]
    public string UserName = string.Empty;       //유저 닉네임

    [HideInInspector]
    public long UserChip;                        //유저 소지금

    [HideInInspector]
    public string ImageUrl = string.Empty;       //이미지 경로

    [HideInInspector]
    public bool Is_MainChair;                     //주인님 의자인가?

    [HideInInspector]
    public bool Is_Sit;                          //앉아 있는가?

    [HideInInspector]
    public bool Is_Bet;                          //베팅을 하였는가?

    [HideInInspector]
    public bool Is_Turn;                         //베팅 차례인가?

    [HideInInspector]
    public bool Is_Pair;                         //Is Pair?

    [HideInInspector]
    public bool Is_DoubleBet;                    //더블 베팅 하였는가?

    [HideInInspector]
    public bool Is_Insurance;                    // 인슈어런스를 했는가?

    [HideInInspector]
    public bool Is_Split;                        // Is Split?

    [HideInInspector]
    public bool Is_End;                          // 결과처리 했는가?

    public ChipBundle[] BetChip;                      //베팅칩
    public ChipBundle PairChip;                       //페어칩
    public ChipBundle[] DoubleBetChip_01;             //더블 베팅 칩 (01)
    public ChipBundle[] DoubleBetChip_02;             //더블 베팅 칩 (02)

    [HideInInspector]
    public int DoubleBetIndex_1;                         // 더블 베팅때 카드 인덱스 (첫번째 더블 베팅 한 것)
    [HideInInspector]
    public int DoubleBetIndex_2;                         // 더블 베팅때 카드 인덱스 (두번째 베팅 한 것)

    public CardSet[] Card;                             //카드패

    /// <summary>
    /// AddBetChip puts main bets into BetChip[CardIndex], and ShowCard and TurnON (with no index)
    /// use Card[CardIndex], so this field has to point at the hand being played.
    /// </summary>
    [HideInInspector]
    public int CardIndex;                              //0번 인덱스 (더블 배팅의 경우 카드 인덱스는 0~1 이다)

    private void Awake()
    {
        PgameAgent = PGameAgent.Instance;

        // The seat number is the text after the first underscore in the GameObject name, so an
        // object named Chair_3 gets ChairNumber 3. A name without an underscore throws
        // IndexOutOfRangeException, and a non-numeric part throws FormatException.
        this.ChairNumber = int.Parse(gameObject.name.Split('_')[1]);

        // Clear runs after ChairNumber is set because it logs that number while resetting every
        // widget to the empty-seat state.
        Clear();
    }

    /// <summary>
    /// Returns the seat to empty. It zeroes the user fields and flags, hides and empties every card
    /// set, empties all chip bundles, hides the info panel, timer, buttons and bet animation, and
    /// shows the sit area again so the seat can be taken.
    /// </summary>
    public void Clear()
    {
        this.UserId = 0;
        this.UserName = string.Empty;
        this.UserChip = 0;
        this.ImageUrl = string.Empty;

        this.Is_MainChair = false;
        this.CardIndex = 0;
        this.Is_Sit = false;
        this.Is_Bet = false;
        this.Is_Turn = false;
        this.Is_Pair = false;
        this.Is_DoubleBet = false;
        this.Is_Insurance = false;
        this.Is_Split = false;

        Debug.Log("<color=blue>================================================================== </color>");
        Debug.Log("<color=blue>DoubleBetIndex_1 : " + this.DoubleBetIndex_1 + "</color>");
        Debug.Log("<color=blue>DoubleBetIndex_2 : " + this.DoubleBetIndex_2 + "</color>");
        this.DoubleBetIndex_1 = 0;
        this.DoubleBetIndex_2 = 0;
        Debug.Log("<color=blue>chairNumber : " + this.ChairNumber + "</color>");
        Debug.Log("<color=blue>DoubleBetIndex_1 : " + this.DoubleBetIndex_1 + "</color>");
        Debug.Log("<color=blue>DoubleBetIndex_2 : " + this.DoubleBetIndex_2 + "</color>");
        Debug.Log("<color=blue>================================================================== </color>");

        this.DoubleBetArea_02_Object.SetActive(false);

        for (int i = 0; i < Card.Length; i++)
        {
            Card[i].gameObject.SetActive(false);
            Card[i].Clear();
        }

        // The bundles are emptied instantly here, with none of the fly animation that
        // StandUpAndClear and the Move methods use.
        ClearChip();
        ClearChairInfo();

        this.SitArea.SetActive(true);
        this.BetArea.SetActive(false);
        this.Timer.gameObject.SetActive(false);
        InActiveMaxAndDoubleButton();

        this.BetAnimation.SetActive(false);
    }

    /// <summary>
    /// Sends the main bet bundles and both double bet bundle sets back toward their owners with the
    /// fly animation. Each bundle empties itself as soon as its animations start.
    /// </summary>
    public void StandUpAndClear()
    {
        for (int i = 0; i < BetChip.Length; i++)
        {
            BetChip[i].MoveChipSetToPlayer();
        }

        for (int i = 0; i < DoubleBetChip_01.Length; i++)
        {
            DoubleBetChip_01[i].MoveChipSetToPlayer();
        }

        for (int i = 0; i < DoubleBetChip_02.Length; i++)
        {
            DoubleBetChip_02[i].MoveChipSetToPlayer();
        }
    }

    /// <summary>
    /// 칩정보 갱신
    /// </summary>
    /// <param name="chipVlaue"></param>
    public void RefreshChipInfo(long chipVlaue = System.Int64.MinValue)
    {
        // Int64.MinValue marks "no value given": with no argument the label shows the local user's
        // chips from UserInfo, otherwise it shows the given amount. Unlike RefreshChip, nothing is
        // stored.
        if (chipVlaue == System.Int64.MinValue)
        {
            UserChipText.text = Helper.FormatChipK(UserInfo.userChip);
        }
        else
        {
            UserChipText.text = Helper.FormatChipK(chipVlaue);
        }
    }

    /// <summary>
    /// 맥스 등록버튼 활성화
    /// </summary>
    public void ActiveMaxAndDoubleButton()
    {
        MAX_Button.GetComponent<Button>().interactable = true;
        MAX_Button.SetActive(true);

        // Double stays visible but can't be pressed while PGameInfo.Is_FirstBet is true, which
        // SetChairInfo sets when the local user sits. Its scale is forced back to one each time
        // the buttons are shown.
        DOUBLE_Button.GetComponent<Button>().interactable = !PGameInfo.Is_FirstBet;
        DOUBLE_Button.rectTransform().localScale = Vector3.one;
        DOUBLE_Button.SetActive(true);
    }

    /// <summary>
    /// 맥스 배팅버튼 비활성화
    /// </summary>
    public void InActiveMaxAndDoubleButton()
    {
        MAX_Button.SetActive(false);
        DOUBLE_Button.SetActive(false);
    }

    /// <summary>
    /// 카드 지우기
    /// </summary>
    public void ClearCard()
    {
        for (int i = 0; i < Card.Length; i++)
        {
            Card[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 칩 지우기
    /// </summary>
    public void ClearChip()
    {
        for (int i = 0; i < BetChip.Length; i++)
        {
            BetChip[i].Clear();
        }

        PairChip.Clear();

        for (int i = 0; i < DoubleBetChip_01.Length; i++)
        {
            DoubleBetChip_01[i].Clear();
        }

        for (int i = 0; i < DoubleBetChip_02.Length; i++)
        {
            DoubleBetChip_02[i].Clear();
        }
    }


    /// <summary>
    /// 베팅 칩 추가
    /// </summary>
    /// <param name="chairNum"></param>
    /// <param name="chip"></param>
    /// <param name="type"></param>
    public void AddBetChip(int chairNum, long chip, P_BET_TYPE type)
    {
        // A PAIR bet goes into the single PairChip bundle and any other type into the active
        // hand's bundle. Only the latter marks the seat as having bet; for example, with CardIndex
        // 1 a non-pair bet lands in BetChip[1] and sets Is_Bet.
        ChipBundle obj = type == P_BET_TYPE.PAIR ? PairChip : BetChip[CardIndex];
        if (obj == BetChip[CardIndex])
        {
            Is_Bet = true;
        }
        obj.AddChip(chairNum, chip);
    }

    /// <summary>
    /// 카드 세팅
    /// </summary>
    /// <param name="cardIdx">카드 인덱스</param>
    /// <param name="cards">카드</param>
    public void SetCard(int cardIdx, string[] cards, string point, P_CARD_RESULT type = P_CARD_RESULT.NONE)
    {
        // Only hand indexes 0 to 2 are accepted; any other index is logged and ignored.
        if (0 > cardIdx || cardIdx > 2)
        {
            Debug.Log("카드 인덱스가 잘못됐다 Idx : " + cardIdx);
            return;
        }

        foreach (var card in cards)
        {
            Debug.Log("card : " + card);
            // Cards are appended, so a second call for the same hand adds to the cards already
            // there instead of replacing them.
            this.Card[cardIdx].Cards.Add(card);
        }


        this.Card[cardIdx].CardPoint = point;
        this.Card[cardIdx].CardResult = type;
    }

    public IEnumerator ShowCard(string shoeCard)
    {
        // Waits for the agent's coroutine that moves a card from the shoe to this seat's active
        // hand, and only then reveals the card's face.
        yield return StartCoroutine(PgameAgent.ShowCardFromShoe(this, CardIndex));

        Card[CardIndex].ShowCard(shoeCard, string.Empty);
        // The turn state is applied again after the deal. TurnON restarts the timer with the full
        // turn time and highlights the active hand.
        if (this.Is_Turn)
        {
            TurnON();
        }
        else
        {
            TurnOFF();
        }

    }

    public Vector2 GetShoeCardPos(int cardIndex, P_CARDSET_TYPE type = P_CARDSET_TYPE.BASIC)
    {
        // The hand's current card count picks the slot for the next card; for example, a hand
        // holding two cards gets entry 2 of the table. Split hands use a separate position table.
        if (type == P_CARDSET_TYPE.BASIC)
            return Helper.SHOE_CARD_TO_POS[Card[cardIndex].CardCount];
        else
            return Helper.SHOE_CARD_TO_SPLIT_POS[Card[cardIndex].CardCount];
    }

    /// <summary>
    /// 타이머 ON
    /// </summary>
    public void TurnON(int cardIndex = -1, int remainTime = int.MinValue)
    {
        // The agent turns off the turn state first, and only then is this chair marked as having
        // the turn.
        PgameAgent.SetChairTurnOFF();

        Is_Turn = true;
        Timer.fillAmount = 1; 
        Timer.gameObject.SetActive(true);
        // DOKill stops any fill tween still running, so a restarted timer doesn't compete with an
        // older tween.
        Timer.DOKill();
        // The ring drains over one second less than the given time. A remainTime of 10 empties it
        // in 9 seconds, and with no remainTime, PGameInfo.turnTime minus one is used.
        Timer.DOFillAmount(0, remainTime == int.MinValue ? (PGameInfo.turnTime - 1) : remainTime - 1);
       
        // An index of -1 means the active hand. Only the chosen hand is highlighted here, while
        // TurnOFF clears the highlights on every hand.
        var c = Card[cardIndex == -1 ? CardIndex : cardIndex];
        c.Sum_LightBG.SetActive(true);
        c.LightBG.SetActive(true);
        c.Arrow.SetActive(true);
    }

    /// <summary>
    /// 타이머 OFF
    /// </summary>
    public void TurnOFF()
    {
        Is_Turn = false;
        // The timer is only hidden, and its tween is left running until TurnON kills it on the
        // next start.
        Timer.gameObject.SetActive(false);

        for (int i = 0; i < Card.Length; i++)
        {
            Card[i].Sum_LightBG.SetActive(false);
            Card[i].LightBG.SetActive(false);
            Card[i].Arrow.SetActive(false);
        }
    }

    /// <summary>
    /// 의자 정보 세팅
    /// </summary>
    /// <param name="isTurn"></param>
    /// <param name="remainTime"></param>
    public void SetChairInfo(bool isTurn = false, int remainTime = 0)
    {
        // A UserId of 0 or less means nobody is seated, so nothing is shown.
        if (UserId <= 0)
            return;

        // When the agent reports no chairs held yet by this user, this chair becomes the user's
        // main chair and shows the name and chip count. Further chairs of the same user show only
        // the ID and photo.
        if (PgameAgent.GetUserSitChairNumber(UserId).Count == 0)          //처음 앉은 사람이면
        {
            this.Is_MainChair = true;
            UserNameText.text = UserName;                                 //닉네임 표시
            UserChipText.gameObject.SetActive(true);
            UserChipText.text = Helper.FormatChipK(UserChip);                     //칩 표시
            UserChipText.color = new Color(255, 221, 0);
            // For the local user, the shared state records that they are seated, that their first
            // bet is pending (which keeps Double disabled) and which chair is their main one. The
            // sat-chair list is kept free of duplicates.
            if (this.UserId == UserInfo.userId)
            {
                PGameInfo.isSit = true;
                PGameInfo.Is_FirstBet = true;
                PGameInfo.mainChairNumber = ChairNumber;                 // 내 의자 번호 받아온다

                if (!PGameInfo.sitChairList.Contains(ChairNumber))       // 내가 앉은 의자 리스트에 의자 번호를 추가해준다.
                {
                    PGameInfo.sitChairList.Add(ChairNumber);
                }
            }
        }
        else
        {
            this.Is_MainChair = false;
            UserNameText.text = string.Empty;
            UserChipText.text = string.Empty;
            UserChipText.gameObject.SetActive(false);
        }

        UserIdText.text = UserId.ToString();

        Helper.ImageLoad(UserImage, ImageUrl);

        // Old listeners are removed first, so repeated SetChairInfo calls leave exactly one
        // profile-popup handler on the button.
        UserInfoObejct.GetComponent<Button>().onClick.RemoveAllListeners();
        UserInfoObejct.GetComponent<Button>().onClick.AddListener(() =>
        {
            Helper.ShowProfilePopup(UserIdText);
        });

        this.Is_Sit = true;
        this.UserInfoObejct.SetActive(true);

        // An ongoing turn is resumed with the passed remaining time rather than the full turn
        // time.
        if (isTurn)
        {
            TurnON(-1, remainTime);
        }
    }

    /// <summary>
    /// 의자 정보 지우기
    /// </summary>
    public void ClearChairInfo()
    {
        UserIdText.text = string.Empty;
        UserNameText.text = string.Empty;
        UserChipText.text = string.Empty;

        UserInfoObejct.SetActive(false);
    }

    /// <summary>
    /// 칩 갱신
    /// </summary>
    /// <param name="userChip"></param>
    public void RefreshChip(long userChip = System.Int64.MinValue)
    {
        // The global UserInfo.userChip is written only for the local user's own seat and only when
        // a value is given. With the MinValue default, the seat copies the global value instead,
        // so UserChip and the label match afterwards either way.
        if (UserId == UserInfo.userId && userChip != System.Int64.MinValue)
        {
            UserInfo.userChip = userChip;
        }

        if (userChip == System.Int64.MinValue)
        {
            UserChipText.text = Helper.FormatChipK(UserInfo.userChip);
            this.UserChip = UserInfo.userChip;
        }
        else
        {
            UserChipText.text = Helper.FormatChipK(userChip);
            this.UserChip = userChip;
        }
    }

    /// <summary>
    /// 인슈어런스 입력액
    /// </summary>
    public void SendInsuranceChip()
    {
        // A pooled chip set is spawned under BetArea and loaded with a fixed 1000 flagged as
        // insurance, then slid to the area's anchor over half a second.
        GameObject chipSetObj = Helper.LoadItem(ITEM.CHIP_SET, BetArea);
        ChipSet chipSet = chipSetObj.GetComponent<ChipSet>();

        chipSet.AddChip(1000, true, false);
        chipSetObj.rectTransform().DOAnchorPos(Vector2.zero, 0.5f);
    }

    /// <summary>
    /// Splits one hand's bet in two. Stack 0 is copied into stacks 1 and 2 (stack 2 skips the
    /// chairs in noBetChairList), and stack 0 is cleared. After 0.3 s, the new stacks slide to y 20
    /// and y -22 while scaling to 0.8. CopySet leaves non-DOUBLE bundles at zero scale, so this
    /// scale tween is what makes them appear. At least three BetChip bundles are needed.
    /// </summary>
    public IEnumerator SplitChipAnimaiton(List<int> noBetChairList)          // 스플릿 애니메이션
    {
        BetChip[1].CopySet(BetChip[0]);
        if (noBetChairList != null)
        {
            BetChip[2].CopySet(BetChip[0], noBetChairList);
        }
        else
        {
            BetChip[2].CopySet(BetChip[0]);
        }
        BetChip[0].Clear();

        yield return new WaitForSeconds(0.3f);

        BetChip[1].gameObject.rectTransform().DOAnchorPosY(20, 0.3f);                              //위쪽 칩 셋 위로 이동
        BetChip[1].gameObject.rectTransform().DOScale(0.8f, 0.3f);
        BetChip[2].gameObject.rectTransform().DOAnchorPosY(-22.0f, 0.3f);                          //아래쪽 칩셋 이동
        BetChip[2].gameObject.rectTransform().DOScale(0.8f, 0.3f);
    }

    /// <summary>
    /// 최대 금액 배팅
    /// </summary>
    public void MaxBetting()
    {
        // Only disables the MAX button; no chips are moved here.
        MAX_Button.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// 카드 리스트 칩 위치로 이동
    /// </summary>
    public IEnumerator MoveBetChipAndPairChipToPlayer()
    {
        for (int i = 0; i < BetChip.Length; i++)
        {
            BetChip[i].MoveChipSetToPlayer();
        }

        PairChip.MoveChipSetToPlayer();

        // The 0.3 s wait only delays a caller that yields on this coroutine. The chip fly tweens
        // run for 0.6 s, so they are still moving when it finishes.
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// 베팅 칩 이동
    /// </summary>
    public void MoveChipToPlayer(int cardIndex)
    {
        // Without a split every bet stack is sent back; after a split only the cardIndex stack is.
        if (!Is_Split)
        for (int i = 0; i < BetChip.Length; i++)
        {
            BetChip[i].MoveChipSetToPlayer();
        }

        // Without a split, the loop above has already sent and emptied every stack, so this call
        // finds BetChip[cardIndex] empty and returns at once. With a split, only this hand's stack
        // is sent.
        BetChip[cardIndex].MoveChipSetToPlayer();

        if (Is_Split)
        {     // 스플릿 한 상태라면
            // After a split, hand 0's double chips are returned from DoubleBetChip_01 and hand 1's
            // from DoubleBetChip_02; any other index returns no double chips.
            if (cardIndex == 0)
            {
                for (int i = 0; i < DoubleBetChip_01.Length; i++)
                {
                    DoubleBetChip_01[i].MoveChipSetToPlayer();
                }
            }
            else if (cardIndex == 1)
            {
                for (int i = 0; i < DoubleBetChip_02.Length; i++)
                {
                    DoubleBetChip_02[i].MoveChipSetToPlayer();
                }
            }
        }
        else
        {            // 스플릿 한 상태가 아니라면
            // Unsplit, only the first set of double bundles is sent back.
            for (int i = 0; i < DoubleBetChip_01.Length; i++)
            {
                DoubleBetChip_01[i].MoveChipSetToPlayer();
            }
        }
    }
}
