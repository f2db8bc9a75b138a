/*
 * Chat request whose status code and table id depend on the active scene: inside the scene named
 * "Room" GameInfo.tableId is used, and in any other scene PGameInfo.tableId.
 */
using Com.Selreria.Casino.Common;
using UnityEngine.SceneManagement;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Chat : BaseMessage
    {
        public string tableId;
        public string message;

        public REQ_Chat(string _message)
        {
            clientStatus = SceneManager.GetActiveScene().name == "Room" ? "TCHC0" : "PCHC0";
            tableId = SceneManager.GetActiveScene().name == "Room" ? GameInfo.tableId : PGameInfo.tableId;
            message = _message;
        }
    }
}
