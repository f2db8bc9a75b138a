/*
 * Hit response combining the acting seat's new cards and chips, dealer fields and the seat that
 * acts next. cards, cardPoint and cardState arrive as strings and need parsing by the caller.
 */
using System.Collections.Generic;
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_Hit : BaseMessage
    {
        /* 받아온 정보 */
        public string tableId;
        public int chairNumber;
        public long userChip;
        public long resultChip;
        /// <summary>
        /// betChipInfo holds BetChip entries, the same type that PRES_Join and PRES_Split use for
        /// bets.
        /// </summary>
        public List<BetChip> betChipInfo;       
        public int shoeCardCount;
        public P_HIT_TYPE hitType;
        public string cards;
        public string cardPoint;
        public string cardState;
        public bool isBet;
        public bool isDoubleBet;
        public int doubleBetIndex; //Mobile 용...  // Add - Mobile용
        public bool isDealerTurn;
        public string dealerCards;
        public string dealerCardPoint;

        /* nextTurn을 위한 정보 */
        public long nextUserId;
        public int nextChairNumber;
        public bool nextUserIsSplit;
        public bool nextUserIsDouble;

        /* Add - Mobile용... */
        public bool isDoublePossible;
        public int cardInfoIndex;

        /* [데이터 처리 이슈] - mobile 참고사항... */
        public List<UserChipList> userChipList;
    }
}
