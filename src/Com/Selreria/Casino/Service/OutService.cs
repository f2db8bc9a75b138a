/*
 * Forwards TOUS status messages, parsed as RES_Out, to the game agent's Out handler; codes not
 * listed in Awake, such as TOUS6, are ignored.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class OutService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public OutService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TOUS0", "TOUS0");
			ht.Add ("TOUS1", "TOUS1");
			ht.Add ("TOUS2", "TOUS2");
			ht.Add ("TOUS3", "TOUS3");
			ht.Add ("TOUS4", "TOUS4");
			ht.Add ("TOUS5", "TOUS5");
			ht.Add ("TOUS7", "TOUS7");
			ht.Add ("TOUS8", "TOUS8");
			ht.Add ("TOUS9", "TOUS9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			// Relies on Awake having filled ht and GameMaster; each accepted message is
			// deserialized twice, once for the status and once as RES_Out.
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_Out message = JsonConvert.DeserializeObject<RES_Out>(json);
			GameMaster.Out(message);
		}
	}
}
