/*
 * Leave request for the current table, filled entirely at construction from UserInfo and
 * PGameInfo.
 */
using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_Out : BaseMessage
    {
        public string tableId;

        public PREQ_Out()
        {
            userId = UserInfo.userId;
            clientStatus = "POUC0";
            tableId = PGameInfo.tableId;
        }
    }
}
