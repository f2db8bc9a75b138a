/*
 * Insurance request: the constructor sets user, table and status code, and leaves chairNumber,
 * insuranceChairNumber and insuranceChip at 0 for the caller to fill.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_Insurance : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public int insuranceChairNumber;
        public long insuranceChip;

        public PREQ_Insurance()
        {
            userId = UserInfo.userId;
            tableId = PGameInfo.tableId;
            clientStatus = "PINC0";
        }
    }
}
