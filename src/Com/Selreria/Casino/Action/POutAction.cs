/*
 * Handles the server's leave-table reply. When the leaving user is the local one, it closes the
 * game socket, clears the game data and loads the NewLobby scene. A failure writes the status code
 * and a short message to Log_Text.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using System;
using UnityEngine;

namespace Com.Selreria.Casino.Action
{
    public class POutAction : BaseAction
    {
        public POutAction()
        {
           
        }

        public override void Action(BaseMessage message)
        {
            base.Action(message);

            PRES_Out res = (PRES_Out)message;

            if (res.isSuccess)
            {
                // A successful leave by another user is ignored here.
                if (res.userId == UserInfo.userId)
                {
                    PGameMaster.GameSocketCloseAndClearData();
                    Support.Helper.SceneLoad("NewLobby");
                }
            }
            else
            {
                // Statuses other than these three leave Log_Text unchanged.
                if (res.serverStatus.Equals(P_ServerStatus.OUT_FAIL))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 실패";
                }
                else if (res.serverStatus.Equals(P_ServerStatus.OUT_NOT_VALID_USER))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 유저 정보 찾을 수 없음";
                }
                else if (res.serverStatus.Equals(P_ServerStatus.OUT_SERVER_ERROR))
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ":  서버오류";
                }
            }


        }
    }
}
