namespace Com.Selreria.Casino.Common
{
    public enum MODAL_TYPE { OK_ONLY, OK_AND_CANCEL }

    /// <summary>Kinds of pooled objects (ObjectPool).</summary>
    public enum ITEM { CHIP, CHIP_SET, CHIP_BUNDLE, CARD, CARD_SET, DEALER_CHIP_SET }

    /// <summary>Screen seat of a Room player; chairs 1 to 3 are cast to it, so the values are fixed.</summary>
    public enum PLAYER_POSITION { NONE = 0, LEFT = 1, RIGHT = 2, CENTER = 3 }

    /// <summary>Card suits in hand sort order; NONE is the default of an unknown suit letter.</summary>
    public enum SUIT { NONE, SPADE, DIAMOND, HEART, CLOVER }

    public enum P_CARDSET_TYPE { GENERAL, SPLIT, DEALER, BASIC }

    /// <summary>Pontoon hand states; the names are the server's cardState strings.</summary>
    public enum P_CARD_RESULT { NONE, WAIT, STAY, BUST, WIN, PONTOON, SIXCARD, LUCKYSEVEN, SURREND }

    public enum SOCIAL_PLATFORM { GUEST, FACEBOOK, GOOGLE, GAMECENTER, SELRERIA }

    public enum CLIENT_PLATFORM { ANDROID, IOS, FACEBOOK }

    public enum BUYTYPE { ANDROID, IOS, FACEBOOK, FREECHIP }

    public enum NOTIFICATION_TYPE { NOTIFICATION, NOTICE, MESSAGE, GIFTCHIP, COUPON, EVENT, MISSION, MEGAPHONE, SERVERNOTICE, QUICKMATH, MANGOPICKUP, MONEYPICKUP }

    public enum P_BET_TYPE { BET, PAIR, MAX, DOUBLE, REBET, CLEAR }

    public enum P_HIT_TYPE { HIT, STAY, DOUBLE, SURREND }

    public enum GAME_TYPE { TONGITS, PONTOON }

    /// <summary>NONE is a plain bet bundle (the default of the component field).</summary>
    public enum P_CHIPBUNDLE_TYPE { NONE, DOUBLE, INSURANCE }

    public enum ACTION_STATE { DUMP, MELD, LAYOFF }

    public enum DRAW_RESULT { FIGHT, FOLD }

    public enum MESSAGE_ACTION_TYPE { READ, DELETE }

    /// <summary>Pontoon table state; PLAYING is a round under way (neither READY nor END).</summary>
    public enum P_GAMESTATE { READY, PLAYING, END }

    public enum RANK_VALUE_TYPE { CHIP, TONGITS }

    /// <summary>Failure codes of Pontoon socket replies that the actions compare serverStatus with.</summary>
    public static class P_ServerStatus
    {
        public const string SIT_ALREADY_SIT = "PSIS1";
        public const string SIT_CHIP_IS_SHORTAGE = "PSIS2";
        public const string SIT_GAME_STATE_ERROR = "PSIS3";
        public const string SIT_NOT_VALID_USER = "PSIS8";
        public const string SIT_MAINTENANCE = "PSIS9";

        public const string SPLIT_FAIL = "PSPS1";
        public const string SPLIT_GAME_STATE_ERROR = "PSPS2";
        public const string SPLIT_TURN_STATE_ERROR = "PSPS3";
        public const string SPLIT_NOT_VALID_USER = "PSPS8";

        public const string OUT_FAIL = "POUS1";
        public const string OUT_NOT_VALID_USER = "POUS8";
        public const string OUT_SERVER_ERROR = "POUS9";
    }
}
