/*
 * String constants for Unity GameObject tags, giving code one shared name to compare against
 * instead of repeated literals.
 */
namespace Com.Selreria.Casino.Common
{
    public class TAG
    {
        /// <summary>
        /// Unity's built-in default tag, which an object has until another tag is assigned.
        /// </summary>
        public const string NONE = "Untagged";
        public const string MELD_PANEL = "MeldPanel";
        public const string LEFT_PLAYER_MELD = "LeftPlayerMeld";
        public const string RIGHT_PLAYER_MELD = "RightPlayerMeld";
        /// <summary>
        /// Some constant names differ from their values, for example CENTER_PLAYER_MELD is
        /// "PlayerMeld" and INBOX_PANEL is "InBox_Panel". Comparisons use the value, which has to
        /// match a tag defined in the project.
        /// </summary>
        public const string CENTER_PLAYER_MELD = "PlayerMeld";
        public const string DUMP_CARD = "DumpCard";
        public const string DECK_CARD = "DeckCard";
        public const string CHIP = "Chip";
        public const string CARD_CHOICE = "CardChoice";
        public const string DUMP_CARD_PANEL = "DumpCardPanel";
        public const string SIT_1 = "SIT_1";
        public const string SIT_2 = "SIT_2";
        public const string SIT_3 = "SIT_3";
        public const string NOTICE_TAP = "NOTICE_TAP";
        public const string MESSAGE_TAP = "MESSAGE_TAP";
        public const string GIFTCHIP_TAP = "GIFTCHIP_TAP";
        public const string ACCEPT_BUTTON = "ACCEPT_BUTTON";
        public const string OPEN_BUTTON = "OPEN_BUTTON";
        public const string REPLY_BUTTON = "REPLY_BUTTON";
        public const string OK_BUTTON = "OK_BUTTON";
        public const string RECEIVE_BUTTON = "RECEIVE_BUTTON";
        public const string INBOX_PANEL = "InBox_Panel";
        public const string EMOTICON = "Emoticon";
        public const string DECK_CARD_PANEL = "DeckCardPanel";
        public const string TRANSPARENT = "Transparent";
        public const string WINDOW_POPUP = "WindowPopup";
        
    }
}
