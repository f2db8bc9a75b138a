/*
 * Stand request for a chair at the GameInfo table; unlike PREQ_Stand, it names the chair.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Stand : BaseMessage
    {
        public string tableId;
        public int chairNumber;	

        public REQ_Stand(int _chairNumber)
        {
            userId = UserInfo.userId;
            clientStatus = "TSTC0";
            tableId = GameInfo.tableId;
            chairNumber = _chairNumber;
        }
    }
}
