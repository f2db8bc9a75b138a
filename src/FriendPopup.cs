using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using OneP.InfinityScrollView;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Exception;
using UniRx;
using Com.Selreria.Casino.Support;

/// <summary>
/// Friends popup with three tabs: FAVORITE, FRIEND and BLOCK, each loaded page by page from the
/// server.
/// </summary>
public class FriendPopup : PopupManager {
    /// <summary>마스터 에이전트</summary>
    MasterAgent Master;

    /// <summary>즐겨찾기 무한 스크롤</summary>
    public InfinityScrollView verticleScroll;

    /// <summary>블락 무한 스크롤</summary>
    public InfinityScrollView blockverticleScroll;

    /// <summary>즐겨찾기 버튼</summary>
    public GameObject FavoriteButton;

    /// <summary>친구 버튼</summary>
    public GameObject FriendButton;

    /// <summary>블락 버튼</summary>
    public GameObject BlockButton;

    /// <summary>즐겨찾기 버튼을 담는 GameObject</summary>
    public GameObject FavoritePanel;

    /// <summary>친구 버튼을 담는 GameObject</summary>
    public GameObject FriendPanel;

    /// <summary>블락 버튼을 담는 GameObject</summary>
    public GameObject BlockPanel;

    /// <summary>친구 패널</summary>
    public GameObject ListPanel;

    /// <summary> 친구 스크롤바</summary>
    public Scrollbar scrollbar;

    /// <summary>친구 수를 보여주는 패널 </summary>
    public GameObject TextPanel;

    /// <summary>TOTAL 수를 보여주는 패널</summary>
    public GameObject BlockTextPanel;

    /// <summary>온라인 상태 친구수를 보여주는 텍스트</summary>
    public Text OnlineText;

    /// <summary>전체 친구 수를 보여주는 텍스트</summary>
    public Text TotalText;

    /// <summary>UnBlock한 유저수를 보여주는 텍스트</summary>
    public Text UnBlockTotalText;

    /// <summary>친구가 없거나 즐겨찾기한 친구가 없을 때 띄우는 메시지 오브젝트</summary>
    public GameObject NoticeMessageText;

    /// <summary>Online/Offline</summary>
    public Sprite[] OnOffSprite;

    /// <summary>선택된 Tab의 이름을 나타내주는 변수</summary>
    public string SelectedTabName = "FAVORITE";

    /// <summary>현재 페이지 수를 나타내는 변수</summary>
    public int PageNumber;

    /// <summary>전체 페이지 수를 나타내는 변수</summary>
    public int TotalPage;

    /// <summary> 친구 리스트 배열</summary>
    public List<Friend> ContentList;

    /// <summary> Block 친구 리스트 배열</summary>
    public List<Block> BlockContentList;

    /// <summary>탭버튼의 URL에 따라 반환되는 값이 달라지는 프로퍼티</summary>
    public string URL {
        // Tab names must match these literals exactly; an unknown tab yields an empty URL.
        get {
            string value = string.Empty;
            if (SelectedTabName == "FAVORITE") {
                value = "friend/favorite/list";
            } else if (SelectedTabName == "FRIEND") {
                value = "friend/list";
            } else if (SelectedTabName == "BLOCK") {
                value = "user/block/list";
            }
            return value;
        }
    }

    void Awake() {
        open();
        Master = MasterAgent.Instance;
    }

    void Start() {
        // The first load uses the default tab, FAVORITE.
        TabShow();
    }

    /// <summary>선택한 버튼에 따라 탭이 변경되는 함수</summary>
	private void TabShow() {
        // 버튼가운데 이미지를 다 감추고
        FavoriteButton.GetComponent<Image>().enabled = false;
        FriendButton.GetComponent<Image>().enabled = false;
        BlockButton.GetComponent<Image>().enabled = false;

        // Unselected tab labels are grey (0.4, 0.4, 0.4); the selected label is white.
        Color nomalColor = new Color(0.4f, 0.4f, 0.4f);
        FavoriteButton.GetComponentInChildren<Text>().color = nomalColor;
        FriendButton.GetComponentInChildren<Text>().color = nomalColor;
        BlockButton.GetComponentInChildren<Text>().color = nomalColor;

        //선탭한 탭의 이미지를 선택하고
        if (SelectedTabName == "FAVORITE") {
            FavoriteButton.GetComponent<Image>().enabled = true;
            FavoriteButton.GetComponentInChildren<Text>().color = Color.white;
        } else if (SelectedTabName == "FRIEND") {
            FriendButton.GetComponent<Image>().enabled = true;
            FriendButton.GetComponentInChildren<Text>().color = Color.white;
        } else if (SelectedTabName == "BLOCK") {
            BlockButton.GetComponent<Image>().enabled = true;
            BlockButton.GetComponentInChildren<Text>().color = Color.white;
        }

        // Paging restarts at zero on every tab show, so the next request asks for page 1.
        TotalPage = 0;
        PageNumber = 0;
        // A value of 1 puts the scrollbar at the top.
        scrollbar.value = 1;
        OnlineText.text = string.Empty;
        TotalText.text = string.Empty;
        TextPanel.SetActive(false);
        BlockTextPanel.SetActive(false);

        SetDataBind();
    }

