/*
 * PickDump response with a chair, a card string and jumsu.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_PickDump : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public string cardInfo;
        public int jumsu;
    }
}
