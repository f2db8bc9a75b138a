/*
 * Forwards RES_PotResult responses to GameAgent.PotResult when serverStatus is exactly TPRS0;
 * every other status, including an empty one, ends the call before the full parse.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PotResultService : GameService {
		private Hashtable ht;
		private GameAgent GameMaster;
		public PotResultService()
		{

		}
		void Awake()
		{
			// Set only here, so Process needs Awake to have run first.
			GameMaster = GameAgent.Instance;
			
			ht = new Hashtable();
			ht.Add("TPRS0","TPRS0");
		}
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			RES_PotResult res_PotResult = JsonConvert.DeserializeObject<RES_PotResult> (json);
			GameMaster.PotResult(res_PotResult);
		}
    }
}
