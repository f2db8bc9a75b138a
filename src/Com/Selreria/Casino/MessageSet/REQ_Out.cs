/*
 * Leave request taking table and chair from its arguments; the int chair is widened into the long
 * chairNumber field.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Out : BaseMessage
    {
        public string tableId;
        public long chairNumber;

        public REQ_Out(string _tableId, int _chairNumber)
        {
            userId = UserInfo.userId;
            tableId = _tableId;
            clientStatus = "TOUC0";
            chairNumber = _chairNumber;
        }
    }
}
