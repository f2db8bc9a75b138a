/*
 * Leave response with the chair that left and the table's pots.
 */
using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Out : BaseMessage
    {
        public string tableId;
        public int chairNumber;	
        public List<Pot> potList;
    }
}
