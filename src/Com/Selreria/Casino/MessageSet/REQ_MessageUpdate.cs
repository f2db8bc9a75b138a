namespace Com.Selreria.Casino.MessageSet
{
    /// <summary>
    /// Reads or deletes an inbox message (sent to "Message/update"); actionType is a
    /// MESSAGE_ACTION_TYPE name.
    /// </summary>
    public class REQ_MessageUpdate : BaseMessage
    {
        public int messageNum;
        public string actionType;

        public REQ_MessageUpdate()
        {

        }
    }
}
