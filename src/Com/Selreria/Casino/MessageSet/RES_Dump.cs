using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    /// <summary>
    /// Discard reply; the next-player flags set the state of the following turn.
    /// </summary>
    public class RES_Dump : BaseMessage
    {
        public string tableId;
        public int chairNumber;   //필드에 화면에 버린 카드를 그려줘야 하기 때문에 유저의 체어넘버를 받는다
        public string cardInfo;
        public long nextUserId;
        public int nextChairNumber;          // Mobile       
        public bool nextIsDraw; //이 값을 가지고 유저의 상태를정한다.
        public bool nextIsLayoff;
        public bool isPickDumpCardEnabled;
        public string meldAbleCards;
        public bool isBlock;
        public int jumsu;
        public List<User> burnUserInfoList;
    }
}
