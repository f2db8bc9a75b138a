/*
 * Table join response giving a table id and a game server url.
 */
using UnityEngine;

namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_TableJoin : BaseMessage
    {
        public string tableId;
        public string gameServerUrl;
    }
}
