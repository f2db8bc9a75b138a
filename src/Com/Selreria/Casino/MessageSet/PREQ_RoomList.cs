using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    /// <summary>
    /// Asks for the Pontoon tables of one tab (sent to "pontoon/list").
    /// </summary>
    public class PREQ_RoomList : BaseMessage
    {
        public string tabId;

        public PREQ_RoomList()
        {
            userId = UserInfo.userId;
        }
    }
}
