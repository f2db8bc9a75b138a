/*
 * Accepts PRES_DealerCard responses whose serverStatus is PDCS0, 1, 8 or 9 and hands them to
 * PGameAgent.DealerCardAction; all other statuses, and JSON that parses to null, are dropped
 * without notice.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PDealerCardService : GameService {
		private Hashtable ht;
		private PGameAgent GameMaster;
		public PDealerCardService()
		{
			
		}
		void Awake()
		{
			// Set here rather than in the constructor; Process throws if called before this Awake
			// runs because ht is still null.
			GameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
            ht.Add("PDCS0", "PDCS0");
            ht.Add("PDCS1", "PDCS1");
            ht.Add("PDCS8", "PDCS8");
            ht.Add("PDCS9", "PDCS9");
        }
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			PRES_DealerCard res_DealerCards = JsonConvert.DeserializeObject<PRES_DealerCard> (json);
			GameMaster.DealerCardAction(res_DealerCards);
		}
	}
}
