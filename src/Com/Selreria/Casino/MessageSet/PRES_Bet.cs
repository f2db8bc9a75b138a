/*
 * Bet response with the same fields as the request, plus the user's chip total and two lists of
 * per-chair chip entries.
 */
using System.Collections.Generic;
using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_Bet : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public int targetChairNumber;
        public long betChip;
        public long userChip;
        public P_BET_TYPE betType;
        public List<UserChipList> userBetList;
        public List<UserChipList> userChipList;
    }

    /// <summary>
    /// Per-chair chip entry, shared by several response types.
    /// </summary>
    public class UserChipList
    {
        public long userId;
        public long userChip;
        public int chairNumber;
    }
}
