/*
 * Split request shaped like the sit request: the chair comes from the argument, and user and table
 * are read from shared state at construction.
 */
using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_Split : BaseMessage
    {
        public string tableId;
        public int chairNumber;

        public PREQ_Split(int chairNum)
        {
            userId = UserInfo.userId;
            clientStatus = "PSPC0";
            tableId = PGameInfo.tableId;
            chairNumber = chairNum;
        }
    }
}
