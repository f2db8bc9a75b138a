/*
 * Notification response with a NOTIFICATION_TYPE, a request type string and a description for a
 * table.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class RES_GameNotification : BaseMessage
    {
        public string tableId;
        public NOTIFICATION_TYPE notificationType;
        public string requestType;
        public string description;
    }
}
