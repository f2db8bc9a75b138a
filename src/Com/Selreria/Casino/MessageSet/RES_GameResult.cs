/*
 * Game result response: the winner, one BaseResult per user, and three side results (bonus, four
 * card, hitter), each with its own flag saying whether it applies.
 */
using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    public class RES_GameResult : BaseMessage
    {
        public string tableId;
        public long winUserId;
        public int winChairNumber;
        public int winCount;
        public bool isBigPotWin;
        public string gameResultStage;
        public List<User> userList;
        public List<BaseResult> baseResultList;
        public BonusResult bonusResult;
        public FourCardResult fourCardResult;
        public HitterResult hitterResult;
    }

    public class BaseResult
    {
        public long userId;
        public int chairNumber;
        public bool isWin;
        public bool ishitter;
        public long resultChip;
        public long resultTotalChip;
        public long userChip;
        public int cardPoint;
        public string handCards;
        public int userLevel;
        public long gainExp;
        public bool isUserLevelUp;
        public string lastAction;
    }

    /// <summary>
    /// isBonusResult starts false, so a JSON object without that field reads as no bonus. The other
    /// side-result flags still default to false. Any of the nested result objects is null when
    /// absent, so check the object before its flag.
    /// </summary>
    public class BonusResult
    {
        public bool isBonusResult = false;
        public string cardInfo;
        public long winChip;
        public List<Looser> looserList;
    }

    public class FourCardResult
    {
        public bool isFourCardResult;
        public string cardInfo;
        public long winChip;
        public List<Looser> looserList;
    }

    public class HitterResult
    {
        public bool isHitterResult;
        public List<int> winPotCodeList;
        public long winChip;
        public List<Pot> potList;
    }

    /// <summary>
    /// One losing user's chip loss and meld cards, shared by the bonus and four card results.
    /// </summary>
    public class Looser
    {
        public long userId;
        public int chairNumber;
        public long lostChip;
        public string handMeldCards;
    }
}
