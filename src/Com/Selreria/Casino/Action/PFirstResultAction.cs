/*
 * Handles the first-result message of a round. It refreshes each listed user's chips on their main
 * chair and starts a coroutine chain that plays out the first payouts. The chain runs in a fixed
 * order: pontoon payouts, then pair wins or collection of losing pair chips, then either the
 * dealer's cards or the hand-over to the next player, possibly after an insurance window. Each
 * stage waits a fixed time so its chip tweens can finish before the next stage begins. State is
 * shared through PGameMaster, PGameInfo and UserInfo.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    public class PFirstResultAction : BaseAction
    {
        public PFirstResultAction() { }

        public override void Action(BaseMessage message)
        {
            // While the play-now panel is open the message is dropped entirely, so even the base
            // handling does not run.
            if (PGameMaster.PlayNowPanel.activeSelf) return;
            base.Action(message);
            PRES_FirstResult res = message as PRES_FirstResult;

            if (!res.isSuccess) { }
            else
            {
                // The animation chain runs on its own, so the chip refresh below happens at once
                // and does not wait for any payout tween.
                Master.StartCoroutine(Animation(res));
                if (res.userChipList != null)
                {
                    for (int i = 0; i < res.userChipList.Count; i++)
                    {
                        // Chairs are found by user id, so a user who has no main chair on this
                        // table is skipped.
                        Chair chair = PGameMaster.GetUserMainChair(res.userChipList[i].userId);
                        if (chair != null)
                        {
                            chair.RefreshChip(res.userChipList[i].userChip);
                        }
                    }
                }
            }

            if (res.isSuccess) return;
        }


        IEnumerator Animation(PRES_FirstResult res)
        {
            if (res.isPontoon)
            {
                // Every pontoon payout coroutine is started together, and the single two-second
                // wait below covers them all.
                for (int i = 0; i < res.pontoonUserInfoList.Count; i++)
                {
                    PGameMaster.StartCoroutine(PontoonAnimation(res.pontoonUserInfoList[i]));
                }
                yield return new WaitForSeconds(2.0f);
            }

            if (res.isPair)
            {
                // PairWinAnimation collects losing pair chips itself, which is why the loop in the
                // else branch runs only when no pair win was reported.
                PGameMaster.StartCoroutine(PairWinAnimation(res));
                yield return new WaitForSeconds(2.0f);
            }
            else
            {
                bool isPairChair = false;
                foreach (Chair chair in PGameMaster.GetChairList())
                {
                    if (chair.PairChip.Dic.Count != 0)
                    {
                        isPairChair = true;
                        PGameMaster.DealerTakePairChipFromLoser(chair);
                    }
                }
                if (isPairChair)
                {
                    // The two-second pause happens only if at least one chair had pair chips to
                    // take.
                    yield return new WaitForSeconds(2.0f);
                }
            }


            if (res.isDealerTurn)
            {
                string[] realCardArr = res.dealerCards.Split(',');
                // The first entry of the dealer card list is dropped. For "A,5,9", cardArr becomes
                // ["5","9"], and the shoe count shows shoeCardCount + 2 + 1, which counts all
                // three split entries.
                string[] cardArr = new string[realCardArr.Length - 1];
                for (int i = 1; i < realCardArr.Length; i++)
                {
                    Debug.Log("strArr[i] : " + realCardArr[i]);
                    cardArr[i - 1] = realCardArr[i];
                }
                string[] cardSumArr = res.dealerCardPoint.Split(',');
                
                PGameMaster.SetDealerCard(cardArr, res.dealerCardPoint);
                PGameMaster.ShoeCountText.text = (res.shoeCardCount + cardArr.Length + 1).ToString();
                PGameMaster.GetDealerCard(cardArr, cardSumArr);

                // When the dealer plays, the chain ends here, so no insurance window opens and
                // NextTurn is not started by this message.
                yield break;
            }

            //딜러가 히트하지 않을때
            if (res.isInsurance)
            {
                // Is_Insurance is only set here and never cleared in this class; NextTurn reads it
                // to decide whether surrender is allowed.
                PGameInfo.Is_Insurance = true;
                if (res.insuranceChairList != null && res.insuranceChairList.Count > 0)
                {
                    for (int i = 0; i < res.insuranceChairList.Count; i++)
                    {
                        if (res.insuranceChairList[i].userId == UserInfo.userId)
                        {
                            PGameMaster.InsurancePanel.ActiveInsurance(res.insuranceChairList[i].chairList, res.insuranceTime);
                        }
                    }
                    // NextTurn is started only when the insurance chair list has entries. It waits
                    // insuranceTime first, so the turn moves on once the insurance window has
                    // closed.
                    Master.StartCoroutine(NextTurn(res, res.insuranceTime));
                }
            }
            else
            {
                Master.StartCoroutine(NextTurn(res));
            }
        }

        /// <summary>
        /// Sends a pontoon payout from the dealer's chip area into the chair's bet area. It then
        /// adds the chips to the chair's first bet stack and moves that stack to the player.
        /// </summary>
        IEnumerator PontoonAnimation(P_ResultUserList data)
        {
            Chair pontoonChair = PGameMaster.GetChair(data.chairNumber);
            pontoonChair.Card[pontoonChair.CardIndex].SetResult(P_CARD_RESULT.PONTOON);

            Dictionary<int, ChipSet> Dic = new Dictionary<int, ChipSet>();
            if (data.betChip > 0)
            {
                ChipSet chipset = new ChipSet();
                chipset.ChipValue = data.betChip;
                // The main bet is keyed by the converted main chair number, while side bets use
                // their own chair numbers. Dictionary.Add throws if two entries end up with the
                // same key.
                Dic.Add(Helper.ChangeMainChairNumber(data.chairNumber), chipset);
            }
            if (data.betChipList != null)
            {
                for (int i = 0; i < data.betChipList.Count; i++)
                {
                    ChipSet chipSet = new ChipSet();
                    chipSet.ChipValue = data.betChipList[i].betChip;
                    Dic.Add(data.betChipList[i].chairNumber, chipSet);
                }
            }
            GameObject pontoonChipBundle = PGameMaster.DealerChip.CopyDicChipBundle(Dic, PGameMaster.DealerChipArea, true, false);
            Chair chair = PGameMaster.GetChair(data.chairNumber);
           
            pontoonChipBundle.SetParent(chair.BetArea);
            pontoonChipBundle.rectTransform().DOAnchorPos(Vector2.zero, 0.6f);
            MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring", 1f);
            // The 0.6-second wait matches the tween above, so the chips are added only after the
            // bundle has arrived.
            yield return new WaitForSeconds(0.6f);
            chair.BetChip[0].AddChipBundle(Dic, false);
            Helper.RemoveItem(ITEM.CHIP_BUNDLE, pontoonChipBundle);
            yield return new WaitForSeconds(0.5f);
            chair.BetChip[0].MoveChipSetToPlayer(false);

        }

        /// <summary>
        /// Gives the turn to res.nextChairNumber and, if that chair belongs to the local user, sets
        /// up the action buttons. The hand-over stops if the chair's owner does not match
        /// nextUserId.
        /// </summary>
        IEnumerator NextTurn(PRES_FirstResult res, float waitTime = 0)
        {
            yield return new WaitForSeconds(waitTime);

            Chair chair = PGameMaster.GetChair(res.nextChairNumber);
            if (chair.UserId != res.nextUserId)
            {
                Debug.Log(" NextUser 의 아이디와 체어주인 아이디가 상이합니다");
                yield break;
            }
            chair.TurnON(-1, int.MinValue);
            if (res.nextUserId == UserInfo.userId)
            {
                MasterAgent.Instance.audioAgent.PlayAudio("EC_MyTurn", 1f);

                PGameInfo.Is_SplitON = res.nextUserIsSplit;
                PGameMaster.SplitButton.interactable = res.nextUserIsSplit;

                PGameInfo.Is_DoubleON = res.nextUserIsDouble;
                PGameMaster.DoubleButton.interactable = res.nextUserIsDouble;


                // This check runs before PlayingChairNumber is updated at the end of the method,
                // so it compares against the previous chair. With the previous chair 3 and the
                // next chair 3, or with insurance active, surrender stays off.
                if(!PGameInfo.Is_Insurance && PGameInfo.PlayingChairNumber != res.nextChairNumber)
                {
                    PGameInfo.Is_SurrenderON = true;
                    PGameMaster.SurrenderButton.interactable = true;
                }
                else
                {
                    PGameInfo.Is_SurrenderON = false;
                    PGameMaster.SurrenderButton.interactable = false;
                }

                PGameMaster.ShowGameBar();
            }


            // This assignment runs for every user once the owner check has passed, not only for
            // the local user.
            PGameInfo.PlayingChairNumber = res.nextChairNumber;
            PGameInfo.Is_ShuffleTime = false;
        }

        /// <summary>
        /// Tweens each pair winner's payout into their pair area and merges it when the tween
        /// completes. After one second it sends the pair chips to the players, then lets the dealer
        /// take whatever remains in any chair's pair stack.
        /// </summary>
        IEnumerator PairWinAnimation(PRES_FirstResult res)
        {
            for(int i = 0; i < res.pairUserInfoList.Count; i++)
            {
                Chair targetChair = PGameMaster.GetChair(res.pairUserInfoList[i].chairNumber);

                Dictionary<int, ChipSet> Dic = new Dictionary<int, ChipSet>();
                // The payout is added only when both resultChip and betChip are positive; side
                // bets from betChipList are added regardless.
                if (res.pairUserInfoList[i].resultChip > 0 && res.pairUserInfoList[i].betChip > 0)
                {
                    ChipSet chipset = new ChipSet();
                    chipset.ChipValue = res.pairUserInfoList[i].resultChip;
                    Dic.Add(Helper.ChangeMainChairNumber(res.pairUserInfoList[i].chairNumber), chipset);
                }
                if (res.pairUserInfoList[i].betChipList != null)
                {
                    for (int k = 0; k < res.pairUserInfoList[i].betChipList.Count; k++)
                    {
                        ChipSet chipSet = new ChipSet();
                        chipSet.ChipValue = res.pairUserInfoList[i].betChipList[k].betChip;
                        Dic.Add(res.pairUserInfoList[i].betChipList[k].chairNumber, chipSet);
                    }
                }

                GameObject newChipBundle = PGameMaster.DealerChip.CopyDicChipBundle(Dic, PGameMaster.DealerChipArea, false, false);

                newChipBundle.SetParent(targetChair.PairArea);
                MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring", 1f);
                newChipBundle.rectTransform().DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() => {

                    targetChair.PairChip.AddChipBundle(Dic, true);

                    Helper.RemoveItem(ITEM.CHIP_BUNDLE, newChipBundle);

                });
            }


            // One second is enough for the 0.6-second tweens to have finished, so their OnComplete
            // callbacks have filled PairChip before it is moved.
            yield return new WaitForSeconds(1.0f);
            for(int i = 0; i < res.pairUserInfoList.Count; i++)
            {
                Chair chair = PGameMaster.GetChair(res.pairUserInfoList[i].chairNumber);
                chair.PairChip.MoveChipSetToPlayer(false);
            }
            // Any chair whose pair stack still holds entries after the payouts is treated as a
            // loser and is collected by the dealer.
            foreach(Chair chair in PGameMaster.GetChairList())
            {
                if(chair.PairChip.Dic.Count != 0)
                {
                    PGameMaster.DealerTakePairChipFromLoser(chair);
                }
            }
        }

    }

}
