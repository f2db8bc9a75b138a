/*
 * Start response with a table id and betTime; unlike the other messages, it does not derive from
 * BaseMessage.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Start
    {
        public string tableId;
        public int betTime;
    }
}
