/*
 * Filters broadcast JSON for TLAS status codes 0 through 9 and forwards matching messages, parsed
 * as RES_Layoff, to the game agent's Layoff handler.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class LayoffService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public LayoffService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TLAS0", "TLAS0");
			ht.Add ("TLAS1", "TLAS1");
			ht.Add ("TLAS2", "TLAS2");
			ht.Add ("TLAS3", "TLAS3");
			ht.Add ("TLAS4", "TLAS4");
			ht.Add ("TLAS5", "TLAS5");
			ht.Add ("TLAS6", "TLAS6");
			ht.Add ("TLAS7", "TLAS7");
			ht.Add ("TLAS8", "TLAS8");
			ht.Add ("TLAS9", "TLAS9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			// With TLAS8 the check passes and the JSON is parsed again as RES_Layoff; with TMES8
			// it returns here, leaving that message to MeldService.
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_Layoff message = JsonConvert.DeserializeObject<RES_Layoff>(json);
			GameMaster.Layoff(message);
		}
	}
}
