/*
 * Popup request carries a popup type plus reward and confirm flags; the response adds no fields.
 */
namespace Com.Selreria.Casino.MessageSet {
    public class REQ_Popup : BaseMessage {
        public string popupType;
        public bool isReward;
        public bool isConfirm;
    }
}

namespace Com.Selreria.Casino.MessageSet {
    public class RES_Popup : BaseMessage {

    }
}
