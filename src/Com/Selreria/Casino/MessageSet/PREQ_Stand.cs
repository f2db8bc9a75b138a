/*
 * Stand request naming only the user and the table, both read when the object is constructed.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_Stand : BaseMessage
    {
        public string tableId;

        public PREQ_Stand()
        {
            userId = UserInfo.userId;
            clientStatus = "PSTC0";
            tableId = PGameInfo.tableId;
        }
    }
}
