/*
 * Accepts only messages whose serverStatus is exactly TCMS0, parses them as RES_CardMission and
 * hands them to the game agent's CardMission handler.
 */
using UnityEngine;
using System.Collections;

using Com.Selreria.Casino.MessageSet;
using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class CardMissionService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		public CardMissionService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			ht = new Hashtable();
			ht.Add ("TCMS0", "TCMS0");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			// A null parse result, a missing or empty status, or any other code ends processing
			// here, leaving the message to whichever other service lists that code.
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_CardMission message = JsonConvert.DeserializeObject<RES_CardMission>(json);
			GameMaster.CardMission(message);
		}
	}
}
