/*
 * Table list response with a list of P_TabInfo entries.
 */
using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_TableList : BaseMessage
    {
        public List<P_TabInfo> tabList;
    }
}
