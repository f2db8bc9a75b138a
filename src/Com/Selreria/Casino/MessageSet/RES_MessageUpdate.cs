namespace Com.Selreria.Casino.MessageSet
{
    /// <summary>
    /// Reply to "Message/update"; only the code is read.
    /// </summary>
    public class RES_MessageUpdate : BaseMessage
    {
        public RES_MessageUpdate(){}
    }
}
