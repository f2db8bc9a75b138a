/*
 * Bet request: the constructor stamps user id, a fixed status code and table id, and leaves chair,
 * target chair, chip amount and bet type for the caller to set.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_Bet : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public int targetChairNumber;
        public long betChip;
        public P_BET_TYPE betType;

        public PREQ_Bet()
        {
            userId = UserInfo.userId;
            clientStatus = "PBTC0";
            tableId = PGameInfo.tableId;
        }
    }
}
