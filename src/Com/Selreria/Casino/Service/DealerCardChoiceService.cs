/*
 * Matches TDCS status codes in incoming server JSON and forwards those messages, parsed as
 * RES_DealerCardChoice, to the game agent's DealerCardChoice handler.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class DealerCardChoiceService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public DealerCardChoiceService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TDCS0", "TDCS0");
			ht.Add ("TDCS1", "TDCS1");
			ht.Add ("TDCS8", "TDCS8");
			ht.Add ("TDCS9", "TDCS9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			// Matching is an exact, case-sensitive key lookup: TDCS0 passes, while TDCS2 or tdcs0
			// are dropped without any error.
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_DealerCardChoice message = JsonConvert.DeserializeObject<RES_DealerCardChoice>(json);
			GameMaster.DealerCardChoice(message);
		}
    }
}
