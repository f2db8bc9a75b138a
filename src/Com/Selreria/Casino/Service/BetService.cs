/*
 * Takes the server JSON that GameService.ProcessRun hands to it, keeps only messages whose
 * serverStatus is one of the TBES codes listed in Awake, and passes them as RES_Bet to the game
 * agent's Bet handler.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class BetService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public BetService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			// Keys and values are the same code, and only the keys are checked later;
			// Hashtable.Add throws if a code is listed twice.
			ht = new Hashtable();
			ht.Add ("TBES0", "TBES0");
			ht.Add ("TBES1", "TBES1");
			ht.Add ("TBES2", "TBES2");
			ht.Add ("TBES3", "TBES3");
			ht.Add ("TBES8", "TBES8");
			ht.Add ("TBES9", "TBES9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_Bet message = JsonConvert.DeserializeObject<RES_Bet>(json);
			GameMaster.Bet(message);
		}
	}
}
