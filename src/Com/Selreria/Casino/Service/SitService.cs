/*
 * Forwards RES_Sit responses to GameAgent.Sit once their serverStatus passes a ten-code whitelist
 * built in Awake. The BaseMessage parse only supplies that status; accepted JSON is deserialized a
 * second time into the full type.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class SitService : GameService {
		private MasterAgent Master;
		private GameAgent GameMaster;
		private Hashtable ht;
		public SitService()
		{
			
		}
		void Awake()
		{
			Master = MasterAgent.Instance;
			GameMaster = GameAgent.Instance;
			
			ht = new Hashtable();
			ht.Add("TSIS0", "TSIS0");
			ht.Add("TSIS1", "TSIS1");
			ht.Add("TSIS2", "TSIS2");
			ht.Add("TSIS3", "TSIS3");
			ht.Add("TSIS4", "TSIS4");
			ht.Add("TSIS5", "TSIS5");
			ht.Add("TSIS6", "TSIS6");
			ht.Add("TSIS7", "TSIS7");
			ht.Add("TSIS8","TSIS8");
			ht.Add("TSIS9","TSIS9");
		}
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			// Any TSIS code from 0 to 9 passes; a two-digit one such as TSIS10 does not.
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			RES_Sit res_Sit = JsonConvert.DeserializeObject<RES_Sit> (json);
			GameMaster.Sit(res_Sit);
		}
	}
}
