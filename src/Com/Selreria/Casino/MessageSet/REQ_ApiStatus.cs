/*
 * A request message carrying the current user id from UserInfo and the API name passed in.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_ApiStatus : BaseMessage
    {
        public string apiName;

        public REQ_ApiStatus(string _apiName)
        {
            this.userId = UserInfo.userId;
            this.apiName = _apiName;
        }
    }
}
