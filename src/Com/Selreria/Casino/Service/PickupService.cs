/*
 * Forwards RES_Pickup responses to the shared GameAgent rather than PGameAgent, after checking
 * serverStatus against the ten codes TPPS0 to TPPS9 set up in Awake. The JSON is read once as
 * BaseMessage to get the status and again as the full response; statuses outside the set, empty or
 * missing ones, and null parses are dropped silently.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
    public class PickupService : GameService
    {
        private Hashtable ht;
        private GameAgent GameMaster;
        public PickupService()
        {

        }
        void Awake()
        {
            GameMaster = GameAgent.Instance;

            ht = new Hashtable();
            ht.Add("TPPS0", "TPPS0");
            ht.Add("TPPS1", "TPPS1");
            ht.Add("TPPS2", "TPPS2");
            ht.Add("TPPS3", "TPPS3");
            ht.Add("TPPS4", "TPPS4");
            ht.Add("TPPS5", "TPPS5");
            ht.Add("TPPS6", "TPPS6");
            ht.Add("TPPS7", "TPPS7");
            ht.Add("TPPS8", "TPPS8");
            ht.Add("TPPS9", "TPPS9");
        }

        public override void Process(string json)
        {
            BaseMessage message = JsonConvert.DeserializeObject<BaseMessage>(json);
            if (message == null || string.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus))
            {
                return;
            }
            RES_Pickup res_Pickup = JsonConvert.DeserializeObject<RES_Pickup>(json);
            GameMaster.Pickup(res_Pickup);
        }

    }
}
