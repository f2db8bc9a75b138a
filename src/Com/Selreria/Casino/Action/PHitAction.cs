/*
 * Turns the server's reply to a blackjack hit into table updates and animations. Action ignores
 * the reply while the play-now panel is open, and on failure only reports the status code. On
 * success it refreshes chip counts and branches on the card state string: a stay shows only the
 * points, a surrender runs the chip-splitting animation, and every other state sets and reveals
 * the new card, adding a double, bust or win animation as needed. Unless the state is WAIT, the
 * chair's turn is switched off and TurnAnimation runs after a delay, either starting the dealer's
 * draw or passing the turn to the next chair. The coroutines share state through the PGameInfo
 * flags and through Chair fields such as CardIndex and the double-bet counters.
 */
using System.Collections;
using System.Collections.Generic;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    /// <summary>
    /// Everything starts in Action, and each other member is a coroutine that Action or another
    /// coroutine launches on a master object.
    /// </summary>
    public class PHitAction : BaseAction
    {
        public override void Action(BaseMessage message)
        {
            // 블랙잭 죽는 에러 때문에 Refresh Start() 부터 방어
            if (PGameMaster.PlayNowPanel.activeSelf) return;

            base.Action(message);
            // The cast uses "as", so a message of another type gives a null res, and the first
            // member access below throws.
            var res = message as PRES_Hit;


            // On failure only the UI changes and the method returns. PHIS2 and PHIS4 also restore
            // controls for the local user, and a code not listed here returns without any message.
            if (res.isSuccess == false)
            {
                if (res.serverStatus == "PHIS1")
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 힛 할 수 없음";
                }
                else if (res.serverStatus == "PHIS2")
                {
                    // Only the player who sent the hit sees the notice and gets the play buttons
                    // back; other clients only log.
                    if (res.userId == UserInfo.userId)
                    {
                        PGameMaster.NoticeText.ShowNotice(ScriptLocalization.Get("modal.notEnoughChips", false, 0));
                        PGameMaster.PlayButtonON();
                    }
                    PGameMaster.Log_Text.text = res.serverStatus + ": 게임상태가 유효하지 않음";
                }
                else if (res.serverStatus == "PHIS3")
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ":  턴 상태가 아님";
                }
                else if (res.serverStatus == "PHIS4")
                {
                    // For the local user, the double button becomes clickable again after the hit
                    // is refused.
                    if (res.userId == UserInfo.userId)
                    {
                        PGameMaster.DoubleButton.interactable = true;
                    }
                    PGameMaster.Log_Text.text = res.serverStatus + ": 더 이상 힛 할 수 없음";
                }
                else if (res.serverStatus == "PHIS7")
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 유저정보 찾을 수 없음";
                }
                else if (res.serverStatus == "PHIS8")
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ":  서버 오류";
                }
                return;
            }
            // TurnAnimation reads res.isDealerTurn directly, not this flag.
            if (res.isDealerTurn)
            {
                // 딜러턴
                PGameInfo.Is_DealerTurnTime = true;
            }

            // The chair that hit, found by the server's chair number; CardIndex on it selects the
            // hand being played.
            var chair = PGameMaster.GetChair(res.chairNumber);
            // Delay before TurnAnimation. Every branch below also sets it to 2, so the turn
            // hand-off always waits 2 seconds after the reply.
            float turnAnimationTime = 2f;

            // The chip list may be null. A user without a main chair on this client is skipped.
            if (res.userChipList != null)
            {
                for (int i = 0; i < res.userChipList.Count; i++)
                {
                    var mainChair = PGameMaster.GetUserMainChair(res.userChipList[i].userId);
                    if (mainChair != null)
                    {
                        mainChair.RefreshChip(res.userChipList[i].userChip);
                    }
                }
            }


            // 상태에 따른 처리
            if (res.cardState == P_CARD_RESULT.STAY.ToString())
            {
                // IDLE이면 점수만 띄우기
                chair.Card[chair.CardIndex].SetCardPoint(res.cardPoint);
            }
            else if(res.cardState == P_CARD_RESULT.SURREND.ToString())
            {
                // SURREND
                GameMaster.StartCoroutine(SurrenderAnimation(res, chair));
            }
            else
            {
                // For a double, the chip animation starts before the cards are set. It receives
                // the current CardIndex as the bet stack index, and it starts WinAnimation itself
                // on a WIN.
                if (res.hitType == P_HIT_TYPE.DOUBLE)
                {
                    // 더블
                    Master.StartCoroutine(DoubleBetAnimation(res, chair, chair.CardIndex));
                    turnAnimationTime = 2f;
                }

                // UI 세팅
                string[] cards = res.cards.Split(',');
                // Enum.Parse throws if cardState is not a P_CARD_RESULT name. res.cards is
                // comma-separated, and the last entry is the card revealed next, e.g. "a,b,c"
                // gives three cards and reveals c.
                chair.SetCard(chair.CardIndex, cards, res.cardPoint, (P_CARD_RESULT)System.Enum.Parse(typeof(P_CARD_RESULT), res.cardState));
                
                // card 애니메이션
                PGameMaster.StartCoroutine(chair.ShowCard(cards[cards.Length - 1]));

                // WAIT means the same hand can act again. Returning here skips SetChairTurnOFF and
                // TurnAnimation, so the chair keeps its turn.
                if (res.cardState == P_CARD_RESULT.WAIT.ToString())
                {
                    if (res.userId == UserInfo.userId)
                    {
                        // After a hit, surrender is turned off while split and double follow the
                        // reply.
                        PGameInfo.Is_SplitON = res.nextUserIsSplit;
                        PGameInfo.Is_DoubleON = res.nextUserIsDouble;
                        PGameInfo.Is_SurrenderON = false;

                        // The buttons come on 0.3 s later through the PlayButtonON coroutine.
                        Master.StartCoroutine(PlayButtonON(chair, res.isDoublePossible));
                    }
                    return;
                }
                else if (res.cardState == P_CARD_RESULT.BUST.ToString())
                {
                    // The bust sound plays 0.5 s later, while the chips for this chair and hand
                    // index go to the dealer straight away.
                    Master.StartCoroutine(BustSound());
                    
                    PGameMaster.DealerTakeChipFromLoser(res.chairNumber, res.cardInfoIndex, false);
                    turnAnimationTime = 2f;
                }
                else if (res.hitType != P_HIT_TYPE.DOUBLE)
                {
                    // Reached only on a normal hit with a final state that is neither STAY,
                    // SURREND, WAIT nor BUST. A doubled hand's win is handled inside
                    // DoubleBetAnimation.
                    Master.StartCoroutine(WinAnimation(res, chair));
                    turnAnimationTime = 2f;
                }
            }

            // The turn indicator is cleared now, and the hand-off to the next chair or the dealer
            // waits turnAnimationTime.
            PGameMaster.SetChairTurnOFF();
            Master.StartCoroutine(TurnAnimation(res, chair, turnAnimationTime));

        }
        /// <summary>
        /// Increments the double counter for the hand: CardIndex 2 uses counter 2 and any other
        /// index uses counter 1. A copy of the bet chips flies 0.3 s to slot res.doubleBetIndex,
        /// then the real double stack is filled from the bet stack and the copy is removed 0.1 s
        /// later. Last, the state decides whether to re-enable buttons or start WinAnimation.
        /// </summary>
        IEnumerator DoubleBetAnimation(PRES_Hit res, Chair chair, int betChipIdx)
        {
            if (chair.CardIndex == 2)
            {
                chair.DoubleBetIndex_2 += 1;
            }
            else
            {
                chair.DoubleBetIndex_1 += 1;
            }

            // Hand indexes 0 and 1 both use the first double area set, and index 2 uses the
            // second. Any other index skips the chip movement but still runs the state check at
            // the end.
            if (betChipIdx == 0 || betChipIdx == 1)
            {
                Dictionary<int, ChipSet> Dic = new Dictionary<int, ChipSet>();
                if (res.betChipInfo != null)
                {
                    for (int i = 0; i < res.betChipInfo.Count; i++)
                    {
                        int chairNum = 0;
                        // The local user's seats are keyed by the number from
                        // ChangeMainChairNumber, others by their own chair number. Dictionary.Add
                        // throws if two entries give the same key.
                        if (PGameMaster.IsMyChair(res.betChipInfo[i].chairNumber))
                        {
                            chairNum = Helper.ChangeMainChairNumber(res.betChipInfo[i].chairNumber);
                        }
                        else
                        {
                            chairNum = res.betChipInfo[i].chairNumber;
                        }
                        ChipSet chip = new ChipSet
                        {
                            ChipValue = res.betChipInfo[i].betChip,
                        };
                        Dic.Add(chairNum, chip);
                    }
                }
                GameObject copyChipBundle = chair.BetChip[betChipIdx].CopyDicChipBundle(Dic, chair.BetArea, false, false);
                // doubleBetIndex picks the slot inside the area array and must be within its
                // bounds.
                copyChipBundle.SetParent(chair.DoubleBetArea_01[res.doubleBetIndex]);
                copyChipBundle.rectTransform().DOAnchorPos(Vector2.zero, 0.3f);
                copyChipBundle.rectTransform().DOScale(Helper.DOUBLE_CHIP_SIZE, 0.3f);
                yield return new WaitForSeconds(0.3f);
                // Filled after the copy's 0.3 s move has ended. The copy then stays on screen
                // another 0.1 s before it is returned.
                chair.DoubleBetChip_01[res.doubleBetIndex].CopySet(chair.BetChip[betChipIdx], Dic);
                yield return new WaitForSeconds(0.1f);
                Helper.RemoveItem(ITEM.CHIP_BUNDLE, copyChipBundle);
            }
            else if (betChipIdx == 2)
            {
                // Same steps as the branch above, but with the second hand's double area and
                // stacks.
                Dictionary<int, ChipSet> Dic = new Dictionary<int, ChipSet>();
                if (res.betChipInfo != null)
                {
                    for (int i = 0; i < res.betChipInfo.Count; i++)
                    {
                        int chairNum = 0;
                        if (PGameMaster.IsMyChair(res.betChipInfo[i].chairNumber))
                        {
                            chairNum = Helper.ChangeMainChairNumber(res.betChipInfo[i].chairNumber);
                        }
                        else
                        {
                            chairNum = res.betChipInfo[i].chairNumber;
                        }
                        ChipSet chip = new ChipSet
                        {
                            ChipValue = res.betChipInfo[i].betChip,
                        };
                        Dic.Add(chairNum, chip);
                    }
                }
                GameObject copyChipBundle = chair.BetChip[betChipIdx].CopyDicChipBundle(Dic, chair.BetArea, false, false);
                // doubleBetIndex picks the slot in the second area array, so it must be within its
                // bounds.
                copyChipBundle.SetParent(chair.DoubleBetArea_02[res.doubleBetIndex]);
                copyChipBundle.rectTransform().DOAnchorPos(Vector2.zero, 0.3f);
                copyChipBundle.rectTransform().DOScale(Helper.DOUBLE_CHIP_SIZE, 0.3f);
                yield return new WaitForSeconds(0.3f);
                chair.DoubleBetChip_02[res.doubleBetIndex].CopySet(chair.BetChip[betChipIdx], Dic);
                yield return new WaitForSeconds(0.1f);
                Helper.RemoveItem(ITEM.CHIP_BUNDLE, copyChipBundle);
            }

            // Runs about 0.4 s after Action returned, when a double stack was moved. For WAIT,
            // Action has already set these flags, and here they are set again with Is_DoubleON
            // taken from isDoublePossible.
            if (res.cardState == P_CARD_RESULT.WAIT.ToString())
            {
                if (res.userId == UserInfo.userId)
                {
                    PGameInfo.Is_SplitON = res.nextUserIsSplit;
                    PGameInfo.Is_DoubleON = res.isDoublePossible;
                    PGameInfo.Is_SurrenderON = false;

                    Master.StartCoroutine(PlayButtonON(chair, res.isDoublePossible));
                }
                yield break;
            }
            else if (res.cardState == P_CARD_RESULT.WIN.ToString())
            {
                // Only WIN starts the payout here. BUST is handled in Action, and other states do
                // nothing in this coroutine.
                Master.StartCoroutine(WinAnimation(res, chair));
            }
        }

        /// <summary>
        /// Repeats Action's card setup for the current hand after a 0.5 s delay; the last split
        /// entry is animated as the new card.
        /// </summary>
        IEnumerator SetCard(PRES_Hit res, Chair chair)
        {
            yield return new WaitForSeconds(0.5f);

            string[] cards = res.cards.Split(',');
            chair.SetCard(chair.CardIndex, cards, res.cardPoint, (P_CARD_RESULT)System.Enum.Parse(typeof(P_CARD_RESULT), res.cardState));

            // card 애니메이션
            PGameMaster.StartCoroutine(chair.ShowCard(cards[cards.Length - 1]));
        }

        /// <summary>
        /// Waits waitTime, then either plays out the dealer's cards or passes the turn. When it is
        /// the local user's turn, it sets the split, double and surrender flags and re-enables
        /// buttons. In both cases PlayingChairNumber and the next chair's turn indicator are
        /// updated.
        /// </summary>
        IEnumerator TurnAnimation(PRES_Hit res, Chair chair, float waitTime = 1f)
        {
            yield return new WaitForSeconds(waitTime);
            if (res.isDealerTurn)
            {
                // 버튼 더이상 클릭 하지 않게
                PGameMaster.PlayButtonsOFF();

                // 딜러턴
                string[] cards = res.dealerCards.Split(',');
                // The first dealer card is skipped, e.g. "a,b,c" yields [b, c].
                List<string> arrSendNowDealerCard = new List<string>();
                for (int i = 1; i < cards.Length; i++)
                {
                    arrSendNowDealerCard.Add(cards[i]);
                }

                // 셔플 카드 수
                PGameMaster.ShoeCountText.text = (res.shoeCardCount + arrSendNowDealerCard.Count + 1).ToString();

                // The dealer points are copied unchanged, entry by entry.
                string[] roundCardPoint = res.dealerCardPoint.Split(',');
                List<string> arrRoundCardPoint = new List<string>();
                for (int i = 0; i < roundCardPoint.Length; i++)
                {
                    arrRoundCardPoint.Add(roundCardPoint[i]);
                }

                // Both calls receive the same two lists in this order.
                PGameMaster.SetDealerCard(arrSendNowDealerCard, arrRoundCardPoint);
                PGameMaster.GetDealerCard(arrSendNowDealerCard, arrRoundCardPoint);
            }
            else
            {
                // A zero next user or chair means no hand-off. It only logs, and the turn
                // indicators cleared in Action stay off.
                if (res.nextUserId == 0 || res.nextChairNumber == 0) { 
                    Debug.Log("res.nextUserId == 0 || res.nextChairNumber == 0");
                    yield break; 
                }

                // 다음 유저가 나 라면
                if (res.nextUserId == UserInfo.userId)
                {
                    // 내턴
                    MasterAgent.Instance.audioAgent.PlayAudio("EC_MyTurn", 1f);

                    PGameInfo.Is_SplitON = res.nextUserIsSplit;
                    PGameInfo.Is_DoubleON = res.nextUserIsDouble;

                    // Surrender is allowed only when no insurance is set and the turn moves to a
                    // different chair. Staying on the same chair, such as a second split hand,
                    // turns it off.
                    if (!PGameInfo.Is_Insurance && PGameInfo.PlayingChairNumber != res.nextChairNumber)
                    {
                        PGameInfo.Is_SurrenderON = true;
                    }
                    else
                    {
                        PGameInfo.Is_SurrenderON = false;
                    }

                    if (PGameInfo.PlayingChairNumber == res.nextChairNumber)
                    {
                        // The same chair keeps playing. If split, it moves to the hand after
                        // cardInfoIndex (e.g. 1 gives 2); otherwise it uses hand 0.
                        chair.CardIndex = chair.Is_Split ? res.cardInfoIndex + 1 : 0;
                        Master.StartCoroutine(PlayButtonON(chair, res.nextUserIsDouble));
                    }
                    else
                    {
                        Chair nextChair = PGameMaster.GetChair(res.nextChairNumber);
                        Debug.Log("<color=red>================================================================== </color>");
                        Debug.Log("<color=red>nextChair.DoubleBetIndex_1 : " + nextChair.DoubleBetIndex_1 + "</color>");
                        Debug.Log("<color=red>nextChair.DoubleBetIndex_2 : " + nextChair.DoubleBetIndex_2 + "</color>");
                        Debug.Log("<color=red>================================================================== </color>");
                        // A new chair of the local user starts with both double counters at zero
                        // before its buttons come on.
                        nextChair.DoubleBetIndex_1 = 0;
                        nextChair.DoubleBetIndex_2 = 0;
                        Master.StartCoroutine(PlayButtonON(nextChair, res.nextUserIsDouble));
                    }

                    // Must come after the comparisons above, which read the previous playing chair
                    // number.
                    PGameInfo.PlayingChairNumber = res.nextChairNumber;
                    PGameMaster.GetChair(res.nextChairNumber).TurnON(-1, int.MinValue);
                }
                // 다음턴이 다른사람 이라면 => 다른사람 턴 애니메이션
                else
                {
                    // Another player's turn: the local buttons go off, and the next chair's hand
                    // index is set the same way, without resetting its double counters.
                    PGameMaster.PlayButtonsOFF();

                    Chair nextChair = PGameMaster.GetChair(res.nextChairNumber);
                    PGameInfo.PlayingChairNumber = res.nextChairNumber;
                    nextChair.CardIndex = nextChair.Is_Split ? res.cardInfoIndex + 1 : 0;
                    PGameMaster.GetChair(res.nextChairNumber).TurnON(-1, int.MinValue);
                }
            }
        }
        /// <summary>
        /// Builds the chip map keyed like DoubleBetAnimation and makes two copies of the current
        /// hand's bet with the third argument true. After 0.5 s one copy moves to the dealer and,
        /// 0.1 s later, the other moves to the player's chip area. Each copy is removed when its
        /// 0.6 s tween completes.
        /// </summary>
        IEnumerator SurrenderAnimation(PRES_Hit res, Chair chair)
        {
            var Dic = new Dictionary<int, ChipSet>();
            int chairNum = 0;
            if (res.betChipInfo != null)
            {
                for (int i = 0; i < res.betChipInfo.Count; i++)
                {
                    if (PGameMaster.IsMyChair(res.betChipInfo[i].chairNumber))
                    {
                        chairNum = Helper.ChangeMainChairNumber(res.betChipInfo[i].chairNumber);
                    }
                    else
                    {
                        chairNum = res.betChipInfo[i].chairNumber;
                    }
                    ChipSet chip = new ChipSet
                    {
                        ChipValue = res.betChipInfo[i].betChip,
                    };
                    Dic.Add(chairNum, chip);
                }
            }
            GameObject halfChipBundle_toDealer = chair.BetChip[chair.CardIndex].CopyDicChipBundle(Dic, chair.BetArea, true, false);
            GameObject halfChipBundle_toPlayer = chair.BetChip[chair.CardIndex].CopyDicChipBundle(Dic, chair.BetArea, true, false);
            yield return new WaitForSeconds(0.5f);
            halfChipBundle_toDealer.SetParent(PGameMaster.DealerChipArea);
            halfChipBundle_toDealer.rectTransform().DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() =>
            {
                Helper.RemoveItem(ITEM.CHIP_BUNDLE, halfChipBundle_toDealer);
            });

            yield return new WaitForSeconds(0.1f);
            MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring", 1f);
            halfChipBundle_toPlayer.SetParent(chair.ChipArea);
            halfChipBundle_toPlayer.rectTransform().DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() =>
            {
                Helper.RemoveItem(ITEM.CHIP_BUNDLE, halfChipBundle_toPlayer);
            });


            // Userchip update
            chair.UserChip = res.userChip;
        }

        /// <summary>
        /// After 0.5 s it builds one payout map for the main bets and up to three maps for double
        /// bets, all taken from betChipInfo. Copies of the dealer's chips fly to the matching
        /// stacks, and each is merged in when its tween completes. After 0.6 s every stack of the
        /// hand is moved to the player.
        /// </summary>
        IEnumerator WinAnimation(PRES_Hit res, Chair chair)
        {
            yield return new WaitForSeconds(0.5f);

            if (res.betChipInfo == null)
            {
                yield break;
            }

            var Dic = new Dictionary<int, ChipSet>();
            var doubleDic_01 = new Dictionary<int, ChipSet>();
            var doubleDic_02 = new Dictionary<int, ChipSet>();
            var doubleDic_03 = new Dictionary<int, ChipSet>();
            for (int i = 0; i < res.betChipInfo.Count; i++)
            {
                ChipSet chip = new ChipSet
                {
                    ChipValue = res.betChipInfo[i].betChip,
                };
                // For another player's seat the key is this chair's ChairNumber, so GetChair must
                // find the seat.
                Chair targetChair = PGameMaster.GetChair(res.betChipInfo[i].chairNumber);
                int chairNum = 0;
                if (PGameMaster.IsMyChair(res.betChipInfo[i].chairNumber))
                {
                    chairNum = Helper.ChangeMainChairNumber(res.betChipInfo[i].chairNumber);
                }
                else
                {
                    chairNum = targetChair.ChairNumber;
                }

                Debug.Log("=======> chairNum : " + chairNum);
                Dic.Add(chairNum, chip);

                // Entries are spread by position. For example, a doubleChipList of [a, b] fills
                // the first two double maps and leaves the third empty, and entries after index 2
                // are ignored.
                if (res.betChipInfo[i].doubleChipList != null && res.betChipInfo[i].doubleChipList.Count != 0)
                {
                    for (int j = 0; j < res.betChipInfo[i].doubleChipList.Count; j++)
                    {
                        if (j == 0)
                        {
                            ChipSet dChip_01 = new ChipSet
                            {
                                ChipValue = res.betChipInfo[i].doubleChipList[0],
                            };
                            doubleDic_01.Add(chairNum, dChip_01);
                        }
                        else if (j == 1)
                        {
                            ChipSet dChip_02 = new ChipSet
                            {
                                ChipValue = res.betChipInfo[i].doubleChipList[1],
                            };
                            doubleDic_02.Add(chairNum, dChip_02);
                        }
                        else if (j == 2)
                        {
                            ChipSet dChip_03 = new ChipSet
                            {
                                ChipValue = res.betChipInfo[i].doubleChipList[2],
                            };
                            doubleDic_03.Add(chairNum, dChip_03);
                        }
                    }
                }
            }

            // Each of the four bundles is checked for null before it is moved.
            GameObject betChipBundle = PGameMaster.DealerChip.CopyDicChipBundle(Dic, PGameMaster.DealerChipArea, false, false);
            GameObject doubleChipBundle_01 = PGameMaster.DealerChip.CopyDicChipBundle(doubleDic_01, PGameMaster.DealerChipArea, false, false);
            GameObject doubleChipBundle_02 = PGameMaster.DealerChip.CopyDicChipBundle(doubleDic_02, PGameMaster.DealerChipArea, false, false);
            GameObject doubleChipBundle_03 = PGameMaster.DealerChip.CopyDicChipBundle(doubleDic_03, PGameMaster.DealerChipArea, false, false);

            if (betChipBundle != null)
            {
                // A split hand receives the chips on its own bet stack, scaled down. An unsplit
                // hand receives them in the bet area, merged into BetChip[0].
                if (chair.Is_Split)
                {
                    MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring", 1f);
                    betChipBundle.SetParent(chair.BetChip[chair.CardIndex].gameObject);
                    betChipBundle.rectTransform().DOScale(Helper.SPLIT_CHIP_SCALE, 0.6f);
                    betChipBundle.rectTransform().DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() =>
                    {
                        chair.BetChip[chair.CardIndex].AddChipBundle(Dic, false);
                        Helper.RemoveItem(ITEM.CHIP_BUNDLE, betChipBundle);
                    });
                }
                else
                {
                    MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring", 1f);
                    betChipBundle.SetParent(chair.BetArea);
                    betChipBundle.rectTransform().DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() =>
                    {
                        chair.BetChip[0].AddChipBundle(Dic, false);
                        Helper.RemoveItem(ITEM.CHIP_BUNDLE, betChipBundle);
                    });
                }
            }

            ChipBundle[] doubleBetChip = null;
            GameObject[] doubleArea = null;
            // On a split, CardIndex 1 uses the first double set and any other index uses the
            // second. An unsplit hand always uses the first.
            if (chair.Is_Split)
            {
                if (chair.CardIndex == 1)
                {
                    doubleBetChip = chair.DoubleBetChip_01;
                    doubleArea = chair.DoubleBetArea_01;
                }
                else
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
                MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring", 1f);
                // Double bundles 1 to 3 go to slots 0 to 2 of the chosen area and stack arrays.
                // Only the first of them plays the chip sound.
                doubleChipBundle_01.SetParent(doubleArea[0]);
                doubleChipBundle_01.rectTransform().DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() =>
                {
                    doubleBetChip[0].AddChipBundle(doubleDic_01, false);
                    Helper.RemoveItem(ITEM.CHIP_BUNDLE, doubleChipBundle_01);
                });
            }
            if (doubleChipBundle_02 != null)
            {
                doubleChipBundle_02.SetParent(doubleArea[1]);
                doubleChipBundle_02.rectTransform().DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() =>
                {
                    doubleBetChip[1].AddChipBundle(doubleDic_02, false);
                    Helper.RemoveItem(ITEM.CHIP_BUNDLE, doubleChipBundle_02);
                });
            }
            if (doubleChipBundle_03 != null)
            {
                doubleChipBundle_03.SetParent(doubleArea[2]);
                doubleChipBundle_03.rectTransform().DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() =>
                {
                    doubleBetChip[2].AddChipBundle(doubleDic_03, false);
                    Helper.RemoveItem(ITEM.CHIP_BUNDLE, doubleChipBundle_03);
                });
            }

            // The wait matches the 0.6 s tween length, so the stacks move to the player when the
            // merges are due. All of the chosen double stacks are moved, including empty ones.
            yield return new WaitForSeconds(0.6f);
            if (chair.Is_Split)
            {
                chair.BetChip[chair.CardIndex].MoveChipSetToPlayer(false);
            }
            else
            {
                chair.BetChip[0].MoveChipSetToPlayer(false);
            }
            for (int i = 0; i < doubleBetChip.Length; i++)
            {
                doubleBetChip[i].MoveChipSetToPlayer(false);
            }
        }

        /// <summary>
        /// Waits 0.3 s before the master enables the buttons for the given chair.
        /// </summary>
        IEnumerator PlayButtonON(Chair chair, bool isDouble = false)
        {
            yield return new WaitForSeconds(0.3f);
            PGameMaster.PlayButtonON(chair, isDouble);
        }

        /// <summary>
        /// Plays the bust sound 0.5 s after it starts.
        /// </summary>
        IEnumerator BustSound()
        {
            yield return new WaitForSeconds(0.5f);
            MasterAgent.Instance.audioAgent.PlayAudio("Bust", 1f);
        }
    }
}
