using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    /// <summary>
    /// Stand response with the chair that stood and the table's pots.
    /// </summary>
    public class RES_Stand : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public List<Pot> potList;
    }
}
