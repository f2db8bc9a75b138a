/*
 * Declares the request (REQ_) and response (RES_) payload classes for lobby-side server calls,
 * such as friends, gifts, inventory, shop items, leaderboards, missions, notices, purchases and
 * token refresh. Every message class derives from BaseMessage, so each one inherits the shared
 * status fields and the user id copied when it is constructed. Several constructors assign that id
 * again or fill in defaults such as page sizes and filters. Plain nested classes such as Friend,
 * ItemList or RankList describe the elements of response lists and carry no BaseMessage fields.
 */
using System.Collections.Generic;
using Com.Selreria.Casino.Common;
namespace Com.Selreria.Casino.MessageSet
{
    public class RES_ApiStatus : BaseMessage
    {
        public RES_ApiStatus(){}
    }

    /// <summary>
    /// The constructor takes only the page number and fixes rowCount at 10. To use a different page
    /// size, assign rowCount after construction.
    /// </summary>
    public class REQ_Block : BaseMessage
    {
        public int pageNumber;
        public int rowCount;
        public REQ_Block(int _pageNumber)
        {
            pageNumber = _pageNumber;
            rowCount = 10;
        }
    }
    
    public class RES_Block : BaseMessage
    {
        public int pageNumber;
        public int totalPageCount;
        public int blockTotalCount;
        public int onlineFriendCount;
        public List<Block> blockList;
    }

    /// <summary>
    /// Element type of RES_Block.blockList. It does not derive from BaseMessage, so it has no
    /// status or user id fields of its own beyond those declared here.
    /// </summary>
    public class Block
    {
        public string name;
        public long userId;
        public string uniqueId;
        public string imageUrl;
    }

    public class REQ_BonusChip : BaseMessage
    {
        public REQ_BonusChip()
        {
            userId = UserInfo.userId;
        }
    }
    
    public class RES_BonusChip : BaseMessage
    {
        public long userChip;
        public long bonusChip;
        public long remainBonusTime;
        public int remainCount;
        public int totalBonusCount;
        public long totalBonusTime;
    }
    
    /// <summary>
    /// Each request and its response use different field names (changeProfileId versus profileId,
    /// comment versus profileComment), so a pair cannot share one class.
    /// </summary>
    public class REQ_ChangeProfileID : BaseMessage{ public string changeProfileId; }
    public class RES_ChangeProfileID : BaseMessage{ public string profileId; }
    
    public class REQ_CommentChange : BaseMessage{ public string comment; }
    public class RES_CommentChange : BaseMessage{ public string profileComment; }
    
    public class REQ_Coupon : BaseMessage
    {
        public string couponNo;
    }
    
    public class RES_Coupon : BaseMessage
    {
        public long userChip;
        public long giftChip;
    }
    
    public class REQ_Device: BaseMessage
    {
        public string deviceId;
        public string deviceName;
        public CLIENT_PLATFORM clientPlatform;
    }
    
    public class RES_Device : BaseMessage{ public string status; }

    public class REQ_EventList : BaseMessage
    {
    }
    
    public class RES_EventList : BaseMessage
    {
        /// <summary>
        /// This list is initialised empty, so it is non-null even if nothing is ever assigned. Most
        /// other response lists in this file start as null.
        /// </summary>
        public List<Events> events = new List<Events>();
    }
    
    public class Events
    {
        public int dispSeq;
        public string id;
        public string imageUrl;
        public string eventUrl;
    }
    
    public class REQ_EventStatus : BaseMessage
    {
        public REQ_EventStatus()
        {
            userId = UserInfo.userId;
        }
    }
    
    public class RES_EventStatus : BaseMessage
    {
        /// <summary>
        /// This list starts null, unlike RES_EventList.events, so readers must check it before
        /// iterating.
        /// </summary>
        public List<EventList> eventList;
    }
    
    public class EventList
    {
        public string specialEventType;
        public long eventCount;
        public bool isSubmit;
        public long startDate;
        public long endDate;
    }
    
    public class REQ_EventSubmit
        : BaseMessage
    {
        public string carrier;
        public string phone;
        public string specialEventType;

        public REQ_EventSubmit()
        {
            userId = UserInfo.userId;
        }
    }

    public class RES_EventSubmit : BaseMessage
    {
        
    }
    
    public class REQ_FindPassword : BaseMessage
    {
        public string email;
        public string password;
        public string authCode;
    }

    public class RES_FindPassword : BaseMessage
    {
        
    }
    
    public class REQ_Friend : BaseMessage
    {
        public int pageNumber;
        public int rowCount;

