/*
 * Split response: the seat's card sets as P_CardInfo entries, bet chips, next-turn fields, dealer
 * fields and per-chair chips. nextUserId and nextChairNumber are value types, so when the
 * next-user data is absent they read as 0 rather than null.
 */
using System.Collections.Generic;
using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_Split :BaseMessage {
        public string tableId;
        public long userChip;
        public int chairNumber;
        public int shoeCardCount;
        public List<P_CardInfo> cardInfoList;
        public List<BetChip> betChipList;   //원하면 사용해라
        public bool isDoublePossible;
        /* End Information */
        public bool isEnd; //이 값이 True이면 nextUser정보는 Null
        /* nextTurn을 위한 정보 */
        public long nextUserId;
        public int nextChairNumber;
        public bool nextUserIsDouble;
        public bool nextUserIsSplit;

        public bool nextUserIsSurrender;

        /* Dealer Information */
        public bool isDealerTurn;
        public string dealerCards;
        public string dealerCardPoint;

        public List<UserChipList> userChipList;

        /// <summary>
        /// noBetChairList is a real list of chair numbers, unlike the string-encoded chair lists in
        /// PRES_Deal and PRES_Shuffle.
        /// </summary>
        public List<int> noBetChairList; // Add - Mobile용
    }

    /* 원하면 사용 */
    public class SplitCardInfo
    {
        public string cardPoint;
        public string[] cards;
        public P_CARD_RESULT cardState;
        public long betChip;
        public long userChip;
    }
}
