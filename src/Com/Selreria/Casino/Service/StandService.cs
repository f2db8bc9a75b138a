/*
 * Hands RES_Stand responses to GameAgent.Stand when serverStatus is TSTS0, 1, 8 or 9, and drops
 * everything else without a callback.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class StandService : GameService {
		private MasterAgent Master;
		private GameAgent GameMaster;
		private Hashtable ht;
		public StandService()
		{

		}
		void Awake() {
			Master = MasterAgent.Instance;
			// Process reads this reference and ht, both set only in Awake, so Awake must precede
			// the first message.
			GameMaster = GameAgent.Instance;
			
			ht = new Hashtable();
			ht.Add("TSTS0", "TSTS0");
			ht.Add("TSTS1", "TSTS1");
			ht.Add("TSTS8", "TSTS8");
			ht.Add("TSTS9", "TSTS9");
		}

        public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			RES_Stand res_Stand = JsonConvert.DeserializeObject<RES_Stand> (json);
			GameMaster.Stand(res_Stand);
		}
	}
}
