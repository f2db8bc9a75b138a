using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    /// <summary>
    /// First check after the deal; the flags say which optional lists are filled.
    /// </summary>
    public class PRES_FirstResult : BaseMessage
    {
        public string tableId;
        public int shoeCardCount;
        public bool isInsurance;
        public int insuranceTime;
        public List<InsuranceChair> insuranceChairList; //원한다면 사용  // Add - Mobile용
        public bool isPair;
        public List<P_ResultUserList> pairUserInfoList; //원한다면 사용
        public bool isPontoon;
        public List<P_ResultUserList> pontoonUserInfoList; //원한다면 사용
        /* nextTurn을 위한 정보 */
        public long nextUserId;
        public int nextChairNumber;
        public bool nextUserIsSplit;
        public bool nextUserIsDouble;
        public bool isDealerTurn;
        public string dealerCards;
        public string dealerCardPoint;
        public List<UserChipList> userChipList;
    }

    /// <summary>
    /// The user id is sent because the chair numbers may arrive wrong.
    /// </summary>
    public class InsuranceChair
    {
        public long userId; // Add - Mobile용, 간혹 체어넘버가 잘못되어 들어올 수 있다고 하여 userId를 넣음.
        public List<int> chairList; //원한다면 사용
    }
}
