/*
 * Join response describing a table's state: bet limits, shoe count, dealer cards, game state and
 * one P_TableUserInfo per seated user, each with card sets and chip lists. BetChip and P_CardInfo,
 * both defined here, also appear in the hit, split and dealer card responses.
 */
using System.Collections.Generic;
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_Join : BaseMessage
    {
        public string tableId;
        public long userChip;
        public long baseBetChip;
        public long maxBetChip;
        public int shoeCardCount;
        public bool isDealerTurn;
        public string dealerCardInfo;
        public string dealerCardPoint;
        public P_GAMESTATE gameState;
        public List<P_TableUserInfo> tableUserInfoList;
    }

    public class P_TableUserInfo
    {
        public long userId;
        public string userName;
        public int chairNumber;
        public string imageUrl;
        public long userChip;
        public bool isMainChair;
        public bool isTurn;
        public int remainTurnTime;
        public int cardInfoIndex;
        public bool isSplit;
        public List<P_JoinCardInfo> cardInfoList;
        public List<BetChip> betChipInfoList;   //원한다면 사용
        public bool isPair;
        public List<BetChip> pairChipInfoList;  //원한다면 사용
        public bool isInsurance;
        public List<BetChip> insuranceUserInfoList; //원한다면 사용
    }

    /// <summary>
    /// P_JoinCardInfo keeps cardState as a string, whereas P_CardInfo types it as P_CARD_RESULT, so
    /// the two need different handling.
    /// </summary>
    public class P_JoinCardInfo
    {
        public string[] cards;
        public string cardPoint;
        public string cardState;
        public int cardInfoIndex;   //원한다면 사용
    }

    public class P_CardInfo
    {
        public string[] cards; //원하면 사용
        public string cardPoint; //원하면 사용
        public P_CARD_RESULT cardState; //원하면 사용
        public int cardInfoIndex; //Add - Mobile 용
    }

    /// <summary>
    /// One chip amount for a user, chair and card set, with further amounts listed in
    /// doubleChipList.
    /// </summary>
    public class BetChip
    {
        public long userId;
        public int chairNumber;
        public long betChip;
        public long userChip;           // Add - Mobile용
        public int cardInfoIndex;       // Add - Mobile용

        public List<long> doubleChipList;
    }
}
