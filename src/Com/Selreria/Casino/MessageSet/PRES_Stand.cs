/*
 * Stand response naming only the next seat to act and that seat's split and double flags.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_Stand : BaseMessage
    {
        public string tableId;
        public long nextUserId;
        public int nextChairNumber;
        public bool nextUserIsSplit;
        public bool nextUserIsDouble;
    }
}
