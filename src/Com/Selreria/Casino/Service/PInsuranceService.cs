/*
 * Checks the serverStatus of incoming JSON against six accepted codes and, on a match,
 * deserializes it as PRES_Insurance for PGameAgent.Insurance. Both agent references come from
 * singletons in Awake, which therefore has to run before Process.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PInsuranceService : GameService {
		private MasterAgent Master;
		private PGameAgent GameMaster;
		private Hashtable ht;
		public PInsuranceService()
		{
			
		}
		void Awake()
		{
			Master = MasterAgent.Instance;
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
			ht.Add("PINS0","PINS0");
            ht.Add("PINS1", "PINS1");
            ht.Add("PINS2", "PINS2");
            ht.Add("PINS3", "PINS3");
            ht.Add("PINS8", "PINS8");
            ht.Add("PINS9", "PINS9");
        }
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			// Rejected input produces no log or callback; the method simply returns.
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_Insurance pres_Insurance = JsonConvert.DeserializeObject<PRES_Insurance> (json);
			GameMaster.Insurance(pres_Insurance);
		}
	}
}
