/*
 * Routes TPMS status messages from the broadcast JSON to the game agent's PickDump handler as
 * RES_PickDump; codes TPMS5 and TPMS6 are not accepted.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class PickDumpService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public PickDumpService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TPMS0", "TPMS0");
			ht.Add ("TPMS1", "TPMS1");
			ht.Add ("TPMS2", "TPMS2");
			ht.Add ("TPMS3", "TPMS3");
			ht.Add ("TPMS4", "TPMS4");
			ht.Add ("TPMS7", "TPMS7");
			ht.Add ("TPMS8", "TPMS8");
			ht.Add ("TPMS9", "TPMS9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			// Reached only for listed codes; the full JSON is parsed again so that fields beyond
			// serverStatus are read into RES_PickDump.
			RES_PickDump message = JsonConvert.DeserializeObject<RES_PickDump>(json);
			GameMaster.PickDump(message);
		}
	}
}
