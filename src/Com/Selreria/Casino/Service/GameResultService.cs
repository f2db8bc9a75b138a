/*
 * Forwards messages whose serverStatus is TGRS0 to the game agent's GameResult handler, parsed as
 * RES_GameResult; every other status is ignored.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class GameResultService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public GameResultService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			// This is the only accepted code; adding another takes one more Add here, and a
			// duplicate key would throw from Hashtable.Add during Awake.
			ht = new Hashtable();
			ht.Add ("TGRS0", "TGRS0");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_GameResult message = JsonConvert.DeserializeObject<RES_GameResult>(json);
			GameMaster.GameResult(message);
		}
	}
}
