/*
 * Dealer response that carries only a table id.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Dealer : BaseMessage
    {
        public string tableId;
    }
}
