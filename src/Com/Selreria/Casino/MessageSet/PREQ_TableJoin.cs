/*
 * Table join request holding the current user id and, in tabId, the table id passed to the
 * constructor.
 */
using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_TableJoin : BaseMessage
    {
        public string tabId;
        public PREQ_TableJoin(string _tabId)
        {
            userId = UserInfo.userId;
            tabId = _tabId;
        }
    }
}
