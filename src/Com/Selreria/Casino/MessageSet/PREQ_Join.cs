/*
 * Join request carrying the current user id, a fixed status code and a table id passed in by the
 * caller.
 */
using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_Join : BaseMessage
    {
        public string tableId;

        public PREQ_Join(string tableId)
        {
            userId = UserInfo.userId;
            this.tableId = tableId;
            clientStatus = "PJOC0";
        }
    }
}
