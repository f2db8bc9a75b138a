/*
 * PickDeck response with a card string, the deck card count and jumsu for a chair.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_PickDeck : BaseMessage
    {
        public string tableId;
        public int chairNumber;	
        public string cardInfo;
        public int deckCardCount;
        public int jumsu;
    }
}
