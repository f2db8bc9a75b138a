/*
 * Filters and forwards one kind of server response: Process reads serverStatus through a
 * BaseMessage parse, discards the message unless that code was registered in Awake, then reparses
 * the same JSON as PRES_Bet and passes it to the shared PGameAgent.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PBetService : GameService {
		private Hashtable ht;
		private PGameAgent GameMaster;
		public PBetService()
		{
			
		}
		void Awake()
		{
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
            ht.Add("PBTS0", "PBTS0");
            ht.Add("PBTS1", "PBTS1");
            ht.Add("PBTS2", "PBTS2");
            ht.Add("PBTS3", "PBTS3");
            ht.Add("PBTS4", "PBTS4");
            ht.Add("PBTS5", "PBTS5");
            ht.Add("PBTS6", "PBTS6");
            ht.Add("PBTS7", "PBTS7");
            ht.Add("PBTS8", "PBTS8");
            ht.Add("PBTS9", "PBTS9");
            ht.Add("PBTS10", "PBTS10");
            ht.Add("PBTS11", "PBTS11");
        }

        public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			// Matching is exact and case-sensitive, so PBTS11 passes but PBTS12 or pbts1 is
			// dropped with no error.
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_Bet pres_Bet = JsonConvert.DeserializeObject<PRES_Bet> (json);
			GameMaster.Bet(pres_Bet);
		}
	}
}
