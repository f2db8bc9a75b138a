/*
 * Sit response with the seated user's name, image, chair, chips and two bool flags.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Sit : BaseMessage
    {
        public string tableId;
        public string name;
        public string imageUrl;
        public int chairNumber;

        public long userChip;
        public bool isRaceTicket;
        public bool isPendant;
    }
}
