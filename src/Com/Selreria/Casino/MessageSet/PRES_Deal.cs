/*
 * Deal response; the three chair lists arrive as single strings, not lists, so any parsing happens
 * in the caller.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_Deal : BaseMessage
    {
        public string tableId;
        public long userChip;
        public int chairNumber;
        public bool isDeal;
        public string standChairNumbers;
        public string minChairNumbers;
        public string maxChairNumbers;
    }
}
