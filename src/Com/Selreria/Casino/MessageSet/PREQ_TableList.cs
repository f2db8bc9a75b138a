/*
 * Table list request that carries only the current user id.
 */
using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    public class PREQ_TableList : BaseMessage
    {
        public PREQ_TableList()
        {
            userId = UserInfo.userId;
        }
    }
}
