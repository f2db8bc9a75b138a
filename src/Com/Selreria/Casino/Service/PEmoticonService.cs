/*
 * Forwards RES_Emoticon responses to PGameAgent.Emoticon once their serverStatus passes a
 * whitelist built in Awake. Each call deserializes the JSON twice: first into BaseMessage for the
 * status check, then into the full response.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PEmoticonService : GameService {
        private MasterAgent Master;
        private PGameAgent PGameMaster;
        private Hashtable ht;
        public PEmoticonService()
		{
			
		}
		// Use this for initialization
		void Awake()
		{
            Master = MasterAgent.Instance;
            PGameMaster = PGameAgent.Instance;
			
			ht = new Hashtable();
            ht.Add("PEMS0", "PEMS0");
            ht.Add("PEMS1", "PEMS1");
            ht.Add("PEMS8", "PEMS8");
            ht.Add("PEMS9", "PEMS9");
        }
		
		public override void Process (string json)
		{
            BaseMessage message = JsonConvert.DeserializeObject<BaseMessage>(json);
            // Empty status strings are treated like missing ones, so a message whose serverStatus
            // is an empty value is dropped.
            if (message == null || string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus)){
				return;
			}
			RES_Emoticon res_Emoticons = JsonConvert.DeserializeObject<RES_Emoticon> (json);
			PGameMaster.Emoticon(res_Emoticons);
		}
	}
}