        /// <summary>
        /// Uses the same paging shape as REQ_Block: the constructor fixes rowCount at 10 and only
        /// the page number varies.
        /// </summary>
        public REQ_Friend(int _pageNumber)
        {
            pageNumber = _pageNumber;
            rowCount = 10;
        }
    }

    public class RES_Friend : BaseMessage
    {
        public int pageNumber;
        public int totalPageCount;
        public int totalFriendCount;
        public int onlineFriendCount;

        public List<Friend> friends;
    }

    public class Friend
    {
        public string name;
        public long userId;
        public string uniqueId;
        public string imageUrl;
        public string grade;
        public long userChip;
        public long lastAccessDate;
        /// <summary>
        /// isOnline and favorite are strings rather than bools, so any check must compare against
        /// the exact text the server sends.
        /// </summary>
        public string isOnline;
        public string favorite;
        // 운세상자 남은 시간.
        public long remainLuckyBoxSeconds;
    }

    public class REQ_FriendAdd : BaseMessage
    {
        public long targetUserId;
        public REQ_FriendAdd(long _targetUserId)
        {
            targetUserId = _targetUserId;
        }
    }
    public class RES_FriendAdd : BaseMessage
    {
        
    }
    
    public class REQ_FriendRecommendList : BaseMessage
    {
        public REQ_FriendRecommendList()
        {
            userId = UserInfo.userId;
        }
    }

    public class RES_FriendRecommendList : BaseMessage
    {
        public List<RecommendList> friends;
    }
    
    public class RecommendList
    {
        public string name;
        public long userId;
        public string uniqueId;
        public string imageUrl;
    }

    public class REQ_FriendRemove : BaseMessage
    {
        public long targetUserId;
        public REQ_FriendRemove(long _targetUserId)
        {
            targetUserId = _targetUserId;
        }
    }

    public class RES_FriendRemove : BaseMessage
    {
        
    }

    public class REQ_GiftChip : BaseMessage
    {
        /// <summary>
        /// The current user's id goes into this class's own id field. The inherited userId is
        /// filled separately by BaseMessage, so after construction both hold the same value.
        /// </summary>
        public long id;

        public REQ_GiftChip()
        {
            id = UserInfo.userId;
        }
    }

    public class RES_GiftChip : BaseMessage
    {
        public long userChip;
        public string content;
        public long giftChip;
    }
    
    public class REQ_GiftChipAccept : BaseMessage
    {
        public long id;

        /// <summary>
        /// Follows the same pattern as REQ_GiftChip: id mirrors the current user's id.
        /// </summary>
        public REQ_GiftChipAccept()
        {
            id = UserInfo.userId;
        }
    }
    
    public class RES_GiftChipAccept : BaseMessage
    {
        public long giftChip;
        public long userChip;
    }
    
    public class REQ_GiftChipSend : BaseMessage
    {
        public long targetUserId;
        public long chip;
        
        /// <summary>
        /// Only userId is set here. targetUserId and chip stay 0 until they are assigned.
        /// </summary>
        public REQ_GiftChipSend()
        {
            userId = UserInfo.userId;
        }
    }
    
    public class RES_GiftChipSend : BaseMessage
    {
        public long userChip;
    }

    public class REQ_Inventory : BaseMessage
    {
        public long targetUserId;

        /// <summary>
        /// The parameter named userId is the target and is stored in targetUserId. The inherited
        /// userId field is untouched and still holds the current user's id from BaseMessage.
        /// </summary>
        public REQ_Inventory(long userId)
        {
            targetUserId = userId;
        }
    }

    public class InventoryItem
    {
        public string itemCode;
        public string itemName;
        public bool isUsed; 
        public string remainDay;
    }

    public class RES_Inventory : BaseMessage
    {
        public List<InventoryItem> itemList;
    }
    
    public class REQ_InventoryItemSelect : BaseMessage
    {
        public string itemCode;

        /// <summary>
        /// The this. qualifier is needed because the parameter has the same name as the field.
        /// </summary>
        public REQ_InventoryItemSelect(string itemCode)
        {
            this.itemCode = itemCode;
        }
    }
    
    public class RES_InventoryItemSelect : BaseMessage
    {
        
    }

    public class REQ_InviteReward : BaseMessage
    {
        public long inviteUserId { get; set; }
        public SOCIAL_PLATFORM socialPlatform { get; set; }
    }
    
    public class RES_InviteReward : BaseMessage
    {
        
    }
    
    public class REQ_ItemList : BaseMessage
    {
        public string itemFlag;

