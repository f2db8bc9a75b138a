/*
 * Join request for the GameInfo table, filled entirely from shared state when it is constructed.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Join : BaseMessage
    {
        public string tableId;

        public REQ_Join()
        {
            userId = UserInfo.userId;
            clientStatus = "TJOC0";
            tableId = GameInfo.tableId;
        }
    }
}
