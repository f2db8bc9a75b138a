/*
 * Handles the server's sit reply. On success it stops the pending chair and dealer-card clearing
 * and fills the requested chair with the sitter's id, name, chips and image. It then switches that
 * chair from the sit area to the bet area. For the local user it also starts
 * PGameMaster.ActiveSitAfterSec. If betting is open, it shows the betting prompt and bar and
 * enables max and double buttons on each of that user's chairs that has not bet yet. A failure
 * writes the status code and a short message to Log_Text.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.Selreria.Casino.Action
{
    public class PSitAction : BaseAction
    {
        public PSitAction()
        {
           
        }

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            PRES_Sit res = (PRES_Sit)message;

            if (res.isSuccess)
            {
                // This is called on every successful sit, even when the chair turns out to be
                // taken.
                PGameMaster.StopClearChairAndDealerCard();

                Chair chair = PGameMaster.GetChair(res.chairNumber);
                                
                // A chair already marked Is_Sit is left untouched, so a repeated sit reply does
                // not overwrite its occupant.
                if (chair != null && !chair.Is_Sit)
                {
                    Master.audioAgent.PlayAudio("EC_Sit", 1.0f);

                    chair.UserId = res.userId;
                    chair.UserIdText.text = res.userId.ToString();
                    chair.UserName = res.userName;
                    chair.UserChip = res.userChip;
                    chair.ImageUrl = res.imageUrl;
                  
                    chair.SetChairInfo(false, 0);

                    chair.SitArea.SetActive(false);
                    chair.BetArea.SetActive(true);

                    // The comparison uses the value just stored, which is res.userId.
                    if (chair.UserId == UserInfo.userId)
                    {
                        if (PGameInfo.Is_BettingTime)
                        {
                            PGameMaster.PlaceYourBet.SetActive(true);
                            PGameMaster.ShowBettingBar();

                            List<Chair> _chair = PGameMaster.GetUserSitChair(UserInfo.userId);

                            for (int i = 0; i < _chair.Count; i++)
                            {
                                if (!_chair[i].Is_Bet)
                                {
                                    _chair[i].ActiveMaxAndDoubleButton();
                                    _chair[i].BetAnimation.SetActive(true);
                                }
                              
                            }

                        }

                        Master.StartCoroutine(PGameMaster.ActiveSitAfterSec());
                    }
                }
                else
                {
                    // Only chairs 1 to 5 count as valid here; this branch only logs and changes
                    // nothing.
                    if (res.chairNumber > 5 || res.chairNumber < 1)
                    {
                        MasterAgent.Log(" 체어 넘버 이상 : " + res.chairNumber);
                    }
                    else if (chair.Is_Sit)
                    {
                        MasterAgent.Log(" 이미 앉아있는 체어 ");
                    }

                }
            }
            else
            {
                if (res.serverStatus.Equals(P_ServerStatus.SIT_ALREADY_SIT))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 이미 앉아 있음";

                }
                else if (res.serverStatus.Equals(P_ServerStatus.SIT_CHIP_IS_SHORTAGE))
                {

                     // Only the local user sees the localized shortage notice and gets the play
                     // buttons back; the log line is written for any user.
                     if (res.userId == UserInfo.userId)
                     {
                        PGameMaster.NoticeText.ShowNotice(I2.Loc.ScriptLocalization.Get("modal.notEnoughChips"));
                        PGameMaster.PlayButtonON();
                     }

                    PGameMaster.Log_Text.text = res.serverStatus + ": 유저 칩 부족";
                }
                else if (res.serverStatus.Equals(P_ServerStatus.SIT_GAME_STATE_ERROR))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 게임 상태 이상";
                }
                else if (res.serverStatus.Equals(P_ServerStatus.SIT_NOT_VALID_USER))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 유저정보 찾을 수 없음";
                }
                else if (res.serverStatus.Equals(P_ServerStatus.SIT_MAINTENANCE))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 점검 시작";
                }

            }
        }
    }
}
