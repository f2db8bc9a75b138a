/*
 * Emoticon response with the sender chair, the emoticon, and the target user and chair.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Emoticon : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public string emoticon;
        public long targetUserId;
        public string targetChairNumber;
    }
}
