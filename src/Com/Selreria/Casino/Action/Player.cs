using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.Action
{
    public class Player
    {
        public long userId;                             // 조각모음 : 유저 고유번호
        public string name;                             // 조각모음 : 유져 이름
        public  int chairNumber;                        // 조각모음 : 유저 자리번호
        public  long userChip;                          // 조각모음 : 유저 보유 칩
        public string imageUrl;                         // 조각모음 : 유저 이미지 URL
        public string cardName = "PLAIN";               // 조각모음 : 유저 카드
        public bool IS_Sit;                             // 조각모음 : 현재 착석하여 앉아 있는지, 테이블뷰에서 보여지는 상태에서는 false
        public bool IS_Turn;                            // 조각모음 : 유저 턴
        public bool IS_Pick;                            // 조각모음 : 카드를 선택했는지 여부
        public bool IS_PickDumpCardEnabled;             // 조각모음 : 버리기 카드 선택이 가능한 상태인가
        public bool IS_PickDump;                        // 조각모음 : 버리기 카드를 선택했는지 여부
        public bool IS_Bet;                             // 조각모음 : 배팅했는지 여부
        public bool IS_Vip;							    // 조각모음 : VIP인지 여부
        public bool IS_Race;						    // 조각모음 : 공사다망인지 여부
        public string pickDumpCard;                     // 조각모음 : 유저 카드 버리기
        private PLAYER_POSITION _position = PLAYER_POSITION.NONE;    // 조각모음 : 유저 현재 위치
        public GameObject UserPanel, MeldPanel, ResultPanel, TotalPointBox;     // 조각모음 : 유저 유저패널, 패널, 점수판, 토탈포인트박스
        public Dictionary<long, Player> TablePlayers;   // 조각모음 : 플레이어 리스트
        public HandCard handCards;                      // 조각모음 : 유저 핸드카드
        private GameAgent GameMaster;                   // 조각모음 : 게임 에이전트
        /// <summary>
        /// 테이블에 보여지는 플레이어 정보를 제공
        /// </summary>
        public Player()
        {
            GameMaster = GameAgent.Instance;
            // Keyed by user id, so each user can hold at most one entry.
            TablePlayers = new Dictionary<long, Player>(); // 조각모음 : Dictionary의 Key:유저 번호, Value: 객체
            handCards = new HandCard();
        }

		#region Property
        /// <summary>
        /// 유저 포지션 속성
        /// </summary>
        public PLAYER_POSITION position // 조각모음 : 플레이어들의 위치를 중앙, 오른쪽, 왼쪽 지정
        {
            get { return _position; }
            // Setting the position rebinds all three panels, so every panel-based property below
            // depends on it. NONE or any other value sets them to null, and those properties then
            // have no root to search from.
            set
            {
                if (value == PLAYER_POSITION.LEFT)
                {
                    UserPanel = GameMaster.LeftUserPanel;
                    ResultPanel = GameMaster.LeftResultPanel;
                    MeldPanel = GameMaster.LeftUserMeldPanel;
                }
                else if (value == PLAYER_POSITION.RIGHT)
                {
                    UserPanel = GameMaster.RightUserPanel;
                    ResultPanel = GameMaster.RightResultPanel;
                    MeldPanel = GameMaster.RightUserMeldPanel;
                }
                else if (value == PLAYER_POSITION.CENTER)
                {
                    UserPanel = GameMaster.CenterUserPanel;
                    ResultPanel = GameMaster.CenterResultPanel;
                    MeldPanel = GameMaster.PlayerMeldPanel;
                }
                else
                {
                    UserPanel = null;
                    ResultPanel = null;
                    MeldPanel = null;
                }
                _position = value;
            }
        }

        /// <summary>
        /// 플레이어 사용자 정보가 보여지는 패널 속성
        /// </summary>
        public GameObject UserProfilePanel  { get { return SelreriaChain.FindChild(UserPanel, "UserProfile_Panel").gameObject; } }

        /// <summary>
        /// 핸드카드 패널 속성
        /// </summary>
        public GameObject HandCardPanel
        {
            get
            {
                // For the local player while seated, the shared hand panel on GameAgent is used
                // instead of the one under this seat's UserPanel.
                return (GameMaster.GetPlayer().IS_Sit && UserInfo.userId == this.userId) ? GameMaster.HandCardPanel : SelreriaChain.FindChild(UserPanel, "HandCard_Panel").gameObject;
            }
        }

        /// <summary>
        /// 유저 사진 속성
        /// </summary>
        public GameObject PlayerImage { get { return SelreriaChain.FindChild(UserProfilePanel, "Player_Image").gameObject; } }

        /// <summary>
        /// 착석 버튼 속성
        /// </summary>
        public GameObject SitButton { get { return SelreriaChain.FindChild(UserProfilePanel, "Sit_Button").gameObject; } }

        /// <summary>
        /// 타이머 패널 속성
        /// </summary>
        public GameObject TimerPanel { get { return SelreriaChain.FindChild(UserProfilePanel, "Timer_Panel").gameObject; } }

        /// <summary>
        /// 상태 패널 속성
        /// </summary>
        public GameObject StatusPanel { get { return SelreriaChain.FindChild(UserProfilePanel, "Status_Panel").gameObject; } }

        /// <summary>
        /// 손패 이미지 속성
        /// </summary>
        public Image HitterImage { get { return SelreriaChain.FindChild(StatusPanel, "Hitter_Image").GetComponent<Image>(); } }

        /// <summary>
        /// 메리 이미지 속성
        /// </summary>
        public Image MeldImage { get { return SelreriaChain.FindChild(StatusPanel, "Meld_Image").GetComponent<Image>(); } }

        /// <summary>
        /// 블락 이미지 속성
        /// </summary>
        public Image BlockImage { get { return SelreriaChain.FindChild(StatusPanel, "Block_Image").GetComponent<Image>(); } }

        /// <summary>
        /// 미션 이미지 속성 // 조각모음 : 미션중인 경우 미션 이미지.
        /// </summary>
        public Image MissionImage { get { return SelreriaChain.FindChild(StatusPanel, "Mission_Image").GetComponent<Image>(); } }

        /// <summary>
        /// 사진 패널 속성
        /// </summary>
        public GameObject PicturePanel { get { return SelreriaChain.FindChild(UserProfilePanel, "Picture_Panel").gameObject; } }

        /// <summary>
        /// 플레이어박스 패널 속성
        /// </summary>
        public GameObject PlayerBoxPanel { get { return SelreriaChain.FindChild(UserProfilePanel, "PlayerBox_Panel").gameObject; } }

        /// <summary>
        /// 유저 이름 속성
        /// </summary>
        public Text UserNameText { get { return SelreriaChain.FindChild(PlayerBoxPanel, "UserName_Text").GetComponent<Text>(); } }

        /// <summary>
        /// 유저 칩 속성
        /// </summary>
        public Text UserChipText { get { return SelreriaChain.FindChild(PlayerBoxPanel, "UserChip_Text").GetComponent<Text>(); } }
        
        /// <summary>
        /// 유저 이미지 속성
        /// </summary>
        public Image UserPicture { get { return SelreriaChain.FindChild(PicturePanel, "Picture_Image").gameObject.GetComponent<Image>(); } }
        
        /// <summary>
        /// 유저 사이드 이미지 속성
        /// </summary>
        public GameObject UserPictureSide { get { return SelreriaChain.FindChild(UserProfilePanel, "PictureSide_Image").gameObject; } }
        
        /// <summary>
        /// 유저 아이디 텍스트 속성
        /// </summary>
        public Text UserIdText { get { return SelreriaChain.FindChild(UserPicture.gameObject, "UserId_Text").gameObject.GetComponent<Text>(); } }

        /// <summary>
        /// 토탈 점수 텍스트 속성
        /// </summary>
        public Text TotalPointText { get { return SelreriaChain.FindChild(ResultPanel, "TotalPoint_Image").FindChild("TotalPoint_Text").GetComponent<Text>(); } }

        /// <summary>
        /// 우승자 이미지 속성
        /// </summary>
        public GameObject WinnerImage { get { return SelreriaChain.FindChild(UserProfilePanel, "Winner_Image").gameObject; } }

        /// <summary>
        /// 왕관 이미지 속성
        /// </summary>
        public GameObject WinnerCrownImage { get { return SelreriaChain.FindChild(UserProfilePanel, "Crown_Image").gameObject; } }
        
        /// <summary>
        /// 칩 승부(WIN,DRAW) 텍스트 이미지 속성
        /// </summary>        
        public Image DrawTextImage { get { return SelreriaChain.FindChild(UserProfilePanel, "DrawText_Image").gameObject.GetComponent<Image>(); } }
        
        /// <summary>
        /// 플레이어 홀드카드 잠금 속성
        /// </summary>
        public GameObject LockPanel { get { return SelreriaChain.FindChild(UserPanel, "Lock_Panel").gameObject; } }

        /// <summary>
        /// 홀드카드 잠금 // 조각모음 : 잠금 표시하기 이미지 넣는 곳
        /// </summary>
        public GameObject LockImage { get { return SelreriaChain.FindChild(LockPanel, "Lock_Image").gameObject; } }

        /// <summary>
        /// 홀드카드 잠금해제 // 조각모음 : 잠금해제 표시하기 이미지 넣는 곳
        /// </summary>
        public GameObject UnLockImage { get { return SelreriaChain.FindChild(LockPanel, "UnLock_Image").gameObject; } }

        /// <summary>
        /// 조각완료 이미지 속성
        /// </summary>
        public GameObject CompleteImage { get { return SelreriaChain.FindChild(UserProfilePanel, "Complete_Image").gameObject; } }

        /// <summary>
        /// 조각미니아이콘 이미지 속성
        /// </summary>
        public Image CompleteIconImage { get { return SelreriaChain.FindChild(UserProfilePanel, "Complete_Image").FindChild("CompleteIcon_Image").gameObject.GetComponent<Image>(); } }

        /// <summary>
        /// 선물 모드 패널 속성
        /// </summary>
        public GameObject GiftPanel { get { return SelreriaChain.FindChild(UserProfilePanel, "Gift_Panel").gameObject; } }

        /// <summary>
        /// VIP
        /// </summary>
        public GameObject VipImage { get { return SelreriaChain.FindChild(UserProfilePanel, "VIP_Panel").gameObject; } }

        /// <summary>
        /// 공사다망 이미지 속성
        /// </summary>
        public GameObject RaceImage { get { return SelreriaChain.FindChild(UserProfilePanel, "Race_Image").gameObject; } }
        #endregion

        #region function
        /// <summary>
        /// 유저 표시하기
        /// </summary>
        /// <param name="bol">true / false</param>
        public void TurnOn(bool bol = true, float turnTime = -1)
        {
            // 타이머 켜기
            if (bol)
            {
                TimerPanel.SetActive(true);
                // A turnTime of -1 or less means the table's default turn time.
                Helper.SetTurnTimerStart(TimerPanel, turnTime > -1 ? turnTime : GameInfo.turnTime, position);
            }
            // 유저 색상 및 변경
            PlayerImage.sprite(Helper.ResourceLoad<Sprite>("Game/player_now"));
            PlayerBoxPanel.sprite(Helper.ResourceLoad<Sprite>("Game/playerbox_now"));
            UserChipText.color = Color.black;

            // Sound, drag setup and dump panel apply only to the local player, and only when the
            // turn starts.
            if (UserInfo.userId == userId && bol)
            {
                // 내 턴이면 경고 사운드
                MasterAgent.Instance.audioAgent.PlayAudio("EC_MyTurn", 1.0f);

                // 무승부가 아니고 기본 턴 시간일 때 턴 ON 처리
                if (!GameInfo.isDraw && turnTime == -1)
                {
                    GameMaster.MyTurnOn();
                }

                // 마지막 덱 카드에 드래그 컴포넌트 붙이기(이미 pick 된 카드는 리턴)
                if (!IS_Pick) GameMaster.LastDeckCardAddDragComponent();

                // UI 관련
                GameMaster.DumpPanel.GetComponent<Image>().enabled = true;
                GameMaster.BackgroundActiveImage.SetActive(true);
            }
        }

        /// <summary>
        /// 유저 숨기기
        /// </summary>
        public void TurnOff()
        {
            // 타이머 끄기
            TimerPanel.SetActive(false);
            Helper.SetTurnTimerStop(TimerPanel);

            // 유저 색상 및 변경
            PlayerImage.sprite(Helper.ResourceLoad<Sprite>("Game/player"));
            PlayerBoxPanel.sprite(Helper.ResourceLoad<Sprite>("Game/playerbox"));
            UserChipText.color = Color.white;

            // The dump panel and background highlight belong to the local player, so other seats
            // stop here.
            if (UserInfo.userId != userId) return;  // 내가 아니면 return;

            // UI
            GameMaster.DumpPanel.GetComponent<Image>().enabled = false;
            GameMaster.BackgroundActiveImage.SetActive(false);
            // Stops any tween still running on the background highlight so it does not go on after
            // the turn ends.
            GameMaster.BackgroundActiveImage.GetComponent<Image>().DOKill();
        }

        /// <summary>
        /// 핸드 표시
        /// </summary>
        public void HitterOn()
        {
            HitterImage.sprite = Helper.ResourceLoad<Sprite>("Game/player_hitter_on");
        }

        /// <summary>
        /// 핸드 숨기기
        /// </summary>
        public void HitterOff()
        {
            HitterImage.sprite = Helper.ResourceLoad<Sprite>("Game/player_hitter");
        }

        /// <summary>
        /// 멜드 표시
        /// </summary>
        public void MeldOn()
        {
            MeldImage.sprite = Helper.ResourceLoad<Sprite>("Game/player_meld_on");
        }

        /// <summary>
        /// 멜드 숨기기
        /// </summary>
        public void MeldOff()
        {
            MeldImage.sprite = Helper.ResourceLoad<Sprite>("Game/player_meld");
        }

        /// <summary>
        /// 블락 표시
        /// </summary>
        public void BlockOn()
        {
            MasterAgent.Instance.audioAgent.PlayAudio("EC_Block", 1.0f);

            BlockImage.sprite = Helper.ResourceLoad<Sprite>("Game/player_block_on");
        }

        /// <summary>
        /// 블락 숨기기
        /// </summary>
        public void BlockOff()
        {
            BlockImage.sprite = Helper.ResourceLoad<Sprite>("Game/player_block");
        }

        /// <summary>
        /// 미션 표시
        /// </summary>
        public void MissionON()
        {
            MissionImage.sprite = Helper.ResourceLoad<Sprite>("Game/mis_player_mission_on");
        }

        /// <summary>
        /// 미션 숨기기
        /// </summary>
        public void MissionOff()
        {
            MissionImage.sprite = Helper.ResourceLoad<Sprite>("Game/mis_player_mission");
        }

        /// <summary>
        /// 미션 모드 여부에 따라 미션 이미지 표시
        /// </summary>
        public void SetMissionImage()
        {
            if(GameInfo.isMission)
            {
                MissionImage.gameObject.SetActive(true);
            }
            else
            {
                MissionImage.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 플레이어 패널 초기화
        /// </summary>
        public void PlayerInit()
        {
            // 공통초기화 부분
            SitButton.SetActive(false);
            TimerPanel.SetActive(false);
            PlayerImage.SetActive(true);
            StatusPanel.SetActive(true);
            PicturePanel.SetActive(true);
            UserPictureSide.SetActive(true);
            PlayerBoxPanel.SetActive(true);
            UserNameText.text = name;
            UserChipText.text = Helper.FormatComma(userChip);
            // The badges follow IS_Vip and IS_Race as they are when this runs; changing the flags
            // later does not update them.
            VipImage.SetActive(IS_Vip);
            RaceImage.SetActive(IS_Race);
            SetMissionImage();
        }

        /// <summary>
        /// 테이블에 보여지는 플레이어 이미지 설정
        /// </summary>
        /// <param name="tablePlayer">tablePlayer</param>
        public void SetTablePlayerPanelInfo(Player tablePlayer)
        {
            if (!IS_Sit)
            {
                // A viewer who is not seated sees everyone by raw chair number, so chair numbers
                // must match the PLAYER_POSITION enum values.
                tablePlayer.position = (PLAYER_POSITION)tablePlayer.chairNumber;
            }
            else if (IS_Sit)
            {
                // When seated, this player is assumed to be CENTER, and each other seat is placed
                // relative to it: the next chair clockwise (1->2, 2->3, 3->1) goes LEFT, the
                // remaining one goes RIGHT. Any chairNumber outside 1 to 3 leaves
                // tablePlayer.position unchanged.
                switch (chairNumber)
                {
                    case 1: 
                        // Seat 1 sees seat 2 on the left and seat 3 on the right.
                        tablePlayer.position = tablePlayer.chairNumber == 2 ? PLAYER_POSITION.LEFT : PLAYER_POSITION.RIGHT;
                        break;
                    case 2: 
                        tablePlayer.position = tablePlayer.chairNumber == 3 ? PLAYER_POSITION.LEFT : PLAYER_POSITION.RIGHT;
                        break;
                    case 3: 
                        tablePlayer.position = tablePlayer.chairNumber == 1 ? PLAYER_POSITION.LEFT : PLAYER_POSITION.RIGHT;
                        break;
                }
            }
        }

        /// <summary>
        /// 자리번호로 테이블에 보여지는 플레이어 정보를 가져옴
        /// </summary>
        /// <param name="_chairNumber">_chairNumber</param>
        public Player GetTablePlayer(int _chairNumber)
        {
            foreach (var tablePlayer in TablePlayers)
            {
                // Null entries in TablePlayers are skipped; if no chair matches, the result is
                // null.
                if (tablePlayer.Value == null) continue;
                if (tablePlayer.Value.chairNumber == _chairNumber) return tablePlayer.Value;
            }
            return null;
        }

        /// <summary>
        /// 유저 번호로 테이블에 보여지는 플레이어 정보를 가져옴
        /// </summary>
        /// <param name="userId">userId</param>
        public Player GetTablePlayer(long userId)
        {
            // Throws KeyNotFoundException for an id that is not at the table, unlike the
            // chair-number lookup, which returns null.
            return TablePlayers[userId];
        }

        /// <summary>
        /// 전역변수 handCards에 넣은 카드들의 점수를 계산함, UI의 Text 값을 변경해줌
        /// </summary>
        public void SetCardTotal()
        {
            int _cardTotal = 0;
            // Cards in a triple or a run add nothing; every other card adds its score. An empty
            // hand shows "SCORE : 0".
            foreach (KeyValuePair<string, Card> card in handCards.cards)
            {
                // Looked up again by key, so this gives the same Card as card.Value.
                Card _card = handCards.cards[card.Key];                
                if (this.IsTriple(_card) || this.IsStraight(_card)) continue;
                _cardTotal += _card.score;
            }
            GameMaster.ScoreText.text = "SCORE : " + _cardTotal.ToString();
        }

        /// <summary>
        /// 전달받은 점수 합계를 UI의 Text에 표시함
        /// </summary>
        public void SetCardTotal(int total)
        {
            GameMaster.ScoreText.text = "SCORE : " + total.ToString();
        }

        /// <summary>
        /// 스트레이트 카드인지?
        /// </summary>
        private bool IsStraight(Card card)
        {
            // Builds the three runs of three that include this card (card first, middle or last)
            // as space-separated names; GetInsertCard supplies the names of the neighbouring
            // ranks.
            string rank1 = card.name + " " + card.GetInsertCard(card.rank + 1) + " " + card.GetInsertCard(card.rank + 2);
            string rank2 = card.GetInsertCard(card.rank - 1) + " " + card.name + " " + card.GetInsertCard(card.rank + 1);
            string rank3 = card.GetInsertCard(card.rank - 2) + " " + card.GetInsertCard(card.rank - 1) + " " + card.name;

            // Only cards of the same suit can complete a run. Each such card's name is erased from
            // all three strings, so a string left blank means every card of that run is in hand.
            foreach (KeyValuePair<string, Card> keyValue in handCards.cards)
            {
                if (card.suit != keyValue.Value.suit) continue;
                rank1 = rank1.Replace(keyValue.Value.name, string.Empty);
                rank2 = rank2.Replace(keyValue.Value.name, string.Empty);
                rank3 = rank3.Replace(keyValue.Value.name, string.Empty);
            }

            // Trim is needed because the separating spaces survive the Replace calls; a run of
            // three, e.g. 4-5-6 of one suit, leaves "  " for every one of its members, so all
            // three count as part of a run.
            if (string.IsNullOrEmpty(rank1.Trim()) || string.IsNullOrEmpty(rank2.Trim()) || string.IsNullOrEmpty(rank3.Trim())) return true;

            return false;
        }

        /// <summary>
        /// 트리플 카드인지?
        /// </summary>
        private bool IsTriple(Card card)
        {
            // Counts other-suit cards of the same rank; two of them plus this card make a triple.
            // The card itself never counts because its own suit is skipped, and a fourth match is
            // never needed.
            int _count = 0;
            foreach (KeyValuePair<string, Card> _card in handCards.cards)
            {
                Card _getCard = handCards.cards[_card.Key];
                if (_getCard.suit == card.suit) continue;

                if (_getCard.rank == card.rank)
                {
                    _count++;

                    if (_count == 2) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 마지막 카드 오브젝트 리턴.
        /// </summary>
        public GameObject GetLastHandCard()
        {
            Button[] _buttons = this.HandCardPanel.GetComponentsInChildren<Button>();
            // Assumes at least one hand card; an empty panel makes the index -1 and throws.
            return _buttons[_buttons.Length - 1].gameObject;
        }

        /// <summary>
        /// 카드개수 숨기기
        /// </summary>
        public void SetHandCardCount(bool isActive = true)
        {
            Button[] _buttons = this.HandCardPanel.GetComponentsInChildren<Button>();
            // The count label is on the last card only; an empty panel is left untouched.
            if (_buttons.Length > 0)
            {
                SelreriaChain.SetActive(SelreriaChain.FindChild(_buttons[_buttons.Length - 1].gameObject, "Text"), isActive);
            }
        }

        /// <summary>
        /// 핸드카드 좌표
        /// </summary>
        public Vector2 HandCardPosition
        {
            get
            {
                float x, y;
                // Hand cards lay out in two rows with 13 units per card. With 7 or fewer cards the
                // row starts at x 25, y 15, so 3 cards give x 51. With more cards the lower row at
                // y -10 starts at 31.5, so 9 cards give 31.5 + 13 * 1 = 44.5.
                if (this.CardCount > 7)
                {
                    x = 31.5f + 13 * (this.CardCount - 1 - 7);
                    y = -10f;
                }
                else
                {
                    x = 25f + 13 * (this.CardCount - 1);
                    y = 15f;
                }
                return new Vector2(x, y);
            }
        }
        
        /// <summary>
        /// 핸드카드 갯수
        /// </summary>
        public int CardCount
        {
            get
            {
                // Counts Button children, so every hand card must carry a Button and no other
                // Button may sit under the panel.
                return this.HandCardPanel.GetComponentsInChildren<Button>().Length;
            }
        }

        /// <summary>
        /// 플레이어 칩 셋팅
        /// </summary>
        /// <param name="chip"></param>
        public void SetChip(long chip)
        {
             // A player with no seat panel gets no chip change at all, and the local UserInfo
             // balance is left unchanged too.
             if(UserPanel == null) return;

            if (userId == UserInfo.userId)
            {
                UserInfo.userChip += chip;
            }
            // The new balance is taken from the shown text plus chip rather than from userChip,
            // and userChip is then read back from that text, so the label is the source of truth.
            // With "1,000" shown and chip -250, both become 750.
            UserChipText.text = Helper.FormatComma(Helper.ToNumber<long>(UserChipText.text) + chip);
            userChip = Helper.ToNumber<long>(UserChipText.text);
            var chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", this.UserChipText.gameObject);

            // Losses show in red with the sign that FormatComma already gives; gains get an
            // explicit "+" in blue. Zero counts as a gain and shows "+0".
            if (chip < 0)
            {
                chipPrefab.GetComponent<Text>().text = Helper.FormatComma(chip);
                chipPrefab.GetComponent<Outline>().effectColor = Color.red;
            }
            else
            {
                chipPrefab.GetComponent<Text>().text = "+" + Helper.FormatComma(chip);
                chipPrefab.GetComponent<Outline>().effectColor = Color.blue;
            }
            // The floating label rises to (0, 50) over 2 seconds and is then destroyed, so each
            // call makes and removes its own particle.
            SelreriaChain.rectTransform(chipPrefab).DOAnchorPos(new Vector2(0, 50), 2).OnComplete(() =>
            {
                UnityEngine.Object.Destroy(chipPrefab);
            });
        }

        #endregion
    }
}
