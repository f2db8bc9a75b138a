/*
 * Shows one player's profile in a popup and lets the viewer act on that player. Request_Profile
 * asks the server for the profile and fills the texts, icons and buttons. It also stores the
 * target id, the friend-list row, the tab type and the friend popup that opened it, and the tab,
 * friend, block, message and gift handlers all reuse those fields, so it has to run before them.
 * Comparing UserId with UserInfo.userId chooses between editing controls for your own profile and
 * friend, block, message and gift controls for someone else. The inventory tab loads its card list
 * once, on first opening. A gallery pick uploads the new photo as PNG bytes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Facebook.Unity;

using System;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;


public class UserProfilePopup : PopupManager
{
    /// <summary>
    /// Set in Awake from MasterAgent.Instance; every server request in this class goes through its
    /// HttpSend.
    /// </summary>
    MasterAgent Master;

    /// <summary>
    /// Parent object for the message and chip popups spawned by the send buttons; it is looked up
    /// by name once in Awake.
    /// </summary>
    GameObject Canvas;
    
    public Text UserNameText;
    public RawImage UserImage;

    public Image GradeIconImage;
    /// <summary>
    /// Indexed 0 to 5 in grade order from bronze to vvip by Request_Profile, so it needs at least
    /// six sprites.
    /// </summary>
    public Sprite[] GradeIconList;

    public Text UniqueIdText;
    public Text UserChipText;

    public Text PlayerSinceText;

    public Text TongitsWonText;

    public Text BiggestPotWonText;

    public Image WeeklyRankImage;

    public Image RaceTicket_On_Image;
    public Image RaceTicket_Off_Image;

    public Image JackpotTicket_On_Image;
    public Image JackpotTicket_Off_Image;

    public InputField CommentInput;
    public GameObject pencilIcon;

    public GameObject VipIcon;

    public Image FriendImage;
    public Image FriendBlockImage;

    public Sprite[] RankingImageList;
    public Sprite[] IsFriendImageList;
    public Sprite[] IsBlockImageList;

    /// <summary>
    /// Index 0 is the "not a friend" image and its click sends an add request; index 1 is the
    /// "friend" image and its click sends a remove. BlockImage uses the same pairing for block and
    /// unblock.
    /// </summary>
    public GameObject[] AddImage;
    public GameObject[] BlockImage;
    public Image EffectImage ;


    public GameObject SendMessageButton;
    public GameObject ChipGiftButton;

    public Text TotalMatches_Text;
    public Text TotalMatches_Rate_Text;
    public Text Total_get_Text;
    public Text Total_lost_Text;
    public Text HitterWins_Text;
    public Text JackpotRewards_Text;
    public Text WinningStreak_Text;
    public Text TodayMatches_Text;
    public Text TodayMatches_Rate_Text;
    public Text Today_get_chips_Text;
    public Text Today_lost_chips_Text;


    /// <summary>
    /// The target of the last Request_Profile call, 0 before any call. Comparing it with
    /// UserInfo.userId is how every method here tells your own profile from another player's.
    /// </summary>
    long UserId = 0;
    string UserPictureImage = "";
    
    
    /// <summary>
    /// Holds "BLOCK" when the profile was opened from the block list; the friend and block handlers
    /// then update the list's block counters instead of its friend counters.
    /// </summary>
    string CurrentTapType = string.Empty;
    /// <summary>
    /// Name of the tab on screen; PressTab ignores a press on this tab.
    /// </summary>
    public string TabName = "PROFILE";
    GameObject FriendItem;
    GameObject FriendPopupObj;
    public Button EditPhotoButton;

    public GameObject ProfileTab;
    public GameObject InventoryTab;
    public GameObject InventoryPanel;
    public GameObject[] CardItemList;
    /// <summary>
    /// Set on the first inventory press so later presses only re-show the panel instead of
    /// requesting the list again.
    /// </summary>
    bool isShowInventory = false;
    public Sprite[] ProfileTabImage;
    public Sprite[] InventoryTabImage;

    /// <summary>
    /// Code of the card currently in use; SelectItem sends nothing when the tapped card already
    /// matches it.
    /// </summary>
    string SelectedCard = string.Empty;

    /// <summary>
    /// Indexes into ProfileTabImage and InventoryTabImage: 0 is the unselected sprite, 1 the
    /// selected one.
    /// </summary>
    const int OFF = 0, ON = 1;

    void Awake()
    {
        open(); //팝업 애니메이션 무시하고 바로 연결

        Master = MasterAgent.Instance;

        Canvas = GameObject.Find("Canvas").gameObject;
    }

    //사람 프로필 요청
    public void Request_Profile(Int64 targetId, GameObject obj = null, string taptype = "", GameObject friendObj = null)
    {
        // These four values outlive this call, and the later button handlers act on them.
        // Reloading with only a target id resets the row, tab type and popup to null or empty.
        UserId = targetId;
        FriendItem = obj;
        CurrentTapType = taptype;
        FriendPopupObj = friendObj;

        REQ_UserProfile req = new REQ_UserProfile();
        req.targetUserId = UserId;

        // The lambda runs when the response arrives. Only "OK" changes the UI; "NOT_FOUND_USER"
        // and any other code leave the popup as it was.
        Master.HttpSend<RES_UserProfile>("user/profile", true, req, (res) => {
            if (res.code == "OK")
            {
                UserNameText.text = res.name;
                UniqueIdText.text = res.uniqueId;

                UserPictureImage = res.imageUrl;

                UserChipText.text = Helper.FormatChipK(res.userChip);


                Helper.ImageLoad(UserImage, UserPictureImage, 0);

                // A null or empty comment leaves whatever text the input already held.
                if (!string.IsNullOrEmpty(res.comment)){
                    CommentInput.text = res.comment;
                }

                //-- 본인일 경우
                if (UserId == UserInfo.userId) {
                    this.GradeIconImage.gameObject.SetActive(true);
                    // A grade string outside these six leaves the previous sprite in place.
                    switch (res.grade) {
                        case "bronze":
                            this.GradeIconImage.sprite = GradeIconList[0];
                        break;
                        case "silver":
                            this.GradeIconImage.sprite = GradeIconList[1];
                        break;
                        case "gold":
                            this.GradeIconImage.sprite = GradeIconList[2];
                        break;
                        case "platinum":
                            this.GradeIconImage.sprite = GradeIconList[3];
                        break;
                        case "vip":
                            this.GradeIconImage.sprite = GradeIconList[4];
                        break;
                        case "vvip":
                            this.GradeIconImage.sprite = GradeIconList[5];
                        break;
                    }

                    // The photo edit button is hidden in Windows and macOS standalone players and
                    // shown on every other platform, where PressEditPhoto opens the gallery
                    // picker.
                    if (Application.platform == RuntimePlatform.WindowsPlayer 
                        || Application.platform == RuntimePlatform.OSXPlayer) {
                        EditPhotoButton.gameObject.SetActive(false);
                    }else{
                        EditPhotoButton.gameObject.SetActive(true);
                    }
                    // Your own profile hides every friend, block, message and gift control and
                    // shows the pencil for editing the comment.
                    AddImage[0].SetActive(false);
                    AddImage[1].SetActive(false);
                    BlockImage[0].SetActive(false);
                    BlockImage[1].SetActive(false);
                    SendMessageButton.SetActive(false);
                    ChipGiftButton.SetActive(false);
                    pencilIcon.SetActive(true);
                }else{
                    this.GradeIconImage.gameObject.SetActive(false);
                    // Another player's comment is shown read-only.
                    CommentInput.GetComponent<InputField>().interactable = false;
                    pencilIcon.SetActive(false);
                    // Only one image of each pair is switched on here; the other image keeps
                    // whatever active state it already had.
                    if (res.isFriend){ AddImage[1].SetActive(true);
                    }else{AddImage[0].SetActive(true);}
                    if (res.isBlock){ BlockImage[1].SetActive(true);
                    }else{ BlockImage[0].SetActive(true);}

                    SendMessageButton.SetActive(true);
                    ChipGiftButton.SetActive(true);
                }

                if (res.isPendant){
                    VipIcon.SetActive(true);
                }else{
                    VipIcon.SetActive(false);
                }

                if (res.isRaceTicket){
                    RaceTicket_On_Image.gameObject.SetActive(true);
                    RaceTicket_Off_Image.gameObject.SetActive(false);
                }else{
                    RaceTicket_On_Image.gameObject.SetActive(false);
                }
                

                if (res.isJackPotTicket){
                    JackpotTicket_On_Image.gameObject.SetActive(true);
                    JackpotTicket_Off_Image.gameObject.SetActive(false);
                }else{
                    JackpotTicket_On_Image.gameObject.SetActive(false);
                }
                

                // joinDate comes as a numeric string. long.Parse throws if it is not a number, and
                // that stops the rest of this callback.
                PlayerSinceText.text = Helper.ChangeDate(long.Parse(res.joinDate), "MM/dd/yyyy");
                TongitsWonText.text = res.tongitsCount + " Tongits";
                BiggestPotWonText.text = Helper.FormatComma(res.biggestWinChip);

                // Each row is built as "<wins> win / <losses> losses", and the rate follows in
                // brackets, such as "(55%)".
                TotalMatches_Text.text = Helper.FormatComma(res.winCount) + " win / " + Helper.FormatComma(res.lostCount) + " losses";
                TotalMatches_Rate_Text.text ="(" + Helper.FormatComma(res.winRate) + "%)";
                Total_get_Text.text = "+ "+ Helper.FormatComma(res.winSumChip) + " chips";
                Total_lost_Text.text = "- " + Helper.FormatComma(res.lostSumChip) + " chips";
                HitterWins_Text.text = Helper.FormatComma(res.hitterWinCount) + " wins";
                JackpotRewards_Text.text = Helper.FormatComma(res.maxJackpotChip) + " chips";
                WinningStreak_Text.text = Helper.FormatComma(res.winningCount) + " wins";
                TodayMatches_Text.text = Helper.FormatComma(res.todayWinCount) + " win / " + Helper.FormatComma(res.todayLostCount) + " losses";
                TodayMatches_Rate_Text.text = "(" + Helper.FormatComma(res.todayWinRate) + "%)";
                Today_get_chips_Text.text = "+ " + Helper.FormatComma(res.todayWinChip) + " chips";
                Today_lost_chips_Text.text = "- " + Helper.FormatComma(res.todayLostChip) + " chips";


                // This runs after the own/other branch, so the gift button stays hidden for any
                // profile while the flag is set.
                if (UserInfo.isKoreaIp){
                    ChipGiftButton.SetActive(false);
                }

            }
            else if (res.code == "NOT_FOUND_USER")
            {
                
            }

        });
    }

    /// <summary>
    /// Switches between the profile and inventory views. Pressing the current tab does nothing. Any
    /// name other than "PROFILE" or "INVENTORY" still becomes TabName without changing sprites or
    /// panels.
    /// </summary>
    public void PressTab(string tabName){
        if (tabName.Equals(TabName)){
            return;
        }

        if (tabName.Equals("PROFILE")){
            ProfileTab.GetComponent<Image>().sprite = ProfileTabImage[ON];
            InventoryTab.GetComponent<Image>().sprite = InventoryTabImage[OFF];
            
            // The profile content is not toggled here; only the inventory panel that sits over it
            // is hidden.
            InventoryPanel.SetActive(false);
        }else if (tabName.Equals("INVENTORY")){
            ProfileTab.GetComponent<Image>().sprite = ProfileTabImage[OFF];
            InventoryTab.GetComponent<Image>().sprite = InventoryTabImage[ON];
            // The panel is only shown directly after the first load. The first press shows it from
            // inside RequestCardList's callback, after the slots are filled.
            if (isShowInventory){
                InventoryPanel.SetActive(true);
            }else{
                isShowInventory = true;
                RequestCardList();
            }
        }

        TabName = tabName;
    }

    /// <summary>
    /// Hides the card slots from index 1 upward, then fills slot i from item i of the server list.
    /// The panel opens only on an "OK" reply.
    /// </summary>
    void RequestCardList(){
        for (int i = 1; i < CardItemList.Length; i++){
            CardItemList[i].SetActive(false);
        }

        Master.HttpSend<RES_Inventory>("user/inventory", true, new REQ_Inventory(UserId), (res) => {
            if (res.code == "OK")
            {
                // Items map to slots by position, and the loop stops early at a null slot.
                for (int i = 0; i < res.itemList.Count; i++){
                    if (CardItemList[i] == null){
                        break;
                    }

                    string itemCode = res.itemList[i].itemCode;
                    SelreriaChain.FindChild(CardItemList[i], "ItemCode_Text").GetComponent<Text>().text = itemCode;

                    // The cover marks the card in use, and its code becomes SelectedCard. That
                    // lets SelectItem skip a request for the card already chosen.
                    if (res.itemList[i].isUsed){
                        SelectedCard = itemCode;
                        SelreriaChain.SetActive(SelreriaChain.FindChild(CardItemList[i], "Cover_Image"), true);
                    }else{
                        SelreriaChain.SetActive(SelreriaChain.FindChild(CardItemList[i], "Cover_Image"), false);
                    }

                    // A "PLAIN" item keeps its code and cover state but is not switched on here,
                    // and its name and image are skipped.
                    if (res.itemList[i].itemCode.Equals("PLAIN")){
                        continue;
                    }

                    CardItemList[i].SetActive(true);
                    SelreriaChain.FindChild(CardItemList[i], "ItemName_Text").GetComponent<Text>().text = res.itemList[i].itemName;

                    // The sprite path uses the first two '_'-separated parts. For example,
                    // "abc_def_1" loads "Image/Card/abc_def", so every non-PLAIN code needs at
                    // least one '_'.
                    string[] images = res.itemList[i].itemCode.Split('_');
                    SelreriaChain.FindChild(CardItemList[i], "Card_Image").GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Card/" + images[0] + "_" + images[1]);
                    // Remaining time shows only on your own profile and only for codes whose first
                    // part is "bcard". remainDay is read as "days,hours".
                    if (UserId == UserInfo.userId && images[0] == "bcard") {
                        SelreriaChain.SetActive(SelreriaChain.FindChild(CardItemList[i], "Remain_Text"), true);
                        string[] time = res.itemList[i].remainDay.Split(',');
                        // The numbers are wrapped in rich-text color tags. For example, "0,5"
                        // shows "5hour" and "2,5" shows "2day 5hour", with the digits in red.
                        if (time[0].Equals("0")){
                            SelreriaChain.FindChild(CardItemList[i], "Time_Text").GetComponent<Text>().text = "<color=\"#e63c38\">" + time[1] + "</color>hour";
                        }else{
                            SelreriaChain.FindChild(CardItemList[i], "Time_Text").GetComponent<Text>().text = "<color=\"#e63c38\">" + time[0] + "</color>day <color=\"#e63c38\">" + time[1] + "</color>hour";    
                        }
                    }else{
                        SelreriaChain.SetActive(SelreriaChain.FindChild(CardItemList[i], "Remain_Text"), false);
                        SelreriaChain.SetActive(SelreriaChain.FindChild(CardItemList[i], "Time_Text"), false);
                    }
                }

                InventoryPanel.SetActive(true);
            }
            else if (res.code == "NOT_FOUND_USER")
            {
                // Unlike the profile request, a missing user here opens an OK-only error modal.
                Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
            }
        });
    }

    /// <summary>
    /// Changes the card in use. It works only on your own profile and only when the tapped slot's
    /// code differs from SelectedCard. itemCodeText is the tapped slot's ItemCode_Text.
    /// </summary>
    public void SelectItem(Text itemCodeText){

        if (UserId != UserInfo.userId){
            return;
        }

        string itemCode = itemCodeText.text;

        if (SelectedCard == itemCode){
            return;
        }

        Master.HttpSend<RES_InventoryItemSelect>("/user/inventory/item/select", true, new REQ_InventoryItemSelect(itemCode), (res) => {
            if (res.code == "OK")
            {
                // After the server accepts the change, every cover is cleared first. The cover is
                // then set on the slots whose code text matches, so exactly the new card is marked
                // even if the old one sat in another slot.
                foreach (GameObject item in CardItemList)
                {
                    SelreriaChain.SetActive(SelreriaChain.FindChild(item, "Cover_Image"), false);
                }
                foreach (GameObject item in CardItemList)
                {
                    if (SelreriaChain.FindChild(item, "ItemCode_Text").GetComponent<Text>().text.Equals(itemCode)){
                        SelreriaChain.SetActive(SelreriaChain.FindChild(item, "Cover_Image"), true);
                        SelectedCard = SelreriaChain.FindChild(item, "ItemCode_Text").GetComponent<Text>().text;
                    }
                }
            }
            else if (res.code == "NOT_FOUND_USER")
            {
                
            }
            else if( res.code == "NOT_FOUND_ITEM"){
                
            }
        });
    }

    /// <summary>
    /// 차단 추가&취소
    /// </summary>
    /// <param name="obj"></param>
    public void ChangeBlockButtonAct(GameObject obj)
    {
        // The clicked object decides the action. BlockImage[0] sends a block, and any other object
        // sends an unblock. On "OK" the image pair swaps, and the friend popup's block list is
        // kept in step when one opened this profile.
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        if (obj == BlockImage[0])
        {
            Master.HttpSend<RES_FriendAdd>("user/block", true, new REQ_FriendAdd(UserId), (res) =>
            {
                if (res.code == "OK")
                {
                    BlockImage[0].SetActive(false);
                    BlockImage[1].SetActive(true);
                    if (FriendPopupObj != null)
                    {
                        FriendPopup FriendPopupObjData = FriendPopupObj.GetComponent<FriendPopup>();
                        if (FriendPopupObjData.NoticeMessageText.activeInHierarchy) {
                            FriendPopupObjData.NoticeMessageText.SetActive(false);
                        }
                        // This re-blocks a row that an earlier unblock from the block tab hid. The
                        // row reappears, and the counter text, such as " 4", is read as a number
                        // and rewritten as " 5".
                        if (FriendPopupObjData != null && !FriendItem.activeSelf && CurrentTapType == "BLOCK") {
                            FriendItem.SetActive(true);
                            FriendPopupObjData.UnBlockTotalText.text = " " + (Helper.ToNumber<int>(FriendPopupObjData.UnBlockTotalText.text) + 1).ToString();
                        }

                    }
                }
                else if (res.code == "NOT_FOUND_USER")
                {
                    Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                }
                else if (res.code == "ALREADY_BLOCKED")
                {
                    Helper.ShowModalPopup("ALREADY_BLOCKED", "ERROR", MODAL_TYPE.OK_ONLY);
                }
            });
        }
        else
        {
            Master.HttpSend<RES_FriendRemove>("user/unblock", true, new REQ_FriendRemove(UserId), (res) =>
            {
                if (res.code == "OK")
                {
                    BlockImage[1].SetActive(false);
                    BlockImage[0].SetActive(true);
                    // An unblock from the block tab hides the row and lowers the block counter by
                    // one.
                    if (CurrentTapType == "BLOCK")
                    {
                        FriendItem.SetActive(false);
                        FriendPopup FriendPopupObjData = FriendPopupObj.GetComponent<FriendPopup>();
                        FriendPopupObjData.UnBlockTotalText.text = " " + (Helper.ToNumber<int>(FriendPopupObjData.UnBlockTotalText.text) - 1).ToString();
                        // GetComponentsInChildren skips inactive objects by default, so the row
                        // just hidden is not counted.
                        int FriendItemCount = FriendPopupObjData.ListPanel.GetComponentsInChildren<FriendItem>().Length;

                        // For example, with 9 rows left on page 1 of 3, the popup reloads through
                        // SetDataBind. If no rows are left and no later page exists, the
                        // empty-list notice replaces the scrollbar.
                        if (FriendPopupObjData.PageNumber < FriendPopupObjData.TotalPage && FriendItemCount < 10)
                        {
                            FriendPopupObjData.SetDataBind();
                        }
                        else if (FriendItemCount == 0)
                        {
                            FriendPopupObjData.NoticeMessageText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("friend.blockEmpty");
                            FriendPopupObjData.NoticeMessageText.SetActive(true);
                            FriendPopupObjData.scrollbar.gameObject.SetActive(false);
                        }
                    }
                }
                else if (res.code == "NOT_FOUND_USER")
                {
                    Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                }
            });
        }
    }

    /// <summary>
    /// 친구 추가&취소
    /// </summary>
    /// <param name="obj"></param>
    public void ChangeAddDelButtonAct(GameObject obj)
    {
        // AddImage[0] sends an add request and any other object sends a remove. On "OK" the image
        // pair swaps, and the friend popup's counters follow unless the profile came from the
        // block tab.
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        if (obj == AddImage[0])
        {
            Master.HttpSend<RES_FriendAdd>("friend/add", true, new REQ_FriendAdd(UserId), (res) =>
            {
                if (res.code == "OK")
                {
                    AddImage[0].SetActive(false);
                    AddImage[1].SetActive(true);
                    if (CurrentTapType == "BLOCK")
                    {
                        return;
                    }
                    // Only a row hidden by an earlier removal here is shown again.
                    if (FriendItem != null && !FriendItem.activeSelf)
                    {
                        FriendItem.SetActive(true);
                        FriendPopup FriendPopupObjData = FriendPopupObj.GetComponent<FriendPopup>();
                        // The total reads like " / 12". With '/' removed the text is taken as 12
                        // and rewritten as " / 13".
                        FriendPopupObjData.TotalText.text = " / " + (Helper.ToNumber<int>(FriendPopupObjData.TotalText.text.Replace("/", string.Empty)) + 1).ToString();
                        // The online counter moves only when the row's icon sprite is named
                        // "friend_on".
                        if (FriendItem.GetComponent<FriendItem>().FriendImage.GetComponent<Image>().sprite.name == "friend_on")
                        {
                            FriendPopupObjData.OnlineText.text = " " + (Helper.ToNumber<int>(FriendPopupObjData.OnlineText.text) + 1).ToString();
                        }
                        FriendPopupObjData.NoticeMessageText.SetActive(false);
                        FriendPopupObjData.scrollbar.gameObject.SetActive(true);
                    }
                }
                else if (res.code == "NOT_FOUND_USER")
                {
                    Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                }
                else if (res.code == "ALREADY_FRIEND")
                {
                    Helper.ShowModalPopup("ALREADY_FRIEND", "ERROR", MODAL_TYPE.OK_ONLY);
                }
                else if (res.code == "ALREADY_FAVORITE")
                {
                    Helper.ShowModalPopup("ALREADY_FAVORITE", "ERROR", MODAL_TYPE.OK_ONLY);
                }
                else if (res.code == "CAN_NOT_ADD_FRIEND")
                {
                    Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("friendAdd.canNotAdd"), "ERROR", MODAL_TYPE.OK_ONLY);
                }
            });
        }
        else
        {
            Master.HttpSend<RES_FriendRemove>("friend/remove", true, new REQ_FriendRemove(UserId), (res) =>
            {
                if (res.code == "OK")
                {
                    AddImage[1].SetActive(false);
                    AddImage[0].SetActive(true);

                    // Without a list row, or from the block tab, only the image pair changes.
                    if (FriendItem == null || CurrentTapType == "BLOCK")
                    {
                        return;
                    }

                    FriendItem.SetActive(false);
                    FriendPopup FriendPopupObjData = FriendPopupObj.GetComponent<FriendPopup>();
                    // This mirrors the add case and lowers the " / n" total and, for an online
                    // friend, the online count by one.
                    FriendPopupObjData.TotalText.text = " / " + (Helper.ToNumber<int>(FriendPopupObjData.TotalText.text.Replace("/", string.Empty)) - 1).ToString();
                    if (FriendItem.GetComponent<FriendItem>().FriendImage.GetComponent<Image>().sprite.name == "friend_on")
                    {
                        FriendPopupObjData.OnlineText.text = " " + (Helper.ToNumber<int>(FriendPopupObjData.OnlineText.text) - 1).ToString();
                    }
                    int FriendItemCount = FriendPopupObjData.ListPanel.GetComponentsInChildren<FriendItem>().Length;

                    // This uses the same rule as unblocking: reload when fewer than 10 rows remain
                    // and more pages exist, or show the empty-friends notice when no rows remain.
                    if (FriendPopupObjData.PageNumber < FriendPopupObjData.TotalPage && FriendItemCount < 10)
                    {
                        FriendPopupObjData.SetDataBind();
                    }
                    else if (FriendItemCount == 0)
                    {
                        FriendPopupObjData.NoticeMessageText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("friend.friendEmpty");
                        FriendPopupObjData.NoticeMessageText.SetActive(true);
                        FriendPopupObjData.scrollbar.gameObject.SetActive(false);
                    }
                }
                else if (res.code == "NOT_FOUND_USER")
                {
                    Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                }
            });
        }
    }

    /// <summary>
    /// 쪽지보내기
    /// </summary>
    public void SendMessageButtonClick(){
        // Spawns the message popup under Canvas and hands it the shown user's id, unique id, name
        // and image URL.
        GameObject popupObj = Helper.PrefabLoad("Prefabs/Popup/SendMessage_Panel", Canvas);
        popupObj.GetComponent<SendMessagePopup>().Init_Sender(UserId, UniqueIdText.text, UserNameText.text, UserPictureImage, null);
    }

    /// <summary>
    /// 선물보내기
    /// </summary>
    public void SendGiftChipsButtonClick(){
        // First asks for the "GiftChip" status. Only the "MAIANTENANCE" code blocks the gift and
        // shows a notice; every other reply code opens the chip popup.
        Master.HttpSend<RES_UserProfile>("api/status", false, new REQ_ApiStatus("GiftChip"), (res) =>
        {
            if (res.code == "MAIANTENANCE"){
                Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("notice.GiftChipMaiantenance"), I2.Loc.ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
            }//선물하기 임시 OFF
            else{
                GameObject popupObj = Helper.PrefabLoad("Prefabs/Popup/SendChip_Panel", Canvas);
                popupObj.GetComponent<SendChipPopup>().Init_Sender(UserId, UniqueIdText.text, UserNameText.text, UserPictureImage, null);
            }
        });

    }

    #region 코멘트 변경
    /// <summary>
    /// 코멘트 변경
    /// </summary>
    public void Edit_Comment()
    {
        // Sends the input's current text as the logged-in user's comment. On "OK" it reloads your
        // own profile, and that reload clears FriendItem, CurrentTapType and FriendPopupObj.
        REQ_CommentChange req = new REQ_CommentChange();
        req.userId = UserInfo.userId;
        req.comment = CommentInput.text;

        Master.HttpSend<RES_CommentChange>("user/comment", true, req, (res) =>
        {
            if (res.code == "OK")
            {
                Request_Profile(UserInfo.userId);
            }
        });
    }

    /// <summary>
    /// 펜슬 아이템
    /// </summary>
    public void PressPencilIcon(){
        // Gives the comment field focus so that typing can start without tapping it.
        CommentInput.ActivateInputField();
    }
    #endregion

    /// <summary>
    /// The handler is attached before the picker opens, so the result reaches OnImage.
    /// </summary>
    public void PressEditPhoto(){
		UM_Camera.Instance.OnImagePicked += OnImage;
		UM_Camera.Instance.GetImageFromGallery();
    }
    
    private void OnImage (UM_ImagePickResult result) {
            // Detaching first means each press handles one pick result and does not keep stacked
            // handlers.
            UM_Camera.Instance.OnImagePicked -= OnImage;

            if (result.IsSucceeded)
            {
                // The sprite from Sprite.Create is never used; only the PNG bytes are uploaded.
                Texture2D profileImage = result.image;
                Sprite newSprite = Sprite.Create(profileImage,new Rect(0,0,(int)profileImage.width,(int)profileImage.height), Vector2.zero);
                // EncodeToPNG needs a readable texture, and only these PNG bytes leave the device.
                byte[] profileImageByte=profileImage.EncodeToPNG();
                StartCoroutine(LoadImage(profileImageByte));
                
            }
    }

    /// <summary>
    /// Posts a multipart form with the user id and the PNG as "file" to the upload endpoint, and
    /// waits for completion at the yield. On failure the error is only logged.
    /// </summary>
    IEnumerator LoadImage(byte[] bytes) {
        WWWForm form = new WWWForm();
        form.AddField("userId", UserInfo.userId.ToString());
        form.AddBinaryData("file", bytes);
        WWW w = new WWW(Global.BASE_URL+"user/image/upload", form);
        yield return w;

        if (w.error != null)
        {
            MasterAgent.Log(w.error);
        }
        else
        {
           MasterAgent.Log("성공 : " + w.text);
           // The response body is taken as the new image URL. It updates UserInfo, this popup's
           // image and, through a lobby object found by name, the lobby's picture.
           UserInfo.imageUrl = w.text;
           Helper.ImageLoad(UserImage, w.text, 0);
           GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>().RefreshUserImage();
        }
    }
}
