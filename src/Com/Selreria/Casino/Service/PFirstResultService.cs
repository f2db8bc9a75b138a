/*
 * Forwards PRES_FirstResult responses to PGameAgent.FirstResult, accepting only the single status
 * code PFRS0. Awake must run first because it is the only place the code set and the agent
 * reference are assigned.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PFirstResultService : GameService {
        private MasterAgent Master;
        private PGameAgent GameMaster;
        private Hashtable ht;
        public PFirstResultService()
		{
			
		}
		void Awake()
		{
            Master = MasterAgent.Instance;
            GameMaster = PGameAgent.Instance;
            ht = new Hashtable();
            ht.Add("PFRS0", "PFRS0");
        }
        public override void Process(string json)
        {
            BaseMessage message = JsonConvert.DeserializeObject<BaseMessage>(json);
            // Any other status, for example PFRS1, stops processing here, so the agent hears
            // nothing about it.
            if (message == null || string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus))
            {
                return;
            }
            PRES_FirstResult res_FirstResult = JsonConvert.DeserializeObject<PRES_FirstResult>(json);
            GameMaster.FirstResult(res_FirstResult);
        }

    }
}
