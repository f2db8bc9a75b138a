/*
 * Forwards PRES_Shuffle responses to PGameAgent.Shuffle, but only when serverStatus is exactly
 * PSHS0; the BaseMessage parse exists just to read that status before the full parse.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PShuffleService : GameService {
		private MasterAgent Master;
		private PGameAgent GameMaster;
		private Hashtable ht;
		public PShuffleService()
		{
			
		}
		void Awake()
		{
			Master = MasterAgent.Instance;
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
			// The set holds one code, so any other status, such as PSHS1, is dropped.
			ht.Add("PSHS0","PSHS0");
		}
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_Shuffle pres_Shuffle = JsonConvert.DeserializeObject<PRES_Shuffle> (json);
			GameMaster.Shuffle(pres_Shuffle);
		}
	}
}
