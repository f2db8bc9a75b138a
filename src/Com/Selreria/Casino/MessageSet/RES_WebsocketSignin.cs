/*
 * Sign-in response with no fields beyond BaseMessage.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_WebsocketSignin : BaseMessage
    {
    }
}
