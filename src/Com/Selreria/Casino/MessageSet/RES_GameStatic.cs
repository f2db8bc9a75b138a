/*
 * Stats response with one GameStatic per player and one Observer per watcher. winRate is a long,
 * so it carries no fractional part.
 */
using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    public class RES_GameStatic : BaseMessage
    {
        public List<GameStatic> userList;
        public List<Observer> observerList;
    }

    public class GameStatic
    {
        public long userId;
        public string imageUrl;
        public string name;
        public long winCount;
        public long lostCount;
        public long winRate;
        public long winSumChip;
        public long lostSumChip;
    }

    public class Observer
    {
        public long userId;
        public string imageUrl;
        public string name;
    }
}
