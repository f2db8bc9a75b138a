/*
 * Shuffle response with the hitter seat, a hand card string, the deck count, user and pot lists,
 * and mission fields.
 */
using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Shuffle : BaseMessage
    {
        public string tableId;
        public int hitterChairNumber;
        public long hitterUserId;
        public int chairNumber;
        public string handCards;
        public int deckCardCount;
        public List<User> userList;
        public List<Pot> potList;
        public int jumsu;
        public string missionCards;
        public int missionMultiFly;
    }
}
