/*
 * Applies a bet response from the server to the Pontoon table screen, and does nothing at all
 * while the play-now panel is showing. On success, a clear resets the betting flags, buttons and
 * chair chips, a rebet replays the earlier chips, and any other bet type animates the new chips;
 * the button changes apply only when the response is for the local user. Chip counts in
 * userChipList are then pushed to each user's main chair. On failure, the server status picks a
 * notice shown only to the local user, and some statuses are passed over without any action.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace Com.Selreria.Casino.Action
{
    public class PBetAction : BaseAction
    {
        public PBetAction(){}
        public override void Action(BaseMessage message)
        {
            if(PGameMaster.PlayNowPanel.activeSelf)
            {
                return;
            }

            // base.Action runs only after the play-now check, so an ignored message skips it too;
            // the message is then read as a PRES_Bet.
            base.Action(message);

            PRES_Bet pRESBet = message as PRES_Bet;
            if (pRESBet.isSuccess)
            {
                if (pRESBet.betType == P_BET_TYPE.CLEAR)
                {
                    if (pRESBet.userId == UserInfo.userId)
                    {
                        //첫배팅클리어
                        if (PGameInfo.Is_BettingTimeStand)
                        {
                            // When the clear comes during the betting-time stand, the flag is
                            // reset, PontoonManager's BettingStand_Act takes over, and the return
                            // skips every chair and chip update below.
                            PGameInfo.Is_BettingTimeStand = false;
                            GameObject.Find("PontoonManager").GetComponent<PontoonManager>().BettingStand_Act();
                            return;
                        }
                        else
                        {
                            // Is_Bet is now false, so the deal and deal-effect buttons are
                            // disabled, while rebet stays available unless this is the first bet.
                            PGameInfo.Is_Bet = false;
                            PGameInfo.isRebet = false;

                            PGameMaster.RebetButton.interactable = !PGameInfo.Is_FirstBet;
                            PGameMaster.DealButton.interactable = PGameInfo.Is_Bet;


                            PGameMaster.DealEffectButton.SetActive(PGameInfo.Is_Bet);
                            PGameMaster.DealReadyButton.SetActive(PGameInfo.Is_Bet);

                            // Each chair the local user sits in gets its max and double buttons
                            // back and has its betting arrow animation restarted.
                            foreach (var item in PGameMaster.GetUserSitChair(UserInfo.userId))
                            {
                                item.ActiveMaxAndDoubleButton();
                                //배팅 중 애니메이션
                                item.BetAnimation.GetComponent<BetArrow>().StartAnimation();
                            }
                        }
                    }
                    #region 칩 갯수 체크 하여 다시 초기화
                    if (pRESBet.userId == UserInfo.userId && PGameMaster.GetUserSitChair(UserInfo.userId) != null)
                    {
                        foreach (var item in PGameMaster.GetUserSitChair(UserInfo.userId))
                        {
                            item.Is_Bet = false;
                            item.Is_Pair = false;
                        }
                    }
                    #endregion

                    // Chips on the chair are cleared for any user's clear, while the local chip
                    // total and the bet-chip display update only for the local user.
                    PGameMaster.bettingManager.ClearAction(pRESBet.chairNumber,false);
                    if (pRESBet.userId == UserInfo.userId)
                    {
                        UserInfo.userChip = pRESBet.userChip;
                        PGameMaster.bettingManager.RefreshBetChip();
                    }

                    for (int i = 0; i < pRESBet.userBetList.Count; i++)
                    {
                        // Users without a main chair are skipped.
                        Chair chair = PGameMaster.GetUserMainChair(pRESBet.userBetList[i].userId);
                        if (chair != null)
                            chair.RefreshChip(pRESBet.userBetList[i].userChip);
                    }                    
                }
                else if (pRESBet.betType == P_BET_TYPE.REBET)
                {
                    // A rebet by the local user marks the bet as placed and repeated and enables
                    // the deal and clear buttons; the chip replay runs whoever rebet.
                    if (pRESBet.userId == UserInfo.userId)
                    {
                        PGameInfo.Is_Bet = true;
                        PGameInfo.isRebet = true;

                        PGameMaster.RebetButton.interactable = false;
                        PGameMaster.DealButton.interactable = true;

                        PGameMaster.DealEffectButton.SetActive(true);
                        PGameMaster.DealEffectButton.GetComponent<Button>().interactable = true;

                        PGameMaster.ClearBetButton.interactable = true;
                    }

                    PGameMaster.bettingManager.StartRebetChipAction(pRESBet);
                }
                else
                {
                    // Any other bet type, such as MAX, DOUBLE or PAIR, moves the chips first; for
                    // the local user it then enables deal and clear and turns off the target
                    // chair's max and double buttons.
                    PGameMaster.bettingManager.ChipAction(pRESBet);

                    if (pRESBet.userId == UserInfo.userId)
                    {
                        PGameInfo.Is_Bet = true;

                        PGameMaster.RebetButton.interactable = false;
                        PGameMaster.DealButton.interactable = true;
                        
                        PGameMaster.DealEffectButton.SetActive(true);
                        PGameMaster.DealEffectButton.GetComponent<Button>().interactable = true;

                        PGameMaster.ClearBetButton.interactable = true;
                        PGameMaster.GetChair(pRESBet.targetChairNumber).InActiveMaxAndDoubleButton();
                    }

                    // 배팅 중 애니메이션
                    PGameMaster.GetChair(pRESBet.targetChairNumber).BetAnimation.GetComponent<BetArrow>().StopAnimation();
                    
                    // Is_Pair is set on the target chair only for a PAIR bet; the clear path
                    // resets it on the local user's chairs.
                    if (pRESBet.betType == P_BET_TYPE.PAIR)
                    {
                        PGameMaster.GetChair(pRESBet.targetChairNumber).Is_Pair = true;
                    }
                }
                // Here, as in the clear path above, users without a main chair are skipped.
                if (pRESBet.userChipList != null)
                {
                    for (int i = 0; i < pRESBet.userChipList.Count; i++)
                    {
                        Chair chair = PGameMaster.GetUserMainChair(pRESBet.userChipList[i].userId);
                        if (chair != null)
                        {
                            chair.RefreshChip(pRESBet.userChipList[i].userChip);
                        }
                    }
                }

            }


            // Failure handling switches on serverStatus: PBTS1, 3, 6, 8 and 9 fall through with no
            // action, and every other handled status acts only when the response is for the local
            // user.
            if (!pRESBet.isSuccess)
            {
                switch (pRESBet.serverStatus)
                {
                    case "PBTS1": case "PBTS3": case "PBTS6":
                    case "PBTS8": case "PBTS9":
                        break;
                    case "PBTS2":
                        // For PBTS2 the notice uses modal.notEnoughChips, the play button is
                        // turned back on, and the target chair's MAX or DOUBLE button is
                        // re-enabled when that was the bet type.
                        if (pRESBet.userId == UserInfo.userId)
                        {
                            PGameMaster.NoticeText.ShowNotice(ScriptLocalization.Get("modal.notEnoughChips"));
                            PGameMaster.PlayButtonON();
                            Chair chair = PGameMaster.GetChair(pRESBet.targetChairNumber);
                            if (pRESBet.betType == P_BET_TYPE.MAX)
                                chair.MAX_Button.GetComponent<Button>().interactable = true;
                            if (pRESBet.betType == P_BET_TYPE.DOUBLE)
                                chair.DOUBLE_Button.GetComponent<Button>().interactable = true;
                        }
                        break;
                    case "PBTS4":
                        if (pRESBet.userId == UserInfo.userId)
                        {
                            PGameMaster.NoticeText.ShowNotice(ScriptLocalization.Get("pontoon.PBTS4"));
                        }
                        break;
                    case "PBTS5":
                        if (pRESBet.userId == UserInfo.userId)
                        {
                            // This notice and the PBTS10 one are fixed strings rather than
                            // localization keys.
                            PGameMaster.NoticeText.ShowNotice("이전 배팅 기록이 없어 더블배팅 할 수 없음");
                        }
                        break;
                    case "PBTS7":
                        if (pRESBet.userId == UserInfo.userId)
                        {
                            // PBTS7 picks between two localized texts depending on whether the
                            // target chair belongs to the local user.
                            if (PGameMaster.IsMyChair(pRESBet.targetChairNumber))
                            {
                                PGameMaster.NoticeText.ShowNotice(ScriptLocalization.Get("pontoon.PBTS7"));
                            }
                            else
                            {
                                PGameMaster.NoticeText.ShowNotice(ScriptLocalization.Get("pontoon.PBTS77"));
                            }
                        }
                        break;
                    case "PBTS10":
                        if (pRESBet.userId == UserInfo.userId)
                        {
                            PGameMaster.NoticeText.ShowNotice("이미 페어배팅 했다");
                        }
                        break;
                    case "PBTS11":
                        if (pRESBet.userId == UserInfo.userId)
                        {
                            // PBTS11 also turns the play button back on, as PBTS2 does.
                            PGameMaster.NoticeText.ShowNotice(ScriptLocalization.Get("pontoon.PBTS11"));
                            PGameMaster.PlayButtonON();
                        }
                        break;
                }
            }
        }
    }
}
