/*
 * Pot result response with a chair's chip total, its pot chips and the list of pot codes involved.
 */
using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    public class RES_PotResult : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public long userChip;
        public long potChip;
        public List<int> potCodeList;
    }
}
