/*
 * Defines the base payload that every server message inherits, plus the in-table request and
 * response shapes for auto card, betting, bet start and card missions. Each BaseMessage copies the
 * current user's id from Common.UserInfo when it is built. Assigning serverStatus derives
 * isSuccess and isServerError, so callers can read those flags instead of parsing the status text.
 * REQ_Bet reads Common.GameInfo inside its constructor, so that state must be current before the
 * object is created.
 */
using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    public class BaseMessage
    {
        public long userId;
        public string requestDate;
        public string responseDate;
        public string code;
        public string localeMessage;
        public string url;
        public string clientStatus;
        public string locale;
        public string requestCode;
        public bool isSocket;
        public bool isServerError;
        
        private string _serverStatus;
        public bool isSuccess;
        
        /// <summary>
        /// Each assignment classifies the new value. Null or empty fails. The three websocket error
        /// names fail and also set isServerError. Any other value succeeds only if its last
        /// character is "0" or the whole value is "GPS1", so "AB0" succeeds and "AB1" fails. The
        /// setter only ever sets isServerError to true and never clears it, so the flag stays set
        /// on that instance across later assignments.
        /// </summary>
        public string serverStatus
        {
            get
            {
                return _serverStatus;
            }
            set
            {
                _serverStatus = value;
                if (string.IsNullOrEmpty(serverStatus))
                {
                    isSuccess = false;
                }
                else if(serverStatus == "UnknowWebsocketServerError" || serverStatus == "NotFoundWebsocket" || serverStatus == "InalidWebsocketMessageSet")
                {
                    isServerError = true;
                    isSuccess = false;
                }
                else if (serverStatus.Substring(serverStatus.Length - 1, 1) == "0" || serverStatus == "GPS1") 
                {
                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                }
            }
        }

        /// <summary>
        /// The id is copied at construction, so a message built before UserInfo is filled carries
        /// whatever id UserInfo held at that moment.
        /// </summary>
        public BaseMessage()
        {
            userId = Common.UserInfo.userId;
        }
    }

    public class REQ_AutoCard : BaseMessage
    {
        public string tableId;      // S-TTBI110
        public int chairNumber;     // R9
        
        /// <summary>
        /// The constructor leaves tableId null. REQ_Bet, by contrast, reads its tableId from
        /// Common.GameInfo.
        /// </summary>
        public REQ_AutoCard(int _chairNumber)
        {
            userId = Common.UserInfo.userId;
            clientStatus = "TAUC0";
            chairNumber = _chairNumber;
        }
    }
    
    public class RES_AutoCard : BaseMessage
    {
        public string tableId;                                      // S-TTBI110
        public int chairNumber;                                     // R9
        public string meldAbleCards;
    }

    public class REQ_Bet : BaseMessage
    {
        public string tableId;      // S-TTBI110
        public int chairNumber;     // R9
        public long betChip;        // 15000
        public REQ_Bet(long _betChip, int _chairNumber)
        {
            userId = Common.UserInfo.userId;
            clientStatus = "TBEC0";
            chairNumber = _chairNumber;
            tableId = Common.GameInfo.tableId;
            // When Common.GameInfo.isNewPot is true the stake is tripled, so 15000 becomes 45000.
            // Otherwise the stake is sent unchanged.
            betChip = Common.GameInfo.isNewPot ? _betChip * 3 : _betChip;

        }
    }
    public class RES_Bet : BaseMessage
    {
        public string tableId;                                      // S-TTBI110
        public int chairNumber;
        public long betChip;
        public long userChip;                                       // 결과 머니
        public List<Pot> potList;
        public string backCardItemCode;
        
       
    }

    public class Res_BetStart : BaseMessage
    {
        public string tableId;
        public int betTime;
        public bool isNewPot;
        public List<User> userList;
        public List<Pot> potList;
    }

    public class User
    {
        public long userId;
        public int chairNumber;

        public long userChip;
    }

    public class REQ_CardMission : BaseMessage
    {
        public REQ_CardMission()
        {
        }
    }

    public class RES_CardMission : BaseMessage
    {
        public string tableId;
        public string missionCards;
        public int missionMultiFly;
        public List<MissionUser> userList;
    }
}
