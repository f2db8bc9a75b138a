/*
 * Layoff response with the layoff target, the card and the meld index, plus jumsu and mission
 * fields like those in RES_Meld.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Layoff : BaseMessage
    {
        public string tableId;
        public int chairNumber;	
        public long layoffUserId;    
        public int layoffChairNumber; 
        public string layoffCard;
        public int layoffMeldIndex;
        public int jumsu;
        public string missionCards;
        public int missionMultiFly;
    }
}
