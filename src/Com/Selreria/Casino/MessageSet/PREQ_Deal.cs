/*
 * Deal request whose constructor fills every field, taking the chair from
 * PGameInfo.mainChairNumber and the yes/no choice from its argument.
 */
using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_Deal : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public bool isDeal;

        public PREQ_Deal(bool isDeal)
        {
            userId = UserInfo.userId;
            clientStatus = "PDEC0";
            tableId = PGameInfo.tableId;
            chairNumber = PGameInfo.mainChairNumber;
            this.isDeal = isDeal;
        }
    }
}
