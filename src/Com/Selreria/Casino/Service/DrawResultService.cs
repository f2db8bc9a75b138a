/*
 * Routes TFIS status messages from the broadcast JSON to the game agent's DrawResult handler after
 * parsing them as RES_DrawResult; the accepted list skips TFIS4 through TFIS6.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class DrawResultService :GameService
	{

		 
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public DrawResultService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TFIS0", "TFIS0");
			ht.Add ("TFIS1", "TFIS1");
			ht.Add ("TFIS2", "TFIS2");
			ht.Add ("TFIS3", "TFIS3");
			ht.Add ("TFIS7", "TFIS7");
			ht.Add ("TFIS8", "TFIS8");
			ht.Add ("TFIS9", "TFIS9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			// Only reached for accepted codes; the typed object is passed on with no check of its
			// other fields.
			RES_DrawResult message = JsonConvert.DeserializeObject<RES_DrawResult>(json);
			GameMaster.DrawResult(message);
		}
	}
}
