/*
 * Builds the room information popup from a game-static server reply. On success the reply goes to
 * RoomInfoBoxPopup.Init on the room info panel; on failure the server status and localized message
 * are only logged.
 */
using System;

using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;

using MODAL_TYPE = Com.Selreria.Casino.Common.MODAL_TYPE;
using UnityEngine.SceneManagement;

using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DarkTonic.MasterAudio;

namespace Com.Selreria.Casino.Action
{
	public class GameStaticAction : BaseAction
	{
		public GameStaticAction () : base()
		{
		}

		public override void Action (BaseMessage message)
		{
			base.Action (message);

			RES_GameStatic res = message as RES_GameStatic;

			if (message.isSuccess) {
				
				GameMaster.RoomInfoPanel.GetComponent<RoomInfoBoxPopup>().Init(res);
			}
			
			// A failed reply produces no popup and no socket action here.
			if (res.isSuccess) {
				return;
			}
			else {
				MasterAgent.Log ("ServerStatus ======> " + res.serverStatus);
				MasterAgent.Log ("ServerMessage ======> " + res.localeMessage);
			}
		}
	}
}
