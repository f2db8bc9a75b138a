/*
 * Forwards RES_TableItem responses to GameAgent.TableItem when their serverStatus is TTIS0 or
 * TTIS1; other, empty or missing statuses stop the call before the full parse.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class TableItemService : GameService {
		private Hashtable ht;
		private GameAgent GameMaster;
		public TableItemService()
		{

		}
		void Awake()
		{
			GameMaster = GameAgent.Instance;
			
			ht = new Hashtable();
			ht.Add("TTIS0","TTIS0");
			ht.Add("TTIS1","TTIS1");
		}
		
		public override void Process (string json)
		{
			BaseMessage message = JsonConvert.DeserializeObject<BaseMessage> (json);
			// A payload that deserializes to null, such as the JSON literal null, is caught here
			// too.
			if (message == null ||string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			RES_TableItem res_TableItem = JsonConvert.DeserializeObject<RES_TableItem> (json);
			GameMaster.TableItem(res_TableItem);
		}
	}
}
