/*
 * Forwards PRES_Stand responses to PGameAgent.Stand when their serverStatus is in the set filled
 * during Awake. Each accepted message is deserialized twice, first into BaseMessage to read the
 * status, then into the full type.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PStandService : GameService {
		private MasterAgent Master;
		private PGameAgent GameMaster;
		private Hashtable ht;
		public PStandService()
		{

		}
		void Awake()
		{
			Master = MasterAgent.Instance;
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
            ht.Add("PSTS0", "PSTS0");
            ht.Add("PSTS1", "PSTS1");
            ht.Add("PSTS2", "PSTS2");
            // PSTS3 is not listed, so it is dropped while PSTS4 passes; codes 5 to 7 are also
            // absent.
            ht.Add("PSTS4", "PSTS4");
            ht.Add("PSTS8", "PSTS8");
            ht.Add("PSTS9", "PSTS9");
        }

        public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_Stand pres_Stand = JsonConvert.DeserializeObject<PRES_Stand> (json);
			GameMaster.Stand(pres_Stand);
		}
	}
}
