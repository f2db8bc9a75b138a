/*
 * Hit request built from a chair, a card-set index and a hit type. The constructor does not set
 * doubleBetIndex, so it stays 0 unless the caller assigns it.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_Hit : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public int cardInfoIndex;
        public int doubleBetIndex;              // -1 : Hit, -2 이거 아니면 (Double Bet, 가능한 칩 중에서 인덱스)
        public P_HIT_TYPE hitType;

        public PREQ_Hit(int chairNum, int cardInfoIndex, P_HIT_TYPE type)
        {
            clientStatus = "PHIC0";
            tableId = PGameInfo.tableId;
            chairNumber = chairNum;
            this.cardInfoIndex = cardInfoIndex;
            hitType = type;
        }
    }
}
