/*
 * Sit request for a given chair at the current table; user and table are read from UserInfo and
 * PGameInfo when it is constructed.
 */
using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_Sit : BaseMessage
    {
        public string tableId;
        public int chairNumber;

        public PREQ_Sit(int chairNum)
        {
            userId = UserInfo.userId;
            clientStatus = "PSIC0";
            tableId = PGameInfo.tableId;
            chairNumber = chairNum;
        }
    }
}
