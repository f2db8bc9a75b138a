/*
 * Passes PRES_BetStart responses to the shared PGameAgent, but only when their serverStatus is one
 * of the four codes set up in Awake; anything else is ignored silently.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PBetStartService : GameService {
		private Hashtable ht;
		private PGameAgent GameMaster;
		public PBetStartService()
		{
			
		}
		/// <summary>
		/// Must run before Process, which reads both fields set here; PBSS3 through PBSS8 are not
		/// in the set.
		/// </summary>
		void Awake()
		{
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
			ht.Add("PBSS0", "PBSS0");
			ht.Add("PBSS1", "PBSS1");
			ht.Add("PBSS2", "PBSS2");
			ht.Add("PBSS9", "PBSS9");
		}
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_BetStart pres_BetStart = JsonConvert.DeserializeObject<PRES_BetStart> (json);
			GameMaster.BetStart(pres_BetStart);
		}
	}
}
