/*
 * Forwards emoticon responses, recognised by TEMS status codes, to the game agent's Emoticon
 * handler as RES_Emoticon.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;


using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class EmoticonService :GameService
	{
		
		private Hashtable ht;
		
		private MasterAgent Master;
		private GameAgent GameMaster;
		
		public EmoticonService(){
			
		}
		
		void Awake()
		{
			Master = MasterAgent.Instance;
			// GameMaster is only fetched when the active scene is named Room; in any other scene
			// it stays null, while Master is fetched in every scene.
			if(SceneManager.GetActiveScene().name == "Room")
			{
				GameMaster = GameAgent.Instance;
			}
			  
			// The accepted codes are TEMS0, 1, 8 and 9, and the table is built whatever the scene.
			ht = new Hashtable();
			ht.Add ("TEMS0", "TEMS0");
			ht.Add ("TEMS1", "TEMS1");
			ht.Add ("TEMS8", "TEMS8");
			ht.Add ("TEMS9", "TEMS9");
		}
		
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_Emoticon message = JsonConvert.DeserializeObject<RES_Emoticon>(json);
			GameMaster.Emoticon(message);
		}
	}
}
