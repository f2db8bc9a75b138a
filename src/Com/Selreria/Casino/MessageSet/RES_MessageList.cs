using System.Collections.Generic;
namespace Com.Selreria.Casino.MessageSet
{
    /// <summary>
    /// Reply to "message/list": one page of a tab's messages and each tab's unread count.
    /// </summary>
    public class RES_MessageList : BaseMessage
    {
        public List<MessageList> messageList;
        public int noticeCount;
        public int messageCount;
        public int giftChipCount;
    }
}
