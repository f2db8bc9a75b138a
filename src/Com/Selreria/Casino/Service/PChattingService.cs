/*
 * Forwards RES_Chat responses to the shared PGameAgent after checking serverStatus against the
 * codes registered in Awake, parsing the JSON once as BaseMessage for the status and again as the
 * full response.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PChattingService : GameService {
        private MasterAgent Master;
        private PGameAgent PGameMaster;
        private Hashtable ht;
        public PChattingService() {

        }
        void Awake() {
            PGameMaster = PGameAgent.Instance;

            ht = new Hashtable();
            ht.Add("PCHS0", "PCHS0");
            ht.Add("PCHS1", "PCHS1");
            ht.Add("PCHS8", "PCHS8");
            ht.Add("PCHS9", "PCHS9");
        }

        public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			// A null parse, a missing or empty status, or an unlisted code such as PCHS2 all end
			// here without a call.
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			RES_Chat res_Chatting = JsonConvert.DeserializeObject<RES_Chat> (json);
			PGameMaster.ChattingMessage(res_Chatting);
		}
	}
}
