/*
 * Dealer card response holding separate win, lose, push and insurance lists of P_ResultUserList,
 * plus the shoe count and per-chair chip entries.
 */
using System.Collections.Generic;
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_DealerCard : BaseMessage
    {
        public string tableId;
        public string cardInfo;
        public int shoeCardCount;
        public string cardPoint;
        public P_CARD_RESULT cardState;
        public List<P_ResultUserList> winUserList;
        public List<P_ResultUserList> loseUserList;
        public List<P_ResultUserList> pushUserList;
        public List<P_ResultUserList> insuranceUserList;
        public List<UserChipList> userChipList;
    }

    /// <summary>
    /// Result entry for one user and chair, with bet and result chips, two hand indexes and two
    /// breakdown lists. Json.NET leaves fields missing from the JSON at their defaults, so an
    /// absent list is null.
    /// </summary>
    public class P_ResultUserList
    {
        public long userId;
        public int chairNumber;
        public long betChip;
        public long resultChip;
        public int cardInfoIndex;
        public int splitIndex;
        public List<long> doubleChipList;
        public List<BetChip> betChipList;
    }
}
