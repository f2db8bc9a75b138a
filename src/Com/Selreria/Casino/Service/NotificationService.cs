/*
 * Handles ANTS0 and ANTS1 notification messages. Quick-match notifications go straight to the
 * lobby manager; every other type is shown through Helper.NotificationOpen, and megaphone notices
 * also open the megaphone panel when one exists.
 */
using UnityEngine;
using System.Collections;

using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class NotificationService :ApiService
	{	
		private Hashtable ht;
		public NotificationService ()
		{
			ht = new Hashtable();
			ht.Add ("ANTS0","ANTS0");
			ht.Add ("ANTS1","ANTS1");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_Notification message = JsonConvert.DeserializeObject<RES_Notification>(json);
			// Returns right after handing the server URL and table id to the NewLobbyManager
			// object, so no notification popup opens for a quick match.
			if(message.notificationType == NOTIFICATION_TYPE.QUICKMATH) {
				GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>().QuickMatchSuccess(message.gameServerUrl, message.tableId);
				return;
			}

            Helper.NotificationOpen(message);
            if (message.notificationType == NOTIFICATION_TYPE.MEGAPHONE)
            {
                // GameObject.Find returns null when no panel clone is in the scene; the notice is
                // then shown only by the NotificationOpen step above.
                if (GameObject.Find("Megaphone_Panel(Clone)") != null)
                {
                    GameObject.Find("Megaphone_Panel(Clone)").GetComponent<MegaphoneManager>().MegaphonePanelOpen();
                }
            }
			
		}
	}
}
