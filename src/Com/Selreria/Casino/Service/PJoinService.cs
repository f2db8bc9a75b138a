/*
 * Forwards PRES_Join responses to PGameAgent.Join after a status check against the code set filled
 * in Awake; rejected messages are skipped with no callback. The same JSON string is deserialized
 * twice per accepted call.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PJoinService : GameService {
		private MasterAgent Master;
		private PGameAgent GameMaster;
		private Hashtable ht;
		public PJoinService()
		{
			
		}
		void Awake()
		{
			Master = MasterAgent.Instance;
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
            // Codes 0, 1, 2, 5, 8 and 9 pass; PJOS3 or PJOS4 would be dropped.
            ht.Add("PJOS0", "PJOS0");
            ht.Add("PJOS1", "PJOS1");
            ht.Add("PJOS2", "PJOS2");
            ht.Add("PJOS5", "PJOS5");
            ht.Add("PJOS8", "PJOS8");
            ht.Add("PJOS9", "PJOS9");
        }
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_Join pres_Join = JsonConvert.DeserializeObject<PRES_Join> (json);
			GameMaster.Join(pres_Join);
		}
	}
}
