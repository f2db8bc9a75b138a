/*
 * Picks chat responses out of the broadcast stream by their TCHS status codes and delivers them as
 * RES_Chat to the game agent's ChattingMessage handler.
 */
using UnityEngine;
using System.Collections;

using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;

namespace Com.Selreria.Casino.Service
{
    public class ChattingService : GameService
    {

        private Hashtable ht;
        private GameAgent GameMaster;

        public ChattingService()
        {

        }

        void Awake()
        {
            // Fetched once in Awake; Process uses this cached reference and the table below, so it
            // expects Awake to have run before the first message arrives.
            GameMaster = GameAgent.Instance;
            ht = new Hashtable();
            ht.Add("TCHS0", "TCHS0");
            ht.Add("TCHS1", "TCHS1");
            ht.Add("TCHS8", "TCHS8");
            ht.Add("TCHS9", "TCHS9");
        }

        public override void Process(string json)
        {
            Com.Selreria.Casino.MessageSet.BaseMessage baseMessage = JsonConvert.DeserializeObject<Com.Selreria.Casino.MessageSet.BaseMessage>(json);
            if (baseMessage == null || string.IsNullOrEmpty(baseMessage.serverStatus) || !ht.ContainsKey(baseMessage.serverStatus))
            {
                return;
            }
            RES_Chat message = JsonConvert.DeserializeObject<RES_Chat>(json);
            GameMaster.ChattingMessage(message);
        }
    }
}
