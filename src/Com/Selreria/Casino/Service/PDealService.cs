/*
 * Gates PRES_Deal responses on their serverStatus and forwards accepted ones to PGameAgent.Deal.
 * Awake caches both singleton agents and fills the accepted-code set, so it has to run before
 * Process.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PDealService : GameService {
		private MasterAgent Master;
		private PGameAgent GameMaster;
		private Hashtable ht;
		public PDealService ()
		{

		}
		void Awake() {
			Master = MasterAgent.Instance;
			GameMaster = PGameAgent.Instance;
		
			ht = new Hashtable();
            // Accepted codes are 0 to 5 and 9; a PDES7 message, for example, is discarded.
            ht.Add("PDES0", "PDES0");
            ht.Add("PDES1", "PDES1");
            ht.Add("PDES2", "PDES2");
            ht.Add("PDES3", "PDES3");
            ht.Add("PDES4", "PDES4");
            ht.Add("PDES5", "PDES5");
            ht.Add("PDES9", "PDES9");
        }

        public override void Process(string json)
        {
            BaseMessage message = JsonConvert.DeserializeObject<BaseMessage>(json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			// Reparsing the same string fills the fields the BaseMessage parse ignored.
			PRES_Deal pres_Deal = JsonConvert.DeserializeObject<PRES_Deal> (json);
			GameMaster.Deal(pres_Deal);
		}
	}
}
