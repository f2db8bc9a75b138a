/*
 * PickDump request carrying a card string and a chair for the GameInfo table.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_PickDump : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public string cardInfo;

        public REQ_PickDump(string _card, int _chairNumber)
        {
            userId = UserInfo.userId;
            clientStatus = "TPMC0";
            tableId = GameInfo.tableId;
            chairNumber = _chairNumber;
            cardInfo = _card;
        }
    }
}
