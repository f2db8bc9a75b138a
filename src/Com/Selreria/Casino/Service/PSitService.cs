/*
 * Filters PRES_Sit responses by serverStatus and passes accepted ones to PGameAgent.Sit. Awake
 * caches the agents and builds the code set, and Process reads both, so Awake has to come first.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PSitService : GameService {
		private MasterAgent Master;
		private PGameAgent GameMaster;
		private Hashtable ht;
		public PSitService()
		{
			
		}
		void Awake() {
			Master = MasterAgent.Instance;
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
			// Accepted codes are 0 to 3, 8 and 9; PSIS4 through PSIS7 are discarded.
			ht.Add("PSIS0","PSIS0");
			ht.Add("PSIS1","PSIS1");
			ht.Add("PSIS2","PSIS2");
			ht.Add("PSIS3","PSIS3");
			ht.Add("PSIS8","PSIS8");
			ht.Add("PSIS9","PSIS9");
		}
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_Sit pres_Sit = JsonConvert.DeserializeObject<PRES_Sit> (json);
			GameMaster.Sit(pres_Sit);
		}
	}
}
