/*
 * Starts a betting round from the server's response. On success it resets the table, plays a
 * sound, sets the pot and, after a short delay, restarts the bet timer of every seated player. On
 * failure, TBTS1 and TBTS2 hide the bet button, turn players off and apply any chip increase the
 * server reports; TBTS1 also restores the pot and restarts the timers, TBTS2 clears the chips on
 * the table, and TBTS9 shows a popup that closes the game socket.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Com.Selreria.Casino.Action
{
    public class BetStartAction : BaseAction
    {
        #region Public Methods

        public override void Action(Com.Selreria.Casino.MessageSet.BaseMessage message)
        {
            base.Action(message);
            MessageSet.Res_BetStart resMessage = message as MessageSet.Res_BetStart;
            
            // 성공
            if (message.isSuccess)
            {
                GameMaster.GameInit();
                Master.audioAgent.PlayAudio("VC_Bet");

                GameInfo.isDraw = false;
                

                GameMaster.BlockPanel.SetActive(false);

                GameMaster.ScoreText.text = string.Empty;

                SetPot(resMessage.potList);
                // The coroutine runs on the MasterAgent, because this action is not a
                // MonoBehaviour and cannot start coroutines itself.
                Master.StartCoroutine(SetTimerStart(resMessage));
            }
            // 실패
            if (!resMessage.isSuccess)
            {
                // Stored for every failure status, including ones that no branch below handles.
                GameInfo.isNewPot = resMessage.isNewPot;
                if (resMessage.serverStatus == "TBTS1")
                {
                    GameMaster.BetButton.SetActive( false );
                    GameMaster.PotChipText.text = string.Empty;
                    foreach (MessageSet.User user in resMessage.userList)
                    {
                        Player otherPlayer = GameMaster.GetPlayer(user.userId);

                        otherPlayer.TurnOff();
                        // Only increases are applied: e.g. the label shows 1,000 and the server
                        // reports 1,500, so SetChip(500) is called; a lower server value leaves
                        // the label as it is.
                        long resultChip = user.userChip - Helper.ToNumber<long>(otherPlayer.UserChipText.text) ;
                        if (resultChip > 0)
                        {
                            otherPlayer.SetChip(resultChip);
                        }
                    }
                    SetPot(resMessage.potList);
                    Master.StartCoroutine(SetTimerStart(resMessage));
                }
                else if (resMessage.serverStatus == "TBTS2")
                {
                    GameMaster.BetButton.SetActive( false );
                    GameInfo.potList = resMessage.potList;
                    // TBTS2 removes the objects tagged Chip under the centre panel and stores the
                    // pot list directly, without calling SetPot or starting timers.
                    SelreriaChain.Destory(SelreriaChain.findGameObjectsWithTag(GameMaster.CenterPanel, "Chip"));
                    GameMaster.PotChipText.text = string.Empty;
                    foreach (MessageSet.User user in resMessage.userList)
                    {
                        Player otherPlayer = GameMaster.GetPlayer(user.userId);

                        otherPlayer.TurnOff();
                        long resultChip = user.userChip - Helper.ToNumber<long>(otherPlayer.UserChipText.text);
                        if (resultChip > 0)
                        {
                            otherPlayer.SetChip(resultChip);
                        }
                    }
                }
                else if(resMessage.serverStatus == "TBTS9")
                {
                    Helper.ShowModalPopup(ScriptLocalization.Get("game.maintenance"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY,
                        (data) =>
                        {
                            Master.GameSocketClose();
                        });
                }
            }

            
        }

        /// <summary>
        /// Stores the pot list and shows the chip amount of each active pot in turn, so with
        /// several active pots the last one stays on the label; an active pot of zero chips also
        /// removes the chip objects from the table.
        /// </summary>
        void SetPot(List<MessageSet.Pot> potList)
        {
            GameInfo.potList = potList;

            foreach (var resPot in potList)
            {
                if (resPot.active)
                {
                    GameMaster.PotChipText.text = Helper.FormatComma<long>(resPot.chip);
                    if (resPot.chip == 0)
                    {
                        SelreriaChain.Destory(SelreriaChain.findGameObjectsWithTag(GameMaster.CenterPanel, "Chip"));
                    }
                }
            }
        }

        /// <summary>
        /// Waits 0.3 s, resets the table again, shows the bet button only if the player from
        /// GetPlayer(long.MinValue) is seated, then clears every player's bet flag and starts a
        /// betTime timer at each seated player's position.
        /// </summary>
        IEnumerator SetTimerStart(MessageSet.Res_BetStart resMessage)
        {
            yield return new WaitForSeconds(0.3f);
            GameMaster.GameInit();
            Player me = GameMaster.GetPlayer(long.MinValue);
            GameInfo.isNewPot = resMessage.isNewPot;
            if (me.IS_Sit)
            {
                GameMaster.BetButton.gameObject.SetActive(true);
            }
            foreach (KeyValuePair<long, Player> pair in GameMaster.GetPlayers)
            {
                pair.Value.IS_Bet = false;
                if (pair.Value.IS_Sit)
                {
                    pair.Value.TurnOff();
                    float waitTime = resMessage.betTime;
                    pair.Value.TimerPanel.SetActive(true);
                    Helper.SetTurnTimerStart(pair.Value.TimerPanel, resMessage.betTime, pair.Value.position);
                }
            }
        }
        #endregion
    }
}
