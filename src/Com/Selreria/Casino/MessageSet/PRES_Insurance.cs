/*
 * Insurance response with the same chair and chip fields as PREQ_Insurance, plus userChip.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class PRES_Insurance : BaseMessage
    {
        public string tableId;
        public long userChip;
        public int chairNumber;
        public int insuranceChairNumber;
        public long insuranceChip;
    }
}
