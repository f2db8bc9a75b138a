/*
 * Forwards messages whose serverStatus is TDES0, and only that code, to the game agent's Dealer
 * handler as RES_Dealer.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class DealerService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public DealerService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
            ht.Add ("TDES0", "TDES0");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			// A null parse result or any other status returns before the typed parse, so an
			// unrelated message costs one deserialization here.
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_Dealer message = JsonConvert.DeserializeObject<RES_Dealer>(json);
			GameMaster.Dealer(message);
		}
    }
}
