/*
 * Settles a card mission. On a successful response it marks and credits each user whose mission
 * succeeded, debits each user whose mission failed, tells the signed-in user when they failed, and
 * shows a result popup with the winner's image and chip amount. Users with no player or no panel
 * are skipped.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using I2.Loc;
using System;
using UnityEngine;

namespace Com.Selreria.Casino.Action
{
    public class CardMissionAction : BaseAction
    {
        #region 
        public CardMissionAction() : base() { }


        #endregion

        #region Public Methods

        public override void Action(Com.Selreria.Casino.MessageSet.BaseMessage message)
        {
            base.Action(message);
            MessageSet.RES_CardMission resMessage = message as MessageSet.RES_CardMission;

            Player successPlayer = null;
            Int64 successChip = 0;

            // 성공
            if (message.isSuccess)
            {
                // When several users succeed, the last one in the list is the one shown in the
                // result popup.
                foreach (MessageSet.MissionUser mission in resMessage.userList)
                {
                    if (mission.isSuccess)
                    {
                        successPlayer = GameMaster.GetPlayer(mission.userId);
                        successChip = mission.missionChip;
                    }
                }

                foreach (MessageSet.MissionUser mission in resMessage.userList)
                {
                    Player player = GameMaster.GetPlayer(mission.userId);
                    if (player == null)
                        continue;
                    if (player.UserPanel == null)
                        continue;
                    if (mission.isSuccess)
                    {
                        player.MissionON();
                        player.SetChip(mission.missionChip);
                    }
                    else
                    {
                        // A failed user loses the same missionChip amount that a winner gains;
                        // e.g. missionChip 100 gives SetChip(-100).
                        player.SetChip(mission.missionChip * -1);
                        if (player.userId == UserInfo.userId)
                        {
                            // 실패 메세지
                            GameMaster.Mission.GetComponent<MissionPopup>().FailedMission(mission.missionChip);
                        }
                    }
                    // Once a winner exists, the popup is moved to the canvas and shown on each
                    // pass whose player was not skipped; with no successful user it never appears.
                    if (successPlayer != null)
                    {
                        GameMaster.MissionResult.SetParent( GameMaster.canvas );
                        GameMaster.MissionResult.GetComponent<MissionResultPopup>().ShowMissionResult(successPlayer.imageUrl, successChip);
                    }
                }
            }

            // 실패
            if (!message.isSuccess)
                return;
        }
        #endregion
    }
}
