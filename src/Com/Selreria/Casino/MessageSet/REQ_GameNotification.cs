/*
 * Notification request with no fields beyond those of BaseMessage.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_GameNotification : BaseMessage
    {
    }
}
