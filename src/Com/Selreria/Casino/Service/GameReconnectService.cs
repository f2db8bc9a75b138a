/*
 * Handles the reconnect response: a message with serverStatus GPS1 is parsed as RES_Join and
 * passed to the game agent's GameReconnect handler.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class GameReconnectService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public GameReconnectService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("GPS1", "GPS1");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			// JoinService also uses RES_Join but accepts only TJOS codes, so the status code alone
			// decides between join and reconnect handling.
			RES_Join message = JsonConvert.DeserializeObject<RES_Join>(json);
			GameMaster.GameReconnect(message);
		}
	}
}