        public REQ_ItemList()
        {
            // The filter defaults to "CHIP". Assign itemFlag after construction to send a
            // different value.
            itemFlag = "CHIP";
        }
    }
    public class ItemList
    {
        public string itemCode;
        public string name;
        public string imageUrl;
        public string percent;
        public string itemValue;
        public string itemFlag;
        public bool isInstant;
        public bool isSoldOut;
        public long displayPrice;
        public string remainDay;
        public int remainCount;
        public List<ItemDetail> itemDetailList;
    }
    
    public class ItemDetail
    {
        public string itemCode;
        public long chip;
        public int useDayCount;
    }
    
    public class RES_ItemList : BaseMessage
    {
        public List<ItemList> itemList;
        public long jackpotTicketCount;
    }

    // 잭팟 정보 수신
    public class REQ_Jackpot : BaseMessage
    {
        
    }
    
    public class RES_Jackpot : BaseMessage
    {
        public string name;
        public string imageUrl;
        public long jackpotChip;
        public long jackpotDate;
        public long currentJackpotChip;
    }

    
    public class REQ_LeaderBoard : BaseMessage
    {
        public long leaderboardId;
    }
    
    public class RES_LeaderBoard : BaseMessage
    {
        /// <summary>
        /// tabList and rankList start as empty lists, so they are non-null even if never assigned.
        /// rank and rankValue further down are separate scalar fields, not part of rankList.
        /// </summary>
        public List<Tabs> tabList = new List<Tabs>();
        public string name;
        public string imageUrl;

        public List<RankList> rankList = new List<RankList>();

        public int rank;
        public long activeLeaderBoardId;
        public long rankValue;
    }

    public class Tabs
    {
        public long leaderboardId;
        public int tabOrder;
        public string title;
        public string imageUrl;
        public long startDate;
        public long endDate;
        public bool isOpen;
        public string rankingConditionType;
    }

    public class RankList
    {
        public long userId;
        public string imageUrl;
        public string name;
        public int rank;
        public long rankValue;
    }

    public class REQ_Lobby : BaseMessage
    {
        public REQ_Lobby()
        {
            userId = UserInfo.userId;
        }
    }
    
    public class RES_Lobby : BaseMessage
    {
        public RES_Lobby()
        {
          
        }
    
        public string name { get; set; }
        public string uniqueId { get; set; }
        public string imageUrl { get; set; }
    
        public int level { get; set; }
    
        public string userGrade { get; set; }
        public long userChip { get; set; }
        public long jackpotChip { get; set; }
        public bool isNewMessage { get; set; }
        public long remainBonusTime { get; set; }
        public int remainBonusCount { get; set; }
        public int totalBonusCount { get; set; }
        public long totalBonusTime { get; set; }
        //FB연결여부 : Y - FB계정으로 로그인한 유저 , N - 게스트로 로그인한 유저
        public bool isFacebookConnect { get; set; }
        public bool isSpecialOffer { get; set; }
        //미션Completed Check
        public bool isMissionCompleted { get; set; }
        public string eventRankingImage { get; set; }
        public bool isEvent { get; set; }
        public bool isKoreaIp { get; set; }
    }
    
    public class REQ_LuckyboxSend : BaseMessage
    {
        public long targetUserId;
    }

    
    public class RES_LuckyboxSend : BaseMessage
    {
        
    }
    
    public class REQ_MegaphoneList : BaseMessage
    {
        public int rowCount;
        public int pageNumber;

        /// <summary>
        /// rowCount defaults to 20 when only a page number is passed. For example, new
        /// REQ_MegaphoneList(3) asks for page 3 with 20 rows.
        /// </summary>
        public REQ_MegaphoneList(int _pageNumber, int _rowCount = 20)
        {
            userId = UserInfo.userId;
            rowCount = _rowCount;
            pageNumber = _pageNumber;
        }
    }
    
    public class RES_MegaphoneList : BaseMessage
    {
        public int remainCount;
        public List<MegaphoneMessage> list;
    }

    public class MegaphoneMessage
    {
        public string name;
        public long userId;
        public string imageUrl;
        public string content;
        public long createdTime;

        // ui use
        public UnityEngine.Sprite image;
    }
    
    public class REQ_MegaphoneWrite : BaseMessage
    {
        public string content;

        public REQ_MegaphoneWrite(string _content)
        {
            userId = UserInfo.userId;
            content = _content;
        }
    }
    
    public class RES_MegaphoneWrite : BaseMessage
    {
        public int remainCount;
    }

    public class REQ_MessageList : BaseMessage
    {
        public long lastMessageId;
        public string messageType;
        public int rowCount;
        
        /// <summary>
        /// The constructor sets nothing, so lastMessageId and rowCount stay 0 and messageType stays
        /// null until assigned.
        /// </summary>
        public REQ_MessageList()
        {
            
        }
    }

