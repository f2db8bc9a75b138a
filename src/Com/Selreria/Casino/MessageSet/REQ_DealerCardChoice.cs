/*
 * Request sending a card position string for a chair; user and table are read from UserInfo and
 * GameInfo at construction.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_DealerCardChoice : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public string cardPosition;

        public REQ_DealerCardChoice(string _cardPosition, int _chairNumber)
        {
            userId = UserInfo.userId;
            clientStatus = "TDCC0";
            tableId = GameInfo.tableId;
            chairNumber = _chairNumber;
            cardPosition = _cardPosition;
        }
    }
}
