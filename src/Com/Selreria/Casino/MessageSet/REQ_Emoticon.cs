/*
 * Emoticon request built from its arguments: table, sender chair, emoticon, and target user and
 * chair. Its status code depends on whether the active scene is named "Room".
 */
using UnityEngine.SceneManagement;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_Emoticon : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public string emoticon;
        public long targetUserId;
        public int targetChairNumber;

        public REQ_Emoticon(string _tableId, int _chairNumber, string _emoticon, long _targetUserId, int _targetChairNumber)
        {
            tableId = _tableId;
            chairNumber = _chairNumber;
            emoticon = _emoticon;
            targetUserId = _targetUserId;
            targetChairNumber = _targetChairNumber;
            clientStatus = SceneManager.GetActiveScene().name == "Room" ? "TEMC0" : "PEMC0";
        }
    }
}
