/*
 * Response pairing a chair and a card position with a card string.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_DealerCardChoice : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public string card;
        public string cardPosition;
    }
}
