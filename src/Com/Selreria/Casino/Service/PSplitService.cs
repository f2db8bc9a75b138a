/*
 * Passes PRES_Split responses to PGameAgent.Split after checking their serverStatus against codes
 * registered in Awake. Unmatched, empty or missing statuses end the call without parsing the full
 * response type.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PSplitService : GameService {
		private MasterAgent Master;
		private PGameAgent GameMaster;
		private Hashtable ht;
		public PSplitService()
		{
			
		}
		void Awake()
		{
			Master = MasterAgent.Instance;
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
			// Accepts 0 to 3, 8 and 9, so a PSPS5 response never reaches the agent.
			ht.Add("PSPS0","PSPS0");
			ht.Add("PSPS1","PSPS1");
			ht.Add("PSPS2","PSPS2");
			ht.Add("PSPS3","PSPS3");
			ht.Add("PSPS8","PSPS8");
            ht.Add("PSPS9", "PSPS9");
        }
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_Split pres_Split = JsonConvert.DeserializeObject<PRES_Split> (json);
			GameMaster.Split(pres_Split);
		}
	}
}
