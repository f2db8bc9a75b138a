/*
 * Plays out a server draw response on the table. On success it empties the deck panel, marks the
 * game as drawn through the shared GameInfo.isDraw flag, and ends the caller's turn with a draw
 * label. Burned players lose their meld and hand cards and get a burn effect and label. The turn
 * then passes to nextUserId when it is positive. On failure nothing changes on the table; the
 * server status is only logged for one chair.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

namespace Com.Selreria.Casino.Action
{
    public class DrawAction : BaseAction
    {
        public DrawAction() : base() { }

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            // The same cast response is read in both the success branch and the failure check at
            // the end.
            RES_Draw resMessage = message as RES_Draw;

            if (message.isSuccess)
            {
                SelreriaChain.Clear(GameMaster.DeckPanel);

                // The big draw image and the centre effect appear only when a next responder
                // exists. A nextUserId of 0 or less means the round ends without a reply.
                if (resMessage.nextUserId > 0)
                {
                    GameMaster.DrawImage.SetActive(true);
                    Master.StartCoroutine(GameMaster.SetEffect("DRAW", GameMaster.CenterPanel, Vector2.zero, 2f));
                }

                // GameInfo.isDraw is shared state. DrawResultAction reads it later to decide
                // whether the local player sees the draw reply panel instead of the draw button.
                GameInfo.isDraw = true;

                Player currentPlayer = GameMaster.GetPlayer(resMessage.userId);
                currentPlayer.TimerPanel.SetActive(false);
                currentPlayer.TurnOff();
                currentPlayer.DrawTextImage.gameObject.SetActive(true);
                currentPlayer.DrawTextImage.sprite = Helper.ResourceLoad<Sprite>("Game/txt_draw");

                // Each burned user gets a two-second BURN effect on their picture, a burn label,
                // and cleared meld cards. Their hand panel is cleared only when it exists.
                for (int i = 0; i < resMessage.burnUserInfoList.Count; i++)
                {
                    MasterAgent.Log(LogType.Log, "burn userId : " + resMessage.burnUserInfoList[i].userId);
                    Player burnPlayer = GameMaster.GetPlayer(resMessage.burnUserInfoList[i].userId);
                    Master.StartCoroutine(GameMaster.SetEffect("BURN", burnPlayer.PicturePanel, Vector2.zero, 2f));
                    GameObject burnMeldPanel = burnPlayer.MeldPanel;
                    SelreriaChain.Clear(burnMeldPanel);

                    burnPlayer.DrawTextImage.gameObject.SetActive(true);
                    burnPlayer.DrawTextImage.sprite = Helper.ResourceLoad<Sprite>("Game/txt_burn");
                    if (burnPlayer.HandCardPanel != null)
                    {
                        SelreriaChain.Clear(burnPlayer.HandCardPanel);
                    }
                }
                if (UserInfo.userId != resMessage.userId)
                {
                    Master.audioAgent.PlayAudio("VC_Draw");
                }
                // The caller's turn flag and the draw button are reset only on the caller's own
                // client. If the local user is the next responder instead, the draw action panel
                // opens so they can answer.
                if (UserInfo.userId == resMessage.userId)
                {
                    currentPlayer.IS_Turn = false;
                    GameMaster.DrawButton.gameObject.SetActive(false);
                }
                else if (UserInfo.userId == resMessage.nextUserId)
                {
                    GameMaster.DrawActionPanel.SetActive(true);
                }

                // Any nextUserId below 1 stops here, so no player is turned on.
                if (resMessage.nextUserId < 1)
                {
                    return;
                }

                var nextPlayer = GameMaster.GetPlayer(resMessage.nextUserId);
                nextPlayer = GameMaster.GetPlayer(resMessage.nextUserId);
                nextPlayer.IS_Turn = true;
                nextPlayer.TurnOn(true, -1);
            }

            if (!message.isSuccess && resMessage.chairNumber == GameMaster.GetPlayer(long.MinValue).chairNumber)
            {
                MasterAgent.Log("ServerStatus ======> " + resMessage.serverStatus);
                MasterAgent.Log("ServerMessage ======> " + resMessage.localeMessage);
            }
        }
    }
}
