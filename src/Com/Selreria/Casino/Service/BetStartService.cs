/*
 * Filters broadcast server JSON for the TBTS status codes and forwards matching messages, parsed
 * as Res_BetStart, to the game agent's BetStart handler; anything else is ignored with no error.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class BetStartService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public BetStartService(){}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TBTS0", "TBTS0");
			ht.Add ("TBTS1", "TBTS1");
			ht.Add ("TBTS2", "TBTS2");
			ht.Add ("TBTS3", "TBTS3");
			ht.Add ("TBTS4", "TBTS4");
			ht.Add ("TBTS5", "TBTS5");
			ht.Add ("TBTS6", "TBTS6");
			ht.Add ("TBTS7", "TBTS7");
			ht.Add ("TBTS8", "TBTS8");
			ht.Add ("TBTS9", "TBTS9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			// The same JSON is parsed a second time, now into the full response type; the first
			// parse only supplies serverStatus for the filter.
			Res_BetStart message = JsonConvert.DeserializeObject<Res_BetStart>(json);
			GameMaster.BetStart(message);
		}
	}
}
