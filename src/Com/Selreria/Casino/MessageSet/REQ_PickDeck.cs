/*
 * PickDeck request naming only the chair, with user and table read at construction.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_PickDeck : BaseMessage
    {
        public string tableId;
        public int chairNumber;

        public REQ_PickDeck(int _chairNumber)
        {
            userId = UserInfo.userId;
            clientStatus = "TPDC0";
            tableId = GameInfo.tableId;
            chairNumber = _chairNumber;
        }
    }
}
