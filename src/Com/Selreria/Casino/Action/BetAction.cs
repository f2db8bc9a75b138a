/*
 * Applies a bet response. On success it marks the player as having bet, stops their bet timer,
 * records their card back name, adds the bet to the pot total and flies chip prefabs from the
 * player's panel to random spots in the pot. On a failure for the chair of the player GetPlayer
 * returns for long.MinValue, it shows a popup for some statuses, lets the player bet again and
 * logs the server status and message.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using I2.Loc;
using System;
using UnityEngine;

namespace Com.Selreria.Casino.Action
{
    public class BetAction : BaseAction
    {
        #region Public Methods

        public override void Action(Com.Selreria.Casino.MessageSet.BaseMessage message)
        {
            base.Action(message);
            MessageSet.RES_Bet resMessage = message as MessageSet.RES_Bet;

            Player player = GameMaster.GetPlayer(resMessage.userId);


            if (!resMessage.isSuccess)
            {
            }
            else
            {
                // A repeated success for a player already marked as bet is ignored, so the pot
                // total and chips are not added twice.
                if (player.IS_Bet)
                    return;
                // 배팅타이머 스탑
                Helper.SetTurnTimerStop(player.TimerPanel);
                player.IS_Bet = true;
                player.TurnOn(false, -1);
                if (resMessage.backCardItemCode == "PLAIN")
                {
                    player.cardName = "PLAIN";
                }
                else
                {
                    // Keeps only the first two underscore-separated parts; e.g. a code A_B_C gives
                    // A_B.
                    var data = resMessage.backCardItemCode.Split('_');
                    player.cardName = data[0] + "_" + data[1];
                }
                // Only the signed-in user's card name is copied into GameInfo.
                if (UserInfo.userId == resMessage.userId)
                {
                    GameInfo.cardName = player.cardName;
                }

                // The pot total is read back from the displayed text, increased by betChip and
                // written back with commas, so the label itself holds the running sum; e.g. 1,000
                // plus a bet of 500 shows 1,500.
                long chipSum = Helper.ToNumber<long>(GameMaster.PotChipText.text);
                GameMaster.PotChipText.text = Helper.FormatComma<long>(chipSum + resMessage.betChip, 0);

                int count;
                string chipKind;
                // The number and kind of chip prefabs come from GameInfo's bet size and new-pot
                // flag, not from this response's betChip.
                Helper.GetBetChipCount(GameInfo.betChip, GameInfo.isNewPot, out chipKind, out count);

                for (var i = 0; i < count; i++)
                {
                    GameObject recyclingChip = GameObject.Instantiate<GameObject>(Helper.ResourceLoad<GameObject>("Prefabs/Game/chip_" + chipKind));
                    // The chip is placed at the centre of the player's panel before it is moved
                    // under the pot panel and tweened.
                    recyclingChip.SetParent(player.UserPanel);
                    recyclingChip.localScale(Helper.DefaultScale);
                    recyclingChip.anchoredPosition(Vector3.zero);

                    recyclingChip.SetParent(GameMaster.PotPanel);
                    recyclingChip.localScale(Helper.DefaultScale);

                    // Targets stay inside the pot with a margin of 25 horizontally and 10
                    // vertically; e.g. a 300×100 pot gives X in −125..125 and Y in −40..40.
                    float width = GameMaster.PotPanel.sizeDelta().x / 2 - 25;
                    float height = GameMaster.PotPanel.sizeDelta().y / 2 - 10;
                    


                    float raundomX = UnityEngine.Random.Range(width * -1, width);
                    float raundomY = UnityEngine.Random.Range(height * -1, height);

                    recyclingChip.rectTransform().DOAnchorPos3D(new Vector3(raundomX, raundomY, 0), 1.0f);
                }
                // The bet is taken from the player's chips, then the label is overwritten with the
                // server's userChip value.
                player.SetChip((resMessage.betChip) * -1);
                player.UserChipText.text = Helper.FormatComma<long>(resMessage.userChip);
                Master.audioAgent.PlayAudio("EC_ChipThrow");
            }

            // 실패
            if (resMessage.isSuccess)
                return;

            // 현재 유저가 고고제로 아닐경우 아무작업도 안함.
            if (resMessage.chairNumber != GameMaster.GetPlayer(long.MinValue).chairNumber)
                return;

            // For TBES1 and TBES3 the popup closes the game socket once OK is pressed; TBES2 does
            // the same with a different message, and other failure statuses show no popup.
            if (resMessage.serverStatus == "TBES3" || resMessage.serverStatus == "TBES1" )
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("game.cantBet"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY,
                (data) =>
                {
                    Master.GameSocketClose();
                });

            }
            else if (resMessage.serverStatus == "TBES2")
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("game.cantBetChip"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY,
                    (data) =>
                    {
                        Master.GameSocketClose();
                    });
            }
            // Clearing IS_Bet and showing the bet button again lets the player retry after any
            // failure for this chair.
            player.IS_Bet = false;
            GameMaster.BetButton.SetActive(true);
            MasterAgent.Log("ServerStatus ======> " + resMessage.serverStatus);
            MasterAgent.Log("ServerMessage ======> " + resMessage.localeMessage);
        }
        #endregion
    }
}
