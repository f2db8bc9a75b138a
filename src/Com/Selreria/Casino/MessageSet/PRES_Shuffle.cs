/*
 * Shuffle response giving the dealer card, the shoe count and a P_TableUserCard for each seated
 * user; standChairNumbers is a single string, not a list.
 */
using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_Shuffle : BaseMessage
    {
        public string tableId;
        public string dealerCard;
        public string dealerCardPoint;
        public int shoeCardCount;
        public bool isInsurance;
        public List<P_TableUserCard> tableUserInfoList;
        public string standChairNumbers;
        public int turnTime;
        public List<UserChipList> userChipList;
        public bool isReshuffle;    //mobile 용...
    }

    /// <summary>
    /// Per-user card entry: cards is an array with one string per card, while cardPoint is a single
    /// string.
    /// </summary>
    public class P_TableUserCard
    {
        public long userId;
        public string name;
        public int chairNumber;
        public string cardPoint;
        public string[] cards;
    }
}
