/*
 * Draw request for a chair at the GameInfo table, stamped with the current user id.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Draw : BaseMessage
    {
        public string tableId;
        public int chairNumber;

        public REQ_Draw(int _chairNumber)
        {
            userId = UserInfo.userId;
            clientStatus = "TDRC0";
            chairNumber = _chairNumber;
            tableId = GameInfo.tableId;
        }
    }
}
