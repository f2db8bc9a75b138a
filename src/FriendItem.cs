using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using OneP.InfinityScrollView;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;
using System;

/// <summary>
/// One row of the friend or block list, recycled by the infinity scroll view; which list it reads
/// from depends on the popup's selected tab.
/// </summary>
public class FriendItem : InfinityBaseItem {

    /// <summary>캔버스 GameObject를 저장할 변수</summary>
    GameObject Canvas;

    /// <summary>친구창 스크립트를 저장할 변수</summary>
    public FriendPopup FriendPopup;

    /// <summary>즐겨찾기 아이템 이미지</summary>
    public GameObject ItemFavoriteImage;

    /// <summary>좋아요 버튼</summary>
    public GameObject FavoriteButton;

    /// <summary>프로필 버튼</summary>
    public GameObject PictureBoxButton;

    /// <summary>친구의 photo 이미지</summary>
    public GameObject PictureImage;

    /// <summary>친구의 ID 택스트</summary>
    public GameObject UserIdText;

    /// <summary>친구의 이름 텍스트</summary>
    public GameObject UsetNameText;

    /// <summary>친구의 마지막 활동 날짜 텍스트</summary>
    public GameObject DateText;

    /// <summary>프로필보기 팝업에 출력될 Chip 텍스트</summary>
    public GameObject ChipText;
   
    /// <summary>친구의 럭키박스 전송 버튼</summary>
    public GameObject LuckyBoxButton;

    /// <summary>메세지 보내기 버튼</summary>
    public GameObject MessageButton;

    /// <summary>Online/Offline 이미지</summary>
    public GameObject FriendImage;

    /// <summary>Unblock 버튼</summary>
    public GameObject UnblockButton;

    /// <summary>On/Off 이미지 Sprite</summary>
    public Sprite[] OnOffSprite;

    /// <summary>RES_FriendList 데이터를 저장할 변수</summary>
    Friend data;

    /// <summary>RES_BlockList 데이터를 저장할 변수</summary>
    Block blockData;

    /// <summary>Item의 Index Number를 저장할 변수</summary>
    [HideInInspector]
    int IndexNumber;

    void Awake() {
        Canvas = GameObject.Find("Canvas").gameObject;
    }

    /// <summary>
    /// 부모로부터 받은 재사용할 Item에 데이터를 세팅해주고 init()를 호출하는 함수
    /// </summary>
    public override void Reload(InfinityScrollView _infinity, int _index)
    {
        // The base reload must run first so the row is bound to this index before the data is
        // filled in.
        base.Reload(_infinity, _index);

        if (FriendPopup != null) {
            // 친구 리스트 배열에 값을 저장한다.
            if (FriendPopup.SelectedTabName == "BLOCK") {
                // Only one of blockData and data is set per reload, so a row keeps stale data in
                // the other field after a tab switch.
                blockData = FriendPopup.BlockContentList[_index];
            }
            else {
                data = FriendPopup.ContentList[_index];
            }

            // IndexNumber is later used to remove this row from the list, so it must match the
            // list position given by the scroll view.
            IndexNumber = _index;
            init();
        }
    }

