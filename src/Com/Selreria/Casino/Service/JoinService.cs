/*
 * Accepts join responses identified by TJOS status codes and passes them as RES_Join to the game
 * agent's Join handler.
 */
using UnityEngine;
using System.Collections;

using System.Linq;

using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
	public class JoinService :GameService
	{
		
		private Hashtable ht;
		private GameAgent GameMaster;
		
		public JoinService(){
			
		}
		
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			// TJOS3 to TJOS7 are absent, so messages with those statuses are dropped.
			ht = new Hashtable();
			ht.Add ("TJOS0", "TJOS0");
			ht.Add ("TJOS1", "TJOS1");
			ht.Add ("TJOS2", "TJOS2");
			ht.Add ("TJOS8", "TJOS8");
			ht.Add ("TJOS9", "TJOS9");
		}
		
		public override void Process (string json)
		{
			Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
			// A GPS1 message also parses as RES_Join, but it fails this check and is left to
			// GameReconnectService.
			if (baseMessage == null || string.IsNullOrEmpty (baseMessage.serverStatus ) || !ht.ContainsKey (baseMessage.serverStatus)) {
				return ;
			}
			RES_Join message = JsonConvert.DeserializeObject<RES_Join>(json);
			GameMaster.Join(message);
		}
	}
}
