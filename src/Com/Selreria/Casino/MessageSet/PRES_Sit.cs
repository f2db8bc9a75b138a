/*
 * Sit response with the seated user's chair, name, image url and chip total.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_Sit : BaseMessage
    {
        public string tableId;
        public string userName;         // Add - Mobile용
        public int chairNumber;
        public string imageUrl;         // Add - Mobile용
        public long userChip;
    }
}
