/*
 * Meld request with a card string and a meld index for the sender's chair at the GameInfo table,
 * stamped with the current user id.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Meld : BaseMessage
    {
        public string tableId;
        public int chairNumber;	
        public string cardInfo;
        public int meldIndex;

        public REQ_Meld(string _cardInfo, int _meldIndex, int _chairNumber)
        {
            userId = UserInfo.userId;
            clientStatus = "TMEC0";
            tableId = GameInfo.tableId;
            chairNumber = _chairNumber;
            cardInfo = _cardInfo;
            meldIndex = _meldIndex;
        }
    }
}
