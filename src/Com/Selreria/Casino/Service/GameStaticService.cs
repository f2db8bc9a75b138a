/*
 * Routes TGLS status messages, codes 0 through 9, to the game agent's GameStatic handler after
 * parsing them as RES_GameStatic.
 */
using UnityEngine;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class GameStaticService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public GameStaticService (){}
		
		
		void Awake()
		{
			// Cached here for Process, taken from GameAgent.Instance when the component wakes.
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TGLS0", "TGLS0");
			ht.Add ("TGLS1", "TGLS1");
			ht.Add ("TGLS2", "TGLS2");
			ht.Add ("TGLS3", "TGLS3");
			ht.Add ("TGLS4", "TGLS4");
			ht.Add ("TGLS5", "TGLS5");
			ht.Add ("TGLS6", "TGLS6");
			ht.Add ("TGLS7", "TGLS7");
			ht.Add ("TGLS8", "TGLS8");
			ht.Add ("TGLS9", "TGLS9");
		}
		
		
		public override void Process (string json)
		{
			// The first pass only reads the BaseMessage fields to find serverStatus; if the JSON
			// is the literal null, the result is null and the method returns.
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_GameStatic message = JsonConvert.DeserializeObject<RES_GameStatic>(json);
			GameMaster.GameStatic(message);

		}
	}
}
