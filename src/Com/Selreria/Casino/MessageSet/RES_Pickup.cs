/*
 * Pickup response carrying only a NOTIFICATION_TYPE.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Pickup : BaseMessage
    {
        public NOTIFICATION_TYPE notificationType;
    }
}
