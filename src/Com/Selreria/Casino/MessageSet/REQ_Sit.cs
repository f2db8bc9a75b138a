/*
 * Sit request for a chair at the GameInfo table, with the current user id.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Sit : BaseMessage
    {
        public string tableId;
        public int chairNumber;

        public REQ_Sit(int _chairNumber)
        {
            userId = UserInfo.userId;
            clientStatus = "TSIC0";
            tableId = GameInfo.tableId;
            chairNumber = _chairNumber;
        }
    }
}
