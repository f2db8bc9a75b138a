/*
 * Accepts TPDS status messages, codes 0 through 9, parses them as RES_PickDeck and passes them to
 * the game agent's PickDeck handler.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class PickDeckService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public PickDeckService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			// Each code maps to itself, and only ContainsKey is used later, so the values carry no
			// meaning.
			ht = new Hashtable();
			ht.Add ("TPDS0", "TPDS0");
			ht.Add ("TPDS1", "TPDS1");
			ht.Add ("TPDS2", "TPDS2");
			ht.Add ("TPDS3", "TPDS3");
			ht.Add ("TPDS4", "TPDS4");
			ht.Add ("TPDS5", "TPDS5");
			ht.Add ("TPDS6", "TPDS6");
			ht.Add ("TPDS7", "TPDS7");
			ht.Add ("TPDS8", "TPDS8");
			ht.Add ("TPDS9", "TPDS9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			// A null parse result and a missing or empty serverStatus are rejected before the
			// lookup; an unlisted status also returns, with nothing logged.
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_PickDeck message = JsonConvert.DeserializeObject<RES_PickDeck>(json);
			GameMaster.PickDeck(message);
		}
	}
}
