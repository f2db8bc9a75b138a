/*
 * Handles auto card messages. Awake builds the set of accepted status codes, and Process
 * deserializes the JSON twice: once to read serverStatus, and again into RES_AutoCard for
 * GameAgent.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Newtonsoft.Json;
using System;
using System.Collections;
using UnityEngine;

namespace Com.Selreria.Casino.Service
{
    public class AutoCardService: GameService
    {
        Hashtable ht;
        private GameAgent GameMaster;
        private void Awake()
        {
            GameMaster = GameAgent.Instance;

            // Each key equals its value, so a lookup by key or by value accepts the same six
            // codes. Process needs Awake to have run first.
            ht = new Hashtable();

            ht.Add("TAUS0", "TAUS0");
            ht.Add("TAUS1", "TAUS1");
            ht.Add("TAUS2", "TAUS2");
            ht.Add("TAUS3", "TAUS3");
            ht.Add("TAUS8", "TAUS8");
            ht.Add("TAUS9", "TAUS9");
        }

        public override void Process(string json)
        {
            BaseMessage message = JsonConvert.DeserializeObject<BaseMessage>(json);
            // A null message, an empty status or an unlisted code such as "TAUS4" returns
            // silently; malformed JSON throws from the call above.
            if (message == null || String.IsNullOrEmpty(message.serverStatus) || !ht.ContainsKey(message.serverStatus))
            { 
                return;
            }

            RES_AutoCard resMessage = JsonConvert.DeserializeObject<RES_AutoCard>(json);
            GameMaster.AutoCard(resMessage);
        }
    }
}
