/*
 * Hands PRES_Out responses to PGameAgent.Out when their serverStatus is POUS0, 1, 8 or 9, and
 * ignores all others.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class POutService : GameService {
		private Hashtable ht;
		private PGameAgent GameMaster;
		public POutService()
		{

		}
		void Awake() {
			// Assigned only here, so Process must not run before Awake, or ht is null and
			// ContainsKey throws.
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
			ht.Add("POUS0", "POUS0");
			ht.Add("POUS1", "POUS1");
			ht.Add("POUS8", "POUS8");
			ht.Add("POUS9", "POUS9");
		}
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_Out pres_Out = JsonConvert.DeserializeObject<PRES_Out> (json);
			GameMaster.Out(pres_Out);
		}
	}
}
