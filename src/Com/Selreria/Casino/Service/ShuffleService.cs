/*
 * Accepts only status TSHS0 and hands the matching RES_Shuffle response to GameAgent.Shuffle;
 * other statuses return early. Process relies on Awake having filled the code set and agent
 * reference.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class ShuffleService : GameService {
		private Hashtable ht;
		private GameAgent GameMaster;
		public ShuffleService()
		{

		}
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			
			ht = new Hashtable();
			ht.Add("TSHS0", "TSHS0");
		}
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			RES_Shuffle res_Shuffle = JsonConvert.DeserializeObject<RES_Shuffle> (json);
			GameMaster.Shuffle(res_Shuffle);
		}
	}
}
