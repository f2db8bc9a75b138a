/*
 * Sign-in request holding the access token from UserInfo, read when the object is constructed.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_WebsocketSignin : BaseMessage
    {
        public string accessToken;

        public REQ_WebsocketSignin()
        {
            clientStatus = "TATC0";
            accessToken = UserInfo.accessToken;
        }
    }
}
