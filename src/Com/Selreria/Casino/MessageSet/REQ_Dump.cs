/*
 * Dump request carrying one card string and the chair it comes from, for the GameInfo table.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Dump : BaseMessage
    {
        public string tableId;
        public int chairNumber;	
        public string cardInfo;

        public REQ_Dump(string _card, int _chairNumber)
        {
            userId = UserInfo.userId;
            clientStatus = "TDUC0";
            tableId = GameInfo.tableId;
            chairNumber = _chairNumber;
            cardInfo = _card;
        }
    }
}
