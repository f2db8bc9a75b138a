/*
 * Declares the request and response payloads for settings, sign-in, smart seats, social connect,
 * in-table items, table and room lists, user profiles, VIP data and pushed notifications. All
 * message classes derive from BaseMessage, so each one inherits its status fields and the user id
 * copied when it is built. Most constructors here assign that id again, and REQ_TableItem also
 * fixes clientStatus. RES_SocialSign returns server endpoints together with the same four sound
 * and notification flags that RES_SettingLoad and REQ_SettingSave carry.
 */
using System.Collections.Generic;
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.MessageSet
{
    public class REQ_SettingLoad : BaseMessage
    {
        public REQ_SettingLoad()
        {
            userId = UserInfo.userId;
        }
    }

    public class RES_SettingLoad : BaseMessage
    {
        public bool isSoundEffect;
        public bool isSound;
        public bool isNotificationInGame;
        public bool isFriendNotification;
    }
    
    /// <summary>
    /// Carries the same four flags as RES_SettingLoad under the same names, so values from a loaded
    /// object can be copied across one to one.
    /// </summary>
    public class REQ_SettingSave : BaseMessage
    {
        public bool isSoundEffect;
        public bool isSound;
        public bool isNotificationInGame;
        public bool isFriendNotification;
    }
    
    public class RES_SettingSave : BaseMessage
    {
        
    }
    
    /// <summary>
    /// Uses auto-properties rather than fields, as RES_Sign, REQ_SocialConnect and
    /// RES_SocialConnect also do.
    /// </summary>
    public class REQ_Sign : BaseMessage
    {
        public string socialId { get; set; }
        public string socialToken { get; set; }
        public string clientVersion { get; set; }
        public CLIENT_PLATFORM clientPlatform { get; set; }
        public SOCIAL_PLATFORM socialPlatform { get; set; }
        public string deviceId { get; set; }
    }
    
    /// <summary>
    /// Unlike RES_SocialSign, this response has no isFriendNotification flag and no token fields.
    /// </summary>
    public class RES_Sign : BaseMessage
    {
        
        public string currentProfile { get; set; }
        public string httpUrl { get; set; }
        public string websocketUrl { get; set; }

        public string clientVersion { get; set; }
        public string assetUrl { get; set; }
        public int assetVersion { get; set; }
    
        public bool isSound { get; set; }
        public bool isSoundEffect { get; set; }
        public bool isNotificationInGame { get; set; }
    }
    
    public class REQ_SmartSeatJoin : BaseMessage
    {
        public string id;
        public bool isMission;

        public REQ_SmartSeatJoin()
        {
            userId = UserInfo.userId;
        }
        
        /// <summary>
        /// The parameterless form leaves id null, while this form fills id from its argument. In
        /// both forms isMission stays false until it is assigned.
        /// </summary>
        public REQ_SmartSeatJoin(string _id)
        {
            userId = UserInfo.userId;
            id = _id;
        }
    }
    
    public class RES_SmartSeatJoin : BaseMessage
    {
        public string tableId;
        public string gameServerUrl;
    }
    
    public class REQ_SmartSitList : BaseMessage
    {
        public REQ_SmartSitList()
        {
            userId = UserInfo.userId;
        }
    }
    
    public class RES_SmartSitList : BaseMessage
    {
        public List<SmartSeatList> smartSeatList;
    }
    
    public class SmartSeatList
    {
        public string id;
        public bool isEnabled;
        public long betChip;
    }
    
    public class REQ_SocialConnect : BaseMessage
    {
        public string socialId { get; set; }
        public string socialToken { get; set; }
        public bool isShare { get; set; }
        public SOCIAL_PLATFORM socialPlatform { get; set; }
    }
    
    public class RES_SocialConnect : BaseMessage
    {
        public long userChip { get; set; }
        public long bonusChip { get; set; }
    }
    
    public class REQ_SocialSign : BaseMessage
    {
        public string accessToken;
        public string socialId;
        public string socialToken;
        public string clientVersion;
        public CLIENT_PLATFORM clientPlatform;
        public SOCIAL_PLATFORM socialPlatform;
        public string deviceId;
        public string deviceName;
        public string email;
        public string name;
        public bool isLogin;
    }
    
    public class RES_SocialSign : BaseMessage
    {
        public string currentProfile;
        public string httpUrl;
        public string websocketUrl;
        /// <summary>
        /// This value is a string, not a number, so it must be parsed before any arithmetic is done
        /// on it.
        /// </summary>
        public string maintanenceRemainTime;
        public string securedUserId;
        public string token;
        public string clientVersion;
        public string assetUrl;
        public int assetVersion;
        public bool isSound;
        public bool isSoundEffect;
        public bool isFriendNotification;
        public bool isNewPlayer;
        public bool isNotificationInGame;
        public bool isUpdateUserGrade;
        public bool isLoginVipPoint;
        public string refreshToken;
        // 내부자?
        public bool isInsider;
        // 자동게임 시작 진입 데이터
        public string tableId;                      // 게임룸 아이디
        /// <summary>
        /// These are the same two values, a server URL and a table id, that RoomListItem passes to
        /// LobbyManager.JoinGameRoom.
        /// </summary>
        public string gameServerUrl;          // 게임룸에 있는 게임서버 URL

        //시즌패스
        public bool isSignUp;     // 시즌패스 신청한 유저
        public bool isFirstYear;   // 1주년 이벤트 진행중
        public bool isChristmas;  // 크리스마스 이벤트 진행중
        public bool isDecember;  // 12월 이벤트 진행여부
        public bool isNewYear;   // 신년 이벤트 진행여부
        public bool isAdmop; // 광고로 어드몹 노출 여부
    }
    
    public class REQ_TableItem : BaseMessage
    {
        public string tableId;      // S-TTBI110
        public long targetUserId;
        public string itemCode;
        
        /// <summary>
        /// clientStatus is set to a fixed code. tableId, targetUserId and itemCode stay unset until
        /// the caller assigns them.
        /// </summary>
        public REQ_TableItem()
        {
            userId = UserInfo.userId;
            clientStatus = "TTIC0";
        }
    }
    public class RES_TableItem : BaseMessage
    {
        public string tableId;
        public long userChip;               // 결과 머니
        public string itemCode;
        /// <summary>
        /// userList holds bare long ids, not the user objects used by other lists in these
        /// messages.
        /// </summary>
        public List<long> userList;
        public long buyChip;
        
        /// <summary>
        /// This response class still fills userId with the current user's id at construction. Any
        /// value later written into the field replaces it.
        /// </summary>
        public RES_TableItem()
        {
            userId = UserInfo.userId;
        }
    }
    
    public class REQ_TableItemList : BaseMessage
    {
        public REQ_TableItemList()
        {
            userId = UserInfo.userId;
        }
    }
    public class RES_TableItemList : BaseMessage
    {
        public List<TableItem> itemList;
    }
    
    public class TableItem
    {
        public string itemCode;
        public string itemName;
        public long buyChip;
    }

    public class REQ_TableList : BaseMessage
    {
        public REQ_TableList()
        {
            userId = UserInfo.userId;
        }
    }
    
    public class RES_TableList : BaseMessage
    {
        public List<TableList> tableList;
    }
    
    /// <summary>
    /// Its fields tableId, playerCount, betChip, minUserChip and serverNo correspond by name to the
    /// TableId, PlayerCount, BetChip, MinUserChip and ServerNo labels on RoomListItem.
    /// </summary>
    public class TableList
    {
        public string tableId;
        public int playerCount;
        public long betChip;
        public string gameServerUrl;
        public long minUserChip;
        public string name;
        public int serverNo;
    }
    
    public class REQ_UniqueIdConfirm : BaseMessage
    {
        public string uniqueId;

        public REQ_UniqueIdConfirm()
        {
            userId = UserInfo.userId;
        }
    }
    
    public class RES_UniqueIdConfirm : BaseMessage
    {
        public string name;
        public string imageUrl;
        public string uniqueId;
    }
    
    public class REQ_UserProfile : BaseMessage
    {
        public long targetUserId;
    }
    public class RES_UserProfile : BaseMessage
    {
        public string name;
        public string imageUrl;
        public string grade;
        public long userChip;
        public int weeklyRank;
        public string comment;

        public long tongitsCount;
        public long gameCount;
        public string recentGameDate;
        public long biggestWinChip;
        public string joinDate;
        public string uniqueId;
        public bool isFriend;
        public bool isBlock;
        //프로필 테두리 장착 여부
        public bool isPendant;
        //레이스 티켓 개수 수신
        public bool isRaceTicket;
        //잭팟 티켓 개수 수신
        public bool isJackPotTicket;
        //프로필 정보->tongits(통계)
        public long todayWinChip;
        public long todayLostChip;
        public long todayWinCount;
        public long todayLostCount;
        public long winCount;
        public long lostCount;
        public long hitterWinCount;
        public long winSumChip;
        public long lostSumChip;
        public long maxJackpotChip;
        /// <summary>
        /// winRate and todayWinRate are stored as whole numbers, not as fractions.
        /// </summary>
        public long winRate;
        public long todayWinRate;
        public long winningCount;
    }
    
    public class REQ_RoomList : BaseMessage
    {
        public string tabId;
        public bool isMission;

        public REQ_RoomList()
        {
            userId = UserInfo.userId;
        }
    }
    
    public class RES_RoomList : BaseMessage
    {
        public List<TabList> tabList;
        public List<RoomList> tableList;
    }
    
    public class TabList
    {
        public string tabId;
        public long betChip;                            // 커스텀
        public long minUserChip;
        public int status;
        public bool isRacing;
    }
    
    public class RoomList
    {
        public string tableId;
        public int playerCount;
        public string gameServerUrl;
        /// <summary>
        /// userList here is a list of strings, whereas PRES_RoomList's P_RoomList entries carry
        /// P_RoomUserInfo objects.
        /// </summary>
        public List<string> userList;
    }
    
    public class REQ_Vip : BaseMessage
    {
        public string targetUserId;

        public REQ_Vip()
        {
            // targetUserId is a string, so the current user's numeric id is converted with
            // ToString (1234 becomes "1234"). By default the request therefore targets the current
            // user.
            targetUserId = UserInfo.userId.ToString();
            userId = UserInfo.userId;
        }
    }
    
    public class RES_Vip : BaseMessage
    {
        public string name;
        public string imageUrl;
        public string grade;
        public long vipPoint;
        public long expirationDate;
        public List<GradeList> gradeList;
    }
    
    public class GradeList
    {
        public string grade;
        public long vipPointsRequired;
        public long bonusChip;
        public int bonusChipTime;
        public int bonusChipLimit;
        public int loginBonusCoupon;
        public int loginVipPoint;
    }
    
    public class REQ_VipRewardList : BaseMessage
    {
        public REQ_VipRewardList()
        {
            
        }
        
    }
    
    public class RES_VipRewardList : BaseMessage
    {
        public List<VipRewardList> itemList;
    }
    
    public class VipRewardList
    {
        public string itemCode;
        public string name;
        public string imageUrl;
        /// <summary>
        /// Both prices are strings, so they need parsing before they can be compared with numeric
        /// balances such as RES_Vip.vipPoint.
        /// </summary>
        public string vipPrice;
        public string chipPrice;
        public bool isBuy;
    }
    public class REQ_VipRewardSubmit : BaseMessage
    {
        public string email;
        public string country;
        public string phone;
        public string itemCode;

        public REQ_VipRewardSubmit()
        {
            userId = UserInfo.userId;
        }
    }
    public class RES_VipRewardSubmit : BaseMessage
    {
        public long userChip;
        public long userVipPoint;
        public string userGrade;
    }
    
    /// <summary>
    /// One class carries several notification layouts, and notificationType tells the receiver
    /// which group of fields to read.
    /// </summary>
    public class RES_Notification : BaseMessage
    {
        // notification
        public string senderName;
        public string senderImageUrl;
        public string color;
        public string description;
        
        public NOTIFICATION_TYPE notificationType;

        public List<UserList> userList;
        
        // jackpot
        
        public string winnerImageUrl;
        public string winnerName;
        public long winnerId;
        public long winnerChip;
        
        // fastseat
        public string tableId;
        public string gameServerUrl;
    }
    
    public class UserList
    {
        public string imageUrl;
        public string name;
        /// <summary>
        /// userId is a string here, while most other user id fields in these messages are long.
        /// </summary>
        public string userId;
    }
}