    /// <summary>
    /// Element type for message lists. The sender fields and the notice-related fields sit in one
    /// class, so entries of either kind share this shape.
    /// </summary>
    public class MessageList
    {
        public long id;
        public string senderImageUrl;
        public long senderUserId;
        public string senderUniqueId;
        public string senderName;
        public long sendDate;
        public string title;
        public string content;
        public bool isAccepted;
        
        // notice
        public string noticeFlag;
        public string giftType;
        public string giftStatus;
    }

    public class REQ_MessageSend : BaseMessage
    {
        public long targetUserId;
        public string content;
    }

    public class RES_MessageSend : BaseMessage
    {
        
    }
    
    public class REQ_Slot : BaseMessage
    {
        public long betChip;
        
        public REQ_Slot()
        {
            userId = UserInfo.userId;
        }
    }

    public class RES_Slot : BaseMessage
    {
        /// <summary>
        /// The three results are held in separate int fields, one per slot position, rather than in
        /// a list.
        /// </summary>
        public int slot1img;
        public int slot2img;
        public int slot3img;
        public long resultChip;
        public long userChip;
    }
    
    public class REQ_Mission : BaseMessage
    {
        public REQ_Mission()
        {
            userId = UserInfo.userId;
        }
    }
    public class RES_Mission : BaseMessage
    {
        public List<MissionList> missionList;
    }

    public class MissionList
    {
        public string missionType;
        public string missionCondition;
        public string title;
        public string description;
        public long currentCount;
        public long totalCount;
        public string giftValue;
        public string giftType;
        public int status;
        public string imageUrl;
    }
    public class REQ_MissionAccept : BaseMessage
    {
        public bool isAll;
        public bool isShare;
        public string missionType;

        public REQ_MissionAccept()
        {
            userId = UserInfo.userId;
        }
    }
    public class RES_MissionAccept : BaseMessage
    {
        public long resultChip;
        public long userChip;
    }

    public class REQ_NoteSend : BaseMessage
    {
        public long targetUserId;
        public string content;
    }
    
    public class RES_NoteSend : BaseMessage
    {
        
    }
    
    public class REQ_NoticeAccept : BaseMessage
    {
        public long id;
        public string couponNo;
    }
    
    public class RES_NoticeAccept : BaseMessage
    {
        public long id;
        public string title;
        public string content;
        public string noticeFlag;
        public string giftType;
        public string giftValue;
        public long userChip;
        public int noticeCount;
        public bool isAccepted;
    }

    /// <summary>
    /// Holds a single tab's betChip and chip bounds at the top level. Its P_RoomList entries
    /// describe seated users as P_RoomUserInfo objects with image and chair number, whereas
    /// RES_RoomList's RoomList uses plain strings.
    /// </summary>
    public class PRES_RoomList : BaseMessage
    {
        public string tabId;
        public long betChip;
        public long minUserChip;
        public long maxUserChip;
        public List<P_RoomList> tableList;
        public List<P_TabInfo> tabList;
    }

    public class P_RoomList
    {
        public string tableId;
        public int playerCount;
        public string gameServerUrl;
        public List<P_RoomUserInfo> userList;
    }
    
    public class P_TabInfo
    {
        public string tabId;
        public int status;
    }
    
    public class P_RoomUserInfo
    {
        public string imageUrl;
        public int chairNumber;
    }
    
    public class REQ_PlayNow : BaseMessage
    {
        
    }
    
    public class RES_PlayNow : BaseMessage
    {
        public string tableId;
        public string gameServerUrl;
    }
    
    public class REQ_ItemBuy : BaseMessage
    {
        public string itemCode;
        public string orderId;
        public string signedData;
        public string signature;
        public CLIENT_PLATFORM clientPlatform;
        public BUYTYPE buyType;
        public bool isCash;
    }
    
    public class RES_ItemBuy : BaseMessage
    {
        public string itemCode;
        public long userChip;
        //보상 수신 추가
        public long userGold;
        public long userExperience;
        public long userVipPoint;
        public bool isUpdateUserGrade;
        public string userGrade;
        // 보상상자 결과 칩
        public long randomChip;
    }
    
    public class REQ_OptionQnA : BaseMessage
    {
        public string title;
        public string content;
    }
    
    public class RES_OptionQnA : BaseMessage
    {
        
    }

    public class REQ_RefreshToken : BaseMessage
    {
        /// <summary>
        /// Both tokens are sent, but RES_RefreshToken returns only accessToken.
        /// </summary>
        public string accessToken;
        public string refreshToken;
    }

    public class RES_RefreshToken : BaseMessage
    {
        public string accessToken;
    }
}
