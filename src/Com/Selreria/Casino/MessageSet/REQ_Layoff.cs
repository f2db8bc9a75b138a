/*
 * Layoff request: the constructor reads userId and chairNumber from the target Player, so
 * layoffPlayer must not be null. It also carries the card, the meld index and the sender's own
 * chair at the GameInfo table.
 */
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Layoff : BaseMessage
    {
        public string tableId;
        public int chairNumber;	
        public long layoffUserId;    // Add - Mobile용
        public int layoffChairNumber;  // Add - Mobile용
        public int layoffMeldIndex;
        public string layoffCard;

        public REQ_Layoff(Player layoffPlayer,string _card, int _layoffMeldIndex, int _chairNumber)
        {
            userId = UserInfo.userId;
            clientStatus = "TLAC0";
            tableId = GameInfo.tableId;
            chairNumber = _chairNumber;
            layoffUserId = layoffPlayer.userId;
            layoffChairNumber = layoffPlayer.chairNumber;
            layoffCard = _card;
            layoffMeldIndex = _layoffMeldIndex;
        }
    }
}
