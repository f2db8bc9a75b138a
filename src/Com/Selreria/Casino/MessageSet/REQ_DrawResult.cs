/*
 * Request reporting a DRAW_RESULT status for a chair at the GameInfo table, built from its
 * arguments and shared state.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_DrawResult : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public DRAW_RESULT status;

        public REQ_DrawResult(DRAW_RESULT _status, int _chairNumber)
        {
            userId = UserInfo.userId;
            clientStatus = "TFIC0";
            tableId = GameInfo.tableId;
            chairNumber = _chairNumber;
            status = _status;
        }
    }
}
