/*
 * Accepts TDUS status messages from the broadcast stream, parses them as RES_Dump and passes them
 * to the game agent's Dump handler; TDUS6 is not among the accepted codes.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class DumpService :GameService
	{
		 
		private Hashtable ht;
		private GameAgent GameMaster;
		
		
		public DumpService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TDUS0", "TDUS0");
			ht.Add ("TDUS1", "TDUS1");
			ht.Add ("TDUS2", "TDUS2");
			ht.Add ("TDUS3", "TDUS3");
			ht.Add ("TDUS4", "TDUS4");
			ht.Add ("TDUS5", "TDUS5");
			ht.Add ("TDUS7", "TDUS7");
			ht.Add ("TDUS8", "TDUS8");
			ht.Add ("TDUS9", "TDUS9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			// Each service checks only its own code table, so a code listed in two services'
			// tables would be handled by both of them.
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_Dump message = JsonConvert.DeserializeObject<RES_Dump>(json);
			GameMaster.Dump(message);
		}
	}
}
