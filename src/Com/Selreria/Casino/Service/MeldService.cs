/*
 * Picks TMES status messages from the broadcast JSON and hands them, parsed as RES_Meld, to the
 * game agent's Meld handler; TMES6 is not accepted.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class MeldService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public MeldService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TMES0", "TMES0");
			ht.Add ("TMES1", "TMES1");
			ht.Add ("TMES2", "TMES2");
			ht.Add ("TMES3", "TMES3");
			ht.Add ("TMES4", "TMES4");
			ht.Add ("TMES5", "TMES5");
			ht.Add ("TMES7", "TMES7");
			ht.Add ("TMES8", "TMES8");
			ht.Add ("TMES9", "TMES9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			// The table check returns before the typed parse, so a rejected message is
			// deserialized only once in this service.
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_Meld message = JsonConvert.DeserializeObject<RES_Meld>(json);
			GameMaster.Meld(message);
		}
	}
}
