/*
 * Response carrying a chair's DRAW_RESULT, the next seat and a nextIsDraw flag.
 */
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class RES_DrawResult : BaseMessage
    {
        public string tableId;
        public int chairNumber;
        public DRAW_RESULT status;
        public long nextUserId;
        public int nextChairNumber;      // Mobile
        public bool nextIsDraw;
    }
}