    /// <summary>
    /// UI값을 바인딩하는 함수
    /// </summary>
    public void SetDataBind() {
        // 친구가 없거나 즐겨찾기 한 친구가 없을 때 뜨는 메세지 창을 숨긴다.
        NoticeMessageText.SetActive(false);

        // 탭에 따라 API 요청 값 변경
        if (SelectedTabName == "FAVORITE" || SelectedTabName == "FRIEND") {
            BlockButton.GetComponent<Image>().enabled = false;

            // PageNumber is incremented before the request is built, so the first call sends page
            // 1.
            Master.HttpSend<RES_Friend>(URL, true, new REQ_Friend(PageNumber += 1), (RES_Friend res) => {
                // 리스트 배열에 값을 저장한다.
                ContentList = res.friends;

                //  Item 갯수를 할당하고 Total Item 갯수를 Setup해준다.
                if (ContentList != null && ContentList.Count > 0) {
                    // When the response is empty the scroll view is neither set up nor shown,
                    // because TabButtonClick already hid it.
                    verticleScroll.totalNumberItem = ContentList.Count;
                    verticleScroll.gameObject.SetActive(true);

                    // 스크롤뷰 포지션을 맨 위로 올린다.
                    verticleScroll.scrollRect.verticalNormalizedPosition = 1;
                    // Resetting the init flag before Setup makes the scroll view rebuild for the
                    // new item count.
                    verticleScroll.SetIsInit(false);
                    verticleScroll.Setup(verticleScroll.totalNumberItem);
                }

                // 탭이 친구이면 친구 수 텍스트(ex.11 of 100명)를 출력해준다.
                if (SelectedTabName == "FRIEND") {
                    TextPanel.SetActive(true);
                    // Only the FRIEND tab shows the total count; FAVORITE leaves the panel hidden.
                    TotalText.text = " " + res.totalFriendCount.ToString();
                }

                // API를 통해 받아온 친구 수가 0이면 알맞는 메세지 텍스트가 출력되게 한다.
                if (res.totalFriendCount == 0) {
                    // The empty notice depends on totalFriendCount, not on the list length, for
                    // both tabs.
                    if (SelectedTabName == "FAVORITE") {
                        NoticeMessageText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("friend.favoriteEmpty", false, 0);
                        NoticeMessageText.SetActive(true);
                    } else if (SelectedTabName == "FRIEND") {
                        NoticeMessageText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("friend.friendEmpty", false, 0);
                        NoticeMessageText.SetActive(true);
                    }
                }
            });
        } else if (SelectedTabName == "BLOCK") {
            BlockButton.GetComponent<Image>().enabled = true;
            BlockTextPanel.SetActive(true);

            Master.HttpSend<RES_Block>(URL, true, new REQ_Block(PageNumber += 1), (RES_Block res) => {
                // Any code other than "OK" leaves the block list, counter and scroll view as they
                // were.
                if(res.code != "OK") { return; }

                // 전체 페이지 수를 가진다.
                TotalPage = res.totalPageCount;

                // blockTotalCount를 출력해준다.
                UnBlockTotalText.text = " " + res.blockTotalCount.ToString();

                // 리스트 배열에 값을 저장한다.
                BlockContentList = res.blockList;

                //  Item 갯수를 할당하고 Total Item 갯수를 Setup해준다.
                blockverticleScroll.totalNumberItem = BlockContentList != null ? BlockContentList.Count : 0;

                // The totalNumberItem assignment above is repeated here; it matters only when the
                // list is empty, where it becomes 0.
                if (BlockContentList != null && BlockContentList.Count > 0) {
                    blockverticleScroll.totalNumberItem = BlockContentList.Count;
                    blockverticleScroll.gameObject.SetActive(true);

                    // 스크롤뷰 포지션을 맨 위로 올린다.
                    blockverticleScroll.scrollRect.verticalNormalizedPosition = 1;
                    blockverticleScroll.SetIsInit(false);
                    blockverticleScroll.Setup(blockverticleScroll.totalNumberItem);
                }

                // API를 통해 받아온 unBlock 수가 0이면 알맞는 메세지 텍스트가 출력되게 한다.
                if (res.blockTotalCount == 0) {
                    // This is the count FriendItem later decrements on unblock.
                    NoticeMessageText.GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("friend.blockEmpty", false, 0);
                    NoticeMessageText.SetActive(true);
                }
            });
        }
    }

    /// <summary>
    /// 탭 버튼을 클릭했을 때 호출되는 함수
    /// </summary>
    /// <param name="name">탭의 이름</param>
	public void TabButtonClick(string name) {
        // Both scroll views are hidden first, and SetDataBind shows only the one whose list comes
        // back non-empty.
        verticleScroll.gameObject.SetActive(false);
        blockverticleScroll.gameObject.SetActive(false);

        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);
        
        SelectedTabName = name;
        TabShow();
    }
}
