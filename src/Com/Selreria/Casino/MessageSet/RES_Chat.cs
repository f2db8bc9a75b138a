/*
 * Chat response with the table, the message text and the sender name.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Chat : BaseMessage
    {
        public string tableId;
        public string message;
        public string userName;
    }
}
