/*
 * Handles the server's auto-card response by looking up the player for the chair; on failure it
 * may log the server status and message, and a successful response changes nothing here.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    public class AutoCardAction : BaseAction
    {
        #region Public Methods

        public override void Action(Com.Selreria.Casino.MessageSet.BaseMessage message)
        {
            base.Action(message);
            MessageSet.RES_AutoCard resMessage = message as MessageSet.RES_AutoCard;

            Player player = GameMaster.GetPlayer(resMessage.chairNumber);

            // 실패
            if (!resMessage.isSuccess)
            {
                // 현재 유저가 고고제로 아닐경우 아무작업도 안함.
                if (!resMessage.isServerError
                    && resMessage.chairNumber == GameMaster.GetPlayer(long.MinValue).chairNumber)
                {
                    // Logging happens only when the failure is not flagged as a server error and
                    // the chair equals that of the player GetPlayer returns for long.MinValue; any
                    // other failure is ignored.
                    MasterAgent.Log("ServerStatus ======> " + resMessage.serverStatus);
                    MasterAgent.Log("ServerMessage ======> " + resMessage.localeMessage);
                    
                }
            }
        }
        #endregion
    }
}
