/*
 * Passes PRES_Hit responses to PGameAgent.Hit when their serverStatus is one of the codes
 * registered in Awake; the check reads the JSON once as BaseMessage before the full parse.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
    public class PHitService : GameService {
		private Hashtable ht;
		private PGameAgent GameMaster;
		public PHitService()
		{

		}
		void Awake() {
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
            // Codes 0 to 3, 7 and 8 are accepted; PHIS4, PHIS5, PHIS6 and PHIS9 are ignored.
            ht.Add("PHIS0", "PHIS0");
            ht.Add("PHIS1", "PHIS1");
            ht.Add("PHIS2", "PHIS2");
            ht.Add("PHIS3", "PHIS3");
            ht.Add("PHIS7", "PHIS7");
            ht.Add("PHIS8", "PHIS8");
        }

        public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_Hit pres_Hit = JsonConvert.DeserializeObject<PRES_Hit> (json);
			GameMaster.Hit(pres_Hit);
		}
	}
}
