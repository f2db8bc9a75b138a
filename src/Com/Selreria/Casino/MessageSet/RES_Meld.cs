/*
 * Meld response with the chair, a card string, a meld index, jumsu and mission fields.
 */
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_Meld : BaseMessage
    {
        public string tabelId;
        public int chairNumber;	
        public string cardInfo;
        public int meldIndex;
        public int jumsu;
        public string missionCards;
        public int missionMultiFly;
    }
}
