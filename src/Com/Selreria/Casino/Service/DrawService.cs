/*
 * Filters broadcast JSON for TDRS status codes and forwards matching messages as RES_Draw to the
 * game agent's Draw handler.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;


namespace Com.Selreria.Casino.Service
{
	public class DrawService :GameService
	{
		 
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public DrawService(){
			
		}
		
		/// <summary>
		/// Declared before Awake, but it still depends on it: ht and GameMaster are only set when
		/// Unity runs Awake on this component.
		/// </summary>
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_Draw message = JsonConvert.DeserializeObject<RES_Draw>(json);
			GameMaster.Draw(message);
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TDRS0", "TDRS0");
			ht.Add ("TDRS1", "TDRS1");
			ht.Add ("TDRS2", "TDRS2");
			ht.Add ("TDRS3", "TDRS3");
			ht.Add ("TDRS7", "TDRS7");
			ht.Add ("TDRS8", "TDRS8");
			ht.Add ("TDRS9", "TDRS9");
		}
	}
}
