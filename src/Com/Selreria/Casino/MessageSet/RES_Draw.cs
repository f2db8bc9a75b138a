/*
 * Draw response naming the next user and chair, plus a list of BurnUserInfo entries, each a user
 * id and a chair.
 */
using System.Collections.Generic;

namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Draw : BaseMessage
    {
        public string tableId;
        public long nextUserId;
        public int chairNumber;
        public int nextChairNumber;      // Mobile
        public List<BurnUserInfo> burnUserInfoList;
    }

    public class BurnUserInfo
    {
        public long userId;
        public int chairNumber;
    }
}
