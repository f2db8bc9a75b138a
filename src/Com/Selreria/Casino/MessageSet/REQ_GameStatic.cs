/*
 * GameStatic request for a caller-given table id, stamped with the current user id.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_GameStatic : BaseMessage
    {
        public string tableId;

        public REQ_GameStatic(string _tableId)
        {
            userId = UserInfo.userId;
            clientStatus = "TGLC0";
            tableId = _tableId;
        }
    }
}
