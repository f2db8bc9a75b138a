/*
 * Applies a player's reply to a draw, with the reply carried as a DRAW_RESULT status such as FIGHT
 * or FOLD. On success it shows the status as an effect and label on the responder and ends their
 * turn. It then hands the turn to the next user when nextChairNumber is positive, reopening the
 * draw panel if that user is local. On failure the serverStatus code decides the outcome. One code
 * ends the responder's turn and passes it on, using GameInfo.isDraw (set by DrawAction) and
 * nextIsDraw to choose between the draw button and the draw panel. Other codes show a notice that
 * closes the game socket when confirmed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using I2.Loc;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;

namespace Com.Selreria.Casino.Action
{
    public class DrawResultAction : BaseAction
    {
        public DrawResultAction() : base() { }

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_DrawResult resMessage = message as RES_DrawResult;
            Player drawResultPlayer = GameMaster.GetPlayer(resMessage.userId);
            
            if (resMessage.isSuccess)
            {
                // The enum name drives both assets. FIGHT, for example, plays the "FIGHT" effect
                // and loads the sprite "Game/txt_fight".
                Master.StartCoroutine(GameMaster.SetEffect(resMessage.status.ToString().ToUpper(), drawResultPlayer.PicturePanel, Vector2.zero, 2f));
                drawResultPlayer.IS_Turn = false;
                drawResultPlayer.TurnOff();
                drawResultPlayer.DrawTextImage.gameObject.SetActive(true);
                drawResultPlayer.DrawTextImage.sprite = Helper.ResourceLoad<Sprite>("Game/txt_" + resMessage.status.ToString().ToLower());

                // drawResultPlayer is reused for the next user here. Only a positive
                // nextChairNumber passes the turn on.
                if (resMessage.nextChairNumber > 0)
                {
                    drawResultPlayer = GameMaster.GetPlayer(resMessage.nextUserId);
                    drawResultPlayer.IS_Turn = true;
                    drawResultPlayer.TurnOn(true, -1);
                    if (UserInfo.userId == resMessage.nextUserId)
                    {
                        GameMaster.DrawActionPanel.SetActive(true);
                    }
                }
                // This runs after the next-user check. If the local user is the responder, the
                // draw panel is hidden even if it was just opened above. Other clients hear the
                // fight or fold voice instead, and any other status plays no sound.
                if (UserInfo.userId == resMessage.userId)
                {
                    GameMaster.DrawActionPanel.SetActive(false);
                }
                else
                {
                    if(resMessage.status == DRAW_RESULT.FIGHT)
                        Master.audioAgent.PlayAudio("VC_Fight");
                    else if(resMessage.status == DRAW_RESULT.FOLD)
                       Master.audioAgent.PlayAudio("VC_Fold");
                }
            }

            // Successful responses end here, so the code below handles only failures.
            if (resMessage.isSuccess)
            {
                return;
            }

            if (resMessage.serverStatus == "TFIS1")
            {
                // On this path drawResultPlayer is still the responder from userId, because the
                // reassignment happens only in the success branch.
                drawResultPlayer.TurnOff();
                GameMaster.DrawActionPanel.SetActive(false);
                if(resMessage.nextChairNumber == 0)
                {
                    return;
                }
                

                Player nextDrawResultPlayer = GameMaster.GetPlayer(resMessage.nextUserId);

                // The next player's pick state is reset and turned on only when they do not
                // already hold the turn. If they already hold it and a draw is in progress, the
                // local user just gets the draw panel back.
                if (!nextDrawResultPlayer.IS_Turn)
                {
                    nextDrawResultPlayer.IS_Pick = false;
                    nextDrawResultPlayer.IS_PickDump = false;
                    nextDrawResultPlayer.IS_Turn = true;
                    nextDrawResultPlayer.pickDumpCard = string.Empty;
                    nextDrawResultPlayer.TurnOn(true, -1);

                    if (nextDrawResultPlayer.userId == UserInfo.userId)
                    {
                        if (resMessage.nextIsDraw)
                        {
                            SelreriaChain.SetActive(GameMaster.DrawButton, true);
                        }
                        // This check follows the nextIsDraw check, so when a draw is in progress
                        // it overrides it. The button is hidden again and the reply panel is shown
                        // instead.
                        if (GameInfo.isDraw)
                        {
                            SelreriaChain.SetActive(GameMaster.DrawButton, false);
                            GameMaster.DrawActionPanel.SetActive(true);
                        }
                    }
                }else if (GameInfo.isDraw && nextDrawResultPlayer.userId == UserInfo.userId)
                {
                    GameMaster.DrawActionPanel.SetActive(true);
                }
            }
            else if (resMessage.serverStatus == "TFIS3")
            {
                // Both notice popups are OK-only, and their callback closes the game socket
                // regardless of the bool passed.
                Helper.ShowModalPopup(ScriptLocalization.Get("game.cantDraw"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, (bool bol) =>
                {
                    Master.GameSocketClose();
                });
            }
            else if (resMessage.serverStatus == "TFIS7" || resMessage.serverStatus == "TFIS8")
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("game.cantNotTurn"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, (bool bol) =>
                {
                    Master.GameSocketClose();
                });
            }
        }
    }
}
