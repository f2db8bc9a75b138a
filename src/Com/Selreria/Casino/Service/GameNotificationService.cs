/*
 * Picks TNNS status messages out of the broadcast JSON and forwards them, parsed as
 * RES_GameNotification, to the game agent's GameNotification handler.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class GameNotificationService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public GameNotificationService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TNNS0", "TNNS0");
			ht.Add ("TNNS1", "TNNS1");
			ht.Add ("TNNS2", "TNNS2");
			ht.Add ("TNNS3", "TNNS3");
			ht.Add ("TNNS8", "TNNS8");
			ht.Add ("TNNS9", "TNNS9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			// Only TNNS0 to 3, 8 and 9 pass; the full message type is parsed only after this
			// check, so other messages are never deserialized into RES_GameNotification.
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_GameNotification message = JsonConvert.DeserializeObject<RES_GameNotification>(json);
			GameMaster.GameNotification(message);
		}
	}
}
