/*
 * Response that carries a table id and a betTime value.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_BetStart : BaseMessage
    {
        public string tableId;
        public int betTime;
    }
}
