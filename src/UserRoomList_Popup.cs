/*
 * Lists game tables by tab. Awake requests "t0", and tab presses and refresh request a tab id.
 * Each OK reply rebuilds the tab strip's sprites and icons, picks the current tab and refills the
 * rows. Rows 0 to 11 fill at once, the whole reply is kept in DataList, and reaching the bottom of
 * the scroll bar adds pages of eight rows through SetNextData. isTapPress blocks tab presses until
 * a reply is handled, and isRoomJoin is shared with every row this popup fills. QuickMatch uses
 * the searching panel's active state to toggle between starting and cancelling a seat search.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using I2.Loc;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;

public class UserRoomList_Popup : PopupManager {

    private MasterAgent Master;

	private GameObject Canvas;

    public bool IsMission;

    /// <summary>
    /// ON_TabList, OFF_TabList and the two sprite arrays share one tab index. Null ON entries are
    /// skipped when positioning and selecting, and null OFF entries are skipped when applying a
    /// reply.
    /// </summary>
    public GameObject[] ON_TabList;

    public GameObject[] OFF_TabList;

    public Sprite[] Active_OFF_Tab_ImageList;

    public Sprite[] InActive_OFF_Tab_ImageList;

    public GameObject ListParent;

    public Scrollbar ScrollBar;

    public Text MinChipText;
    public Button RefreshButton;
    public GameObject BlockImage;

    public Button QuickMatchButton;

    [HideInInspector]
    public bool isRoomJoin = false;

    private bool IsfirstRequest = true;

    private long MinUserChip;

    private int RoomStatus;

    private string TabID;

    /// <summary>
    /// Rows by index. The first twelve must exist in the scene; later ones are created by
    /// SetNextData when null.
    /// </summary>
    public GameObject[] ItemList;
    private RoomList[] DataList = new RoomList[100];

    /// <summary>
    /// DataListMaxCount is the last reply's table count; DataListStartCount is the one-based number
    /// of the next row SetNextData fills.
    /// </summary>
    private int DataListMaxCount;
    private int DataListStartCount;

    private string nowSelectTap = String.Empty;

    /// <summary>
    /// True for a tab whose last reported status was 2; decides whether QuickMatchButton is usable
    /// after a tab press.
    /// </summary>
    private bool[] isTapActives;

    private bool isTapPress;

    private float[] TabXPos = new float[] { -410f, -290f, -170f, -50f, 70f, 190f, 310f };

    /// <summary>
    /// isTapActives is sized before the first request so its reply can index it, and "t0" lets the
    /// reply decide which tab opens.
    /// </summary>
    void Awake()
    {
		open ();
        Master = MasterAgent.Instance;
        Canvas = GameObject.Find("Canvas").gameObject;
        isTapActives = new bool[OFF_TabList.Length];
        Request_RoomList("t0");
        SetTabPosition();
    }

    private void SetTabPosition()
    {
        int index = 0;
        for (int i = 0; i < ON_TabList.Length; ++i)
        {
            if (ON_TabList[i] == null)
            {
                continue;
            }

            SelreriaChain.rectTransform(ON_TabList[i]).localPosition = new Vector2(TabXPos[index], -46);
            SelreriaChain.rectTransform(OFF_TabList[i]).localPosition = new Vector2(TabXPos[index], -46);
            ++index;
        }
    }

    /// <summary>
    /// tabNo is zero-based and maps to id "t" plus tabNo+1, so 2 gives "t3". isTapPress stays set
    /// until the reply handler clears it, so presses during a request are ignored.
    /// </summary>
    public void ActiveSelectTab(int tabNo)
    {
        if (ON_TabList[tabNo] == null)
        {
            return;
        }

        if (isTapPress)
        {
            return;
        }
        isTapPress = true;

        
        OFF_TabList[tabNo].SetActive(false);
        string tabId = ChangeTabNumber(tabNo);

        // Re-pressing the current tab returns here with no request, after the pressed OFF tab has
        // already been hidden.
        if (String.Equals(tabId, TabID))
        {
            isTapPress = false;
            return;
        }

        Master.ImageLoadQueueClear();

        TabID = tabId;
        foreach (GameObject on_tab in ON_TabList)
        {
            if (on_tab != null)
            {
                on_tab.SetActive(false);
            }
                
        }

        foreach (GameObject off_tab in OFF_TabList)
        {
            if (off_tab != null && off_tab != OFF_TabList[tabNo])
            {
                off_tab.SetActive(true);
            }
                
        }
        
        ON_TabList[tabNo].SetActive(true);
        
        // Uses isTapActives from the previous reply; the reply to this request updates the array
        // but not the button.
        QuickMatchButton.interactable = isTapActives[tabNo];


        Request_RoomList(TabID);

    }

    private string ChangeTabNumber(int tabNo)
    {
        string tabId = "t"+(tabNo + 1);
        return tabId;
    }

    /// <summary>
    /// The reply handler indexes res.tabList with every OFF_TabList index that has a non-null entry
    /// and uses ON_TabList at the same index; an exception there lands in the catch.
    /// </summary>
    private void Request_RoomList(string tabId = "t0")
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1);
        REQ_RoomList reqMSG = new REQ_RoomList();
        reqMSG.tabId = tabId;
        reqMSG.isMission = IsMission;
        Master.HttpSend<RES_RoomList>("room/table/list", true, reqMSG,
            res =>
            {
                try
                {
                    if (res.code == "OK")
                    {
                        Master.OpenLoading();

                        // Every row is hidden and cleared first so rows from the previous list do
                        // not remain.
                        for (int i = 0; i < ItemList.Length; ++i)
                        {
                            if (ItemList[i] != null)
                            {
                                ItemList[i].SetActive(false);
                                ItemList[i].GetComponent<UserRoomListItem>().Clear();
                            }
                        }

                        ScrollBar.value = 1;
						for (int i = 0; i < OFF_TabList.Length; ++i)
                        {
                            if (OFF_TabList[i] == null)
                            {
                                continue;
                            }
                            // Statuses 0 and 1 both give the inactive sprite, and only 2 marks the
                            // tab usable for quick match. Any other status changes neither.
                            switch (res.tabList[i].status)
                            {
                                case 0: // Normal
                                case 1: //high
                                    OFF_TabList[i].GetComponent<Image>().sprite = InActive_OFF_Tab_ImageList[i];
                                    isTapActives[i] = false;
                                    break;
                                case 2: // enter
                                    OFF_TabList[i].GetComponent<Image>().sprite = Active_OFF_Tab_ImageList[i];
                                    isTapActives[i] = true;
                                        break;
                            }
                            bool isRacing = res.tabList[i].isRacing;
                            if (!isRacing)
                            {
                                SelreriaChain.FindChild(OFF_TabList[i], "Icon").GetComponent<Image>().enabled = false;
                                SelreriaChain.FindChild(ON_TabList[i], "Icon").GetComponent<Image>().enabled = false;
                            }
                            else if (isRacing == true)
                            {
                                SelreriaChain.FindChild(OFF_TabList[i], "Icon").GetComponent<Image>().enabled = true;
                                SelreriaChain.FindChild(ON_TabList[i], "Icon").GetComponent<Image>().enabled = true;
                            }

							// With no tables, the tab is matched by the requested id only.

                            if (tabId == "t0" && res.tableList.Count > 0)
                            {
                                // For a "t0" request the current tab is read from the first
                                // table's id, whose first two characters must equal a tabId; a
                                // table id starting "t3" selects "t3". Once tabId is replaced,
                                // this check no longer fires within the reply.
                                string tapNo = res.tableList[0].tableId.Substring(0, 2);
                                tabId = tapNo;
                            }

                            if (tabId == res.tabList[i].tabId)
                            {
                                ON_TabList[i].SetActive(true);
                                OFF_TabList[i].SetActive(false);

                                TabID = res.tabList[i].tabId;

                                MinUserChip = res.tabList[i].minUserChip;

                                RoomStatus = res.tabList[i].status;
                                string minUserChip = Helper.FormatComma(res.tabList[i].minUserChip);
                                MinChipText.text = "Min Chips : <color=#FF689F>" +
                                    minUserChip + "</color>";
                            }
                        }

                        // Rows 0 to 11 are filled now, and a start of 13 makes SetNextData begin
                        // at row index 12. Every table, shown or not, is stored in DataList.
                        DataListMaxCount = res.tableList.Count;
                        DataListStartCount = 13;
                        for (int i = 0; i < res.tableList.Count; ++i)
                        {
                            if (i < 12)
                            {
                                ItemList[i].SetActive(true);
                                ItemList[i].GetComponent<UserRoomListItem>().userRoomList_Popup = this;
                                ItemList[i].GetComponent<UserRoomListItem>().Init_UserRoomItem(res.tableList[i], MinUserChip, RoomStatus);
                            }
                            DataList[i] = res.tableList[i];
                        }
						isTapPress = false;
                        Master.CloseLoading();

                    }
                    isTapPress = false;
                }

                catch
                {
                    // Any exception in the handler clears the press lock and closes the loading
                    // overlay so later presses still work.
                    isTapPress = false;
                    Master.CloseLoading();
                }

            }
        );
    }

    /// <summary>
    /// Pages only when the bar is at 0 and its size is strictly between 0 and 1; a size of 1 means
    /// all rows fit, so there is nothing to page.
    /// </summary>
    public void ScrollBarValueChange()
    {

        if (ScrollBar.value == 0 && ScrollBar.size > 0 && ScrollBar.size != 1)
        {
            SetNextData();
        }
    }

    /// <summary>
    /// Fills rows DataListStartCount-1 through ItemCount-1, up to eight per call. With 30 tables,
    /// the first call fills rows 12 to 19 and sets the start to 21. The next fills rows 20 to 27
    /// and sets it to 29. Then 29+7 exceeds 30, so only rows 28 and 29 are filled.
    /// </summary>
    private void SetNextData()
    {
        int ItemCount;
        if (DataListStartCount + 7 > DataListMaxCount)
        {
            ItemCount = DataListMaxCount;
        }
        else
        {
            ItemCount = DataListStartCount + 7;
        }

        for (int i = DataListStartCount - 1; i < ItemCount; ++i)
        {
            if (DataList[i] == null)
            {
                return;
            }

            if (ItemList[i] == null)
            {
                // Rows beyond the scene's own are created from the prefab under ListParent and
                // kept in ItemList for reuse.
                GameObject rowItem = Helper.PrefabLoad("Prefabs/Popup/UserRoomListItem", ListParent);
                rowItem.name = "UserRoomListItem (" + i + ")";
                ItemList[i] = rowItem;
                rowItem.GetComponent<UserRoomListItem>().userRoomList_Popup = this;
                rowItem.GetComponent<UserRoomListItem>().Init_UserRoomItem(DataList[i], MinUserChip, RoomStatus);
            }
            else
            {
                ItemList[i].SetActive(true);
                ItemList[i].GetComponent<UserRoomListItem>().userRoomList_Popup = this;
                ItemList[i].GetComponent<UserRoomListItem>().Init_UserRoomItem(DataList[i], MinUserChip, RoomStatus);
            }
        }
        DataListStartCount = DataListStartCount + 8;
    }



    public void RefreshButtonAct()
    {
        if (!string.IsNullOrEmpty(TabID))
        {
            Request_RoomList(TabID);
        }
    }

    /// <summary>
    /// The searching panel's active state is the toggle: shown means a search runs, so a press
    /// cancels it; hidden means a press starts one.
    /// </summary>
    public void QuickMatch()
    {
        if (Master.SearchingPanel.activeSelf)
        {
            // LoadingDisable closes the loading overlay after 0.2 seconds and again a frame later,
            // without waiting for the cancel reply.
            StartCoroutine("LoadingDisable");
            Master.HttpSend<RES_SmartSeatJoin>("smartseat/cancel", true, new REQ_SmartSeatJoin(TabID),
                resMessage =>
                {
                    QuickMatchButton.interactable = true;
                    Master.CloseLoading();
                    Master.SearchingPanel.SetActive(false);
                    if (resMessage.code == "NOT_FOUND_TABLE")
                    {
						Helper.ShowModalPopup("NOT_FOUND_TABLE", "ERROR", MODAL_TYPE.OK_ONLY, null);
                    }

                    if (resMessage.code == "NOT_ENOUGH_CHIP")
                    {
						Helper.ShowModalPopup(ScriptLocalization.Get("modal.unableJoin"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
                    }

                }
            );

        }
        else
        {
            QuickMatchButton.interactable = false;
            Master.SearchingPanel.GetComponent<SearchingModalPopup>().roomList = this;
            Master.SearchingPanel.SetActive(true);
            REQ_SmartSeatJoin reqMessage = new REQ_SmartSeatJoin();
            reqMessage.id = TabID;
            // isMission here comes from the object's name, not from IsMission.
            reqMessage.isMission = this.name.IndexOf("UserMissionRoomList_Panel") > -1 ? true : false;
            Master.HttpSend<RES_SmartSeatJoin>("smartseat/quickjoin", true, reqMessage,
                resMessage =>
                {
                    if (resMessage.code == "OK")
                    {

                    }
                    else
                    {
                        Master.SearchingPanel.SetActive(false);
                        if (resMessage.code == "NOT_FOUND_TABLE")
                        {
							Helper.ShowModalPopup("NOT_FOUND_TABLE", "ERROR", MODAL_TYPE.OK_ONLY, null);
                        }

                        if (resMessage.code == "NOT_ENOUGH_CHIP")
                        {
							Helper.ShowModalPopup(ScriptLocalization.Get("modal.unableJoin"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
                        }
                    }
                }
            );
        }
    }

    private IEnumerator LoadingDisable()
    {
        yield return new WaitForSeconds(.2f);
        Master.CloseLoading();
        yield return 0;

        Master.CloseLoading();
    }

    /// <summary>
    /// Shows loading and waits one second. It then loads the Room scene asynchronously, yielding
    /// each frame until done, and closes the overlay.
    /// </summary>
    private IEnumerator LoadGame()
    {
        Master.OpenLoading();
        yield return new WaitForSeconds(1f);
        AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Room");
        while (!async.isDone)
        {
            yield return true;
        }
        if (async.isDone)
        {
            Master.CloseLoading();
            yield return async;
        }
    }
}
