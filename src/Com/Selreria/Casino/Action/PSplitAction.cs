/*
 * Handles the server's split reply for one chair. On success it marks the chair split, moves play
 * to hand 1, shows the second double area, refreshes chip totals and runs ShowSplitAnimation on
 * Master. That coroutine splits the cards and chips and deals one shoe card to each of hands 1 and
 * 2. It then either hands control back to the chair or, when the reply carries bet chips, runs
 * BetChipAnimation. BetChipAnimation moves dealer chips onto the hands and decides whether the
 * turn stays, passes to the next chair or goes to the dealer. Replies are ignored while the
 * play-now panel is visible.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    public class PSplitAction : BaseAction
    {
        public PSplitAction()
        {
           
        }

        public override void Action(BaseMessage message)
        {

            // This returns before base.Action, so nothing from the reply is applied.
            if (PGameMaster.PlayNowPanel.activeSelf == true)
                return;

            base.Action(message);
            PRES_Split res = (PRES_Split)message;

            if (res.isSuccess)
            {
                Chair s = PGameMaster.GetChair(res.chairNumber);
                s.Is_Split = true;
                // Hand 0 holds the cards before the split and hands 1 and 2 hold the two halves;
                // play starts on hand 1.
                s.CardIndex = 1;
                s.Timer.gameObject.SetActive(false);

                s.DoubleBetArea_02_Object.SetActive(true);
                // The coroutine only starts here; the chip refresh below runs before any of its
                // animation finishes.
                Master.StartCoroutine(ShowSplitAnimation(res, s));

                if (res.userChipList != null)
                {
                    for (int i = 0; i < res.userChipList.Count; i++)
                    {
                        Chair _chair = PGameMaster.GetUserMainChair(res.userChipList[i].userId);
                        if (_chair != null)
                            _chair.RefreshChip(res.userChipList[i].userChip);
                    }
                }
            }
            else
            {
                if (res.serverStatus.Equals(P_ServerStatus.SPLIT_FAIL))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 스플릿 할 수 없음";
                }
                else if(res.serverStatus.Equals(P_ServerStatus.SPLIT_GAME_STATE_ERROR))
                {
                    // Only the local user gets the split button and play buttons back, along with
                    // the localized notice.
                    if (res.userId == UserInfo.userId)
                    {
                        PGameMaster.SplitButton.interactable = true;
                        PGameMaster.PlayButtonON();
                        PGameMaster.NoticeText.ShowNotice(I2.Loc.ScriptLocalization.Get("modal.notEnoughChips"));
                    }

                    PGameMaster.Log_Text.text = res.serverStatus + ": 게임 상태가 유효하지 않음";
                }
                else if (res.serverStatus.Equals(P_ServerStatus.SPLIT_TURN_STATE_ERROR))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 턴 상태가 아님";
                }
                else if (res.serverStatus.Equals(P_ServerStatus.SPLIT_NOT_VALID_USER))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 유저정보 찾을 수 없음";
                }
                else if (res.serverStatus.Equals("PSPS9"))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 서버오류";
                }

            }
        }

        IEnumerator ShowSplitAnimation(PRES_Split res, Chair chair)
        {
            // The chip animation is started without waiting, so it runs alongside the card split
            // that is awaited next.
            Master.StartCoroutine(chair.SplitChipAnimaiton(res.noBetChairList));

            yield return Master.StartCoroutine(chair.Card[0].SplitAniamiton());

            // cardInfoList is 0-based while hands start at 1: entry 0 fills hand 1 and entry 1
            // fills hand 2, and each hand shows its first card.
            for (int p = 0; p < res.cardInfoList.Count; p++)
            {
                chair.SetCard(p + 1, res.cardInfoList[p].cards, res.cardInfoList[p].cardPoint, res.cardInfoList[p].cardState);
                chair.Card[p+1].ShowCard(chair.Card[p + 1].Cards[0], string.Empty);
            }

            // Hand 0 is hidden once both halves are drawn. Each hand then gets its shoe card in
            // turn, hand 1 fully before hand 2, and its second card is revealed.
            chair.Card[0].gameObject.SetActive(false);
            yield return Master.StartCoroutine(PGameMaster.ShowSplitCardFromShoe(chair, 1));

            chair.Card[1].ShowCard(chair.Card[1].Cards[1], string.Empty);
            yield return Master.StartCoroutine(PGameMaster.ShowSplitCardFromShoe(chair, 2));

            chair.Card[2].ShowCard(chair.Card[2].Cards[1], string.Empty);
            yield return new WaitForSeconds(0.5f);

            // Without bet chips the turn stays with this chair, and surrender is turned off for
            // the local user.
            if (res.betChipList != null && res.betChipList.Count > 0)
            {
                Master.StartCoroutine(BetChipAnimation(res, chair));
            }

            else
            {
                chair.TurnON();

                if (chair.UserId == UserInfo.userId)
                {
                    PGameInfo.Is_SplitON = res.nextUserIsSplit;
                    PGameInfo.Is_DoubleON = res.isDoublePossible;
                    PGameInfo.Is_SurrenderON = false;
                    Master.StartCoroutine(PlayButtonON(chair, res.isDoublePossible));
                }
            }
        }

        IEnumerator BetChipAnimation(PRES_Split res, Chair chair)
        {
            if (res.betChipList == null)
            {
                yield break;
            }

            List<int> cardIndexList = new List<int>();

            for (int i = 0; i < res.betChipList.Count; i++)
            {
                Dictionary<int, ChipSet> GetBetList = new Dictionary<int, ChipSet>();
                int cardIndex = 0;

                ChipSet chipSet = new ChipSet();
                chipSet.ChipValue = res.betChipList[i].betChip;

                // The key is the chair number after Helper.ChangeMainChairNumber, not the raw
                // value from the reply.
                int _chairNumber = Helper.ChangeMainChairNumber(res.betChipList[i].chairNumber);

                GetBetList.Add(_chairNumber, chipSet);

                // cardInfoIndex is 0-based, and adding 1 picks the hand, so index 0 targets
                // BetChip[1].
                cardIndex = res.betChipList[i].cardInfoIndex + 1;
                cardIndexList.Add(cardIndex);

               
                GameObject _object = PGameMaster.DealerChip.CopyDicChipBundle(GetBetList, PGameMaster.DealerChipArea, false, false);
              

                // A null copy skips the move for that entry, but its hand index is still recorded
                // for the step below.
                if (_object != null)
                {
                    Master.StartCoroutine(MoveBetChipAnimation(_object, chair, cardIndex, GetBetList));
                }
            }

            // The 0.6 s wait matches the tween length in MoveBetChipAnimation, so the chips have
            // landed before they move to the player.
            yield return new WaitForSeconds(0.6f);

            foreach (var a in cardIndexList)
            {
                chair.BetChip[a].MoveChipSetToPlayer();
            }

            yield return new WaitForSeconds(0.5f);

            chair.Is_End = res.isEnd;

            if (chair.Is_End == true)
            {
                chair.Is_Split = false;

                if (res.isDealerTurn == true)
                {
                    // dealerCards and dealerCardPoint are comma-separated. The split card array
                    // goes to both dealer calls, while SetDealerCard gets the unsplit point
                    // string.
                    string[] str = res.dealerCards.Split(new char[] { ',' });

                    string[] str_2 = res.dealerCardPoint.Split(new char[] { ',' });

                    PGameMaster.SetDealerCard(str, res.dealerCardPoint);
                    // Example: 200 cards in the shoe and 3 dealer cards show 200 + 3 + 1 = 204.
                    PGameMaster.ShoeCountText.text = (res.shoeCardCount + str.Length + 1).ToString();
                    PGameMaster.GetDealerCard(str, str_2);
                }
                else
                {
                    // A zero next user or chair ends the coroutine with only a debug log, and no
                    // chair's turn is turned on.
                    if (res.nextUserId == 0 || res.nextChairNumber == 0)
                    {
                        Debug.Log("res.nextUserId == 0 || res.nextChairNumber == 0");
                        yield break;
                    }

                    if (res.nextUserId == UserInfo.userId)
                    {
                        Master.audioAgent.PlayAudio("EC_MyTurn", 1.0f);

                        PGameInfo.Is_SplitON = res.nextUserIsSplit;
                        PGameInfo.Is_DoubleON = res.nextUserIsDouble;

                        // This is compared before PlayingChairNumber is updated below. Surrender
                        // is offered only without insurance and when the turn moves to a different
                        // chair. Updating first would compare against the new chair.
                        if (!PGameInfo.Is_Insurance && PGameInfo.PlayingChairNumber != res.nextChairNumber)
                        {
                            PGameInfo.Is_SurrenderON = true;
                        }
                        else
                        {
                            PGameInfo.Is_SurrenderON = false;
                        }

                        Master.StartCoroutine(PlayButtonON(chair, res.nextUserIsDouble));
                    }

                    PGameInfo.PlayingChairNumber = res.nextChairNumber;
                    Chair nextRepChair = PGameMaster.GetChair(res.nextChairNumber);
                    nextRepChair.TurnON();

                }
            }
            else
            {
                // When hand 1's result is WIN, play moves on to hand 2. Otherwise the turn stays
                // on the current hand, and double availability comes from isDoublePossible instead
                // of nextUserIsDouble.
                if (chair.Card[1].CardResult == P_CARD_RESULT.WIN)
                {
                    chair.CardIndex++;
                  
                    chair.TurnON();

                    if (chair.UserId == UserInfo.userId)
                    {
                        PGameInfo.Is_SplitON = res.nextUserIsSplit;
                        PGameInfo.Is_DoubleON = res.nextUserIsDouble;
                        PGameInfo.Is_SurrenderON = false;
                        Master.StartCoroutine(PlayButtonON(chair, res.nextUserIsDouble));
                    }

                }
                else
                {
                    chair.TurnON();

                    if (chair.UserId == UserInfo.userId)
                    {
                        PGameInfo.Is_SplitON = res.nextUserIsSplit;
                        PGameInfo.Is_DoubleON = res.isDoublePossible;
                        PGameInfo.Is_SurrenderON = false;
                        Master.StartCoroutine(PlayButtonON(chair, res.isDoublePossible));
                    }

                }

            }
        }

        /// <summary>
        /// Moves the temporary bundle under the target hand's stack, then scales and slides it to
        /// the stack's origin over 0.6 s. After that it adds the real chips and removes the
        /// temporary bundle.
        /// </summary>
        IEnumerator MoveBetChipAnimation(GameObject betChipBundle, Chair chair, int cardIndex, Dictionary<int, ChipSet> Dic)
        {
            betChipBundle.SetParent(chair.BetChip[cardIndex].gameObject);
            betChipBundle.rectTransform().DOScale(Helper.SPLIT_CHIP_SCALE, 0.6f);
            betChipBundle.rectTransform().DOAnchorPos(Vector2.zero, 0.6f);

            yield return new WaitForSeconds(0.6f);

            chair.BetChip[cardIndex].AddChipBundle(Dic, false);

            Helper.RemoveItem(ITEM.CHIP_BUNDLE, betChipBundle);
        }

        /// <summary>
        /// Waits 0.3 s, then enables the play buttons for the given chair, with double enabled
        /// according to isDouble.
        /// </summary>
        IEnumerator PlayButtonON(Chair chair, bool isDouble = false)
        {
            yield return new WaitForSeconds(0.3f);
            PGameMaster.PlayButtonON(chair, isDouble);
        }
    }
}
