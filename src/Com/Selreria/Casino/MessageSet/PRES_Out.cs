namespace Com.Selreria.Casino.MessageSet
{
    /// <summary>
    /// Carries the next seat.
    /// </summary>
    public class PRES_Out : BaseMessage
    {
        public string tableId;
        public int nextChairNumber; //mobile 용.. //server에서는 쓰고 있지 않음.
    }
}
