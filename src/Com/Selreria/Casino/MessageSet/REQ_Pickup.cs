/*
 * Pickup request built from a table id, a request type string and a NOTIFICATION_TYPE, the same
 * three fields that RES_GameNotification carries.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Pickup : BaseMessage
    {
        public string tableId;
        public string requestType;
        public NOTIFICATION_TYPE notificationType;

        public REQ_Pickup(string _tableId, string _requestType, NOTIFICATION_TYPE _notificationType)
        {
            tableId = _tableId;
            requestType = _requestType;
            notificationType = _notificationType;
            clientStatus = "TPPC0"; 
        }
    }
}
