/*
 * Join response restoring a table: chip limits, pots, turn and deck state, the joining user's hand
 * and pick flags, mission state, and one TableUserInfo per seat. Pot, defined here, is reused by
 * the out, stand, shuffle and game result responses.
 */
using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Join : BaseMessage
    {
        public string tableId;
        public long userChip;
        public long betChip;
        public long minUserChip;        
        public long maxUserChip;        
        public List<Pot> potList;
        public int turnTime;
        public int deckCardCount;
        public string lastDumpCard;
        public string dumpCards;
        public int roundCount;
        /// <summary>
        /// Card fields such as lastDumpCard, dumpCards, handCards and meldAbleCards arrive as
        /// strings, and parsing is left to the caller.
        /// </summary>
        public string tongitState;
        public List<TableUserInfo> tableUserInfoList;
        public bool isPickDumpCardEnabled;
        public string meldAbleCards;
        public long turnUserId;
        public long hitterUserId;
        public string handCards;
        public int chairNumber;
        public bool isPick;
        public bool isDumpPick;
        public bool isDraw;
        public string pickDumpcard;
        public int jumsu;
        public bool isMission;
        public string missionCurrentCards;
        public string missionCards;
        public int missionIsSuccess;
        public int missionMultiFly;
        public bool isRaceTicket;
        public bool isPendant;
    }

    /// <summary>
    /// A coded pot with its chip total, the users in it and an active flag.
    /// </summary>
    public class Pot
    {
        public int code;
        public List<User> userList;
        public long chip;
        public bool active;
    }

    /// <summary>
    /// Per-seat view holding only a hand card count, not the hand itself, beside meld cards, turn
    /// and fold flags.
    /// </summary>
    public class TableUserInfo
    {
        public long userId;
        public string name;
        public string imageUrl;
        public int chairNumber;
        public long userChip;
        public int userLevel;
        public bool isHitter;
        public int userGrade;
        public string meldCards;
        public bool isFight;
        public bool isFold;
        public bool isTurn;
        public bool isLayoff;
        public int remainTurnTime;
        public int handCardCount;
        public string backCardItemCode;
        public bool isRaceTicket;
        public bool isPendant;
    }
}