    /// <summary>
    /// Reload()를 통해 세팅된 data를 Item에 보여준다.
    /// </summary>
    public void init() {
        // API를 통해 받은 친구 정보를 Item에 적용시킨다.   
        if (FriendPopup.SelectedTabName == "BLOCK") {
            UserIdText.GetComponent<Text>().text = blockData.userId.ToString();
            UsetNameText.GetComponent<Text>().text = Helper.CutStringLength(blockData.name, 19);
            Helper.ImageLoad(PictureImage.GetComponent<RawImage>(), blockData.imageUrl);
        }
        else {
            // favorite arrives as a string, so bool.Parse throws on anything other than "true" or
            // "false" in any letter case.
            SelreriaChain.sprite(ItemFavoriteImage, bool.Parse(data.favorite) ? Helper.ResourceLoad<Sprite>("Popup/favorite_on") : Helper.ResourceLoad<Sprite>("Popup/favorite_off"));
            UserIdText.GetComponent<Text>().text = data.userId.ToString();
            UsetNameText.GetComponent<Text>().text = Helper.CutStringLength(data.name, 19);
            ChipText.GetComponent<Text>().text = " " + Helper.FormatChipK(data.userChip) + " Chips";
            DateText.GetComponent<Text>().text = Helper.ChangeDate(data.lastAccessDate, "MM-dd-yyyy");

            // OnOffSprite[0] is the online image and [1] the offline one; any value other than
            // exactly "On" shows offline.
            FriendImage.GetComponent<Image>().sprite = data.isOnline == "On" ? OnOffSprite[0] : OnOffSprite[1];
            Helper.ImageLoad(PictureImage.GetComponent<RawImage>(), data.imageUrl);

            // The button is only ever hidden here, never shown again, so a recycled row that hid
            // it stays hidden for a friend who can receive a box.
            if (data.remainLuckyBoxSeconds != 0) {
                LuckyBoxButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 메세지 보내기 버튼을 클릭했을 때 호출되는 함수
    /// </summary>
    public void MessageButtonClick() {
        GameObject SendMessageObject = Helper.PrefabLoad("Prefabs/Popup/SendMessage_Panel", Canvas);
        SendMessageObject.GetComponent<SendMessagePopup>().Init_Sender(data.userId, data.uniqueId, data.name, data.imageUrl);
    }

    /// <summary>
    /// 유저의 프로필 사진을 터치했을 때 호출되는 함수
    /// </summary>
    public void PictureBoxButtonClick() {
        long userId = FriendPopup.SelectedTabName == "BLOCK" ? blockData.userId : data.userId;
        
        // RES_UserProfile를 요청하고 오브젝트를 생성해준다.
        GameObject UserProfileObject = Helper.PrefabLoad("Prefabs/Popup/UserProfile_Panel", Canvas);
        UserProfileObject.GetComponent<UserProfilePopup>().Request_Profile(userId, PictureBoxButton.transform.parent.gameObject, FriendPopup.SelectedTabName, FriendPopup.gameObject);
    }

    /// <summary>
    /// 친구 럭키박스 보내기 버튼을 클릭했을 때 호출되는 함수
    /// </summary>
    public void LuckyBoxButtonClick() {
        // Clicks are ignored while a cooldown remains, which keeps the request in step with the
        // button's visibility.
        if (data.remainLuckyBoxSeconds == 0) {
            MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

            // REQ_LuckyboxSend을 요청하는 코드
            REQ_LuckyboxSend req = new REQ_LuckyboxSend();
            req.targetUserId = data.userId;

            MasterAgent.Instance.HttpSend<RES_LuckyboxSend>("friend/luckybox/send", true, req, (RES_LuckyboxSend msg) => {
                if (msg.code == "OK") {
                    // The button is deactivated on the same frame, so the fade is not visible.
                    LuckyBoxButton.GetComponent<Image>().DOFade(0, 0.5f);
                    LuckyBoxButton.SetActive(false);
                } else if (msg.code == "NOT_FOUND_USER") {
                    Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", Com.Selreria.Casino.Common.MODAL_TYPE.OK_ONLY);
                } else if (msg.code == "CAN_NOT_SEND") {
                    Helper.ShowModalPopup("CAN_NOT_SEND", "ERROR", Com.Selreria.Casino.Common.MODAL_TYPE.OK_ONLY);
                }
            });
        }
    }

    /// <summary>
    /// 친구 하트 버튼을 클릭했을 때 호출되는 함수
    /// </summary>
    public void FriendFavoriteButtonClick() {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);
        Button btn = FavoriteButton.GetComponent<Button>();
        

        // The current favourite state is read back from the sprite, not from data.favorite, so it
        // follows any toggle made earlier on this row.
        bool isNotFavorite = SelreriaChain.sprite(ItemFavoriteImage) == Helper.ResourceLoad<Sprite>("Popup/favorite_on") ? false : true;

        if (isNotFavorite) {
            // Favorite List에 추가한다. POST
            MasterAgent.Instance.HttpSend<RES_FriendAdd>("friend/favorite/add", true, new REQ_FriendAdd(data.userId), (RES_FriendAdd res) => {
                data.favorite = "true";
                SelreriaChain.sprite(ItemFavoriteImage, Helper.ResourceLoad<Sprite>("Popup/favorite_on"));
            });
        } else {
            // Favorite List에서 삭제한다. POST
            MasterAgent.Instance.HttpSend<RES_FriendRemove>("friend/favorite/remove", true, new REQ_FriendRemove(data.userId), (RES_FriendRemove res) => {
                // 현재 탭 TabName이 "FAVORITE"면
                if (FriendPopup.SelectedTabName == "FAVORITE") {
                    // Every existing row is destroyed before the list entry is removed, so the
                    // scroll view rebuilds rows from the shortened list.
                    Transform[] items = FriendPopup.verticleScroll.content.GetComponentsInChildren<Transform>();
                    // The loop walks backwards so destroying children does not disturb the items
                    // still to be visited.
                    for (int i = items.Length - 1; i >= 0; i--) {
                        Transform item = items[i];
                        // Item 리스트 중에 "item_"으로 시작하는 Item은 모두 삭제한다.
                        if(item.gameObject.name.IndexOf("item_") > -1) {
                            DestroyImmediate(item.gameObject);
                        }
                    }

                    // The list entry and the scroll view's item must be removed at the same index,
                    // or rows would bind to the wrong friends.
                    FriendPopup.ContentList.RemoveAt(IndexNumber);
                    FriendPopup.verticleScroll.ItemDeleted(IndexNumber);
                } else if (FriendPopup.SelectedTabName == "FRIEND") {
                    data.favorite = "false";
                    SelreriaChain.sprite(ItemFavoriteImage, Helper.ResourceLoad<Sprite>("Popup/favorite_off"));
                }
            });
        }
    }

    /// <summary>
    /// UnBlock 버튼을 클릭했을 때 호출되는 함수
    /// </summary>
    public void UnBlockButtonClick () {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        // Unblocking sends REQ_FriendAdd and reads RES_FriendRemove; only code "OK" changes the
        // UI.
        MasterAgent.Instance.HttpSend<RES_FriendRemove>("user/unblock", true, new REQ_FriendAdd(blockData.userId), (RES_FriendRemove blockRes) => {
            if(blockRes.code != "OK") { return; }
            
            // The total is kept as text with a leading space, so int.Parse depends on that
            // formatting; " 3" becomes " 2".
            FriendPopup.UnBlockTotalText.text = " " + (int.Parse(FriendPopup.UnBlockTotalText.text) - 1).ToString();

            Transform[] items = FriendPopup.blockverticleScroll.content.GetComponentsInChildren<Transform>();
            for (int i = items.Length - 1; i >= 0; i--) {
                Transform item = items[i];
                // Item 리스트 중에 "item_"으로 시작하는 Item은 모두 삭제한다.
                if (item.gameObject.name.IndexOf("item_") > -1) {
                    DestroyImmediate(item.gameObject);
                }
            }

            // Removal order matches the favourite case: first the data at IndexNumber, then the
            // scroll view item.
            FriendPopup.BlockContentList.RemoveAt(IndexNumber);
            FriendPopup.blockverticleScroll.ItemDeleted(IndexNumber);
        });
    }

    /// <summary>
    /// Profile 버튼을 클릭했을 때 호출되는 함수
    /// </summary>
    /// <param name="obj"></param>
    public void ShowProfile(Text obj) {
        Helper.ShowProfilePopup(obj);
    }
}
