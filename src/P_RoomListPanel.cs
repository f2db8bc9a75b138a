/*
 * Room list popup for the tabs "p1" to "p4": it asks the server for a tab's tables and fills an
 * infinite scroll view whose rows each hold four rooms. ActiveSelectTab switches the highlighted
 * tab and requests its list, and isTapPress blocks further taps until the reply arrives. The reply
 * sets each tab's active or inactive look, the chip range texts and the table list. The first
 * request has no tab id, so the tab is taken from the first table's id.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Com.Selreria.Casino.Service;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using OneP.InfinityScrollView;

public class P_RoomListPanel : PopupManager
{
    private MasterAgent Master;
    public InfinityScrollView verticleScroll;
    public Scrollbar ScrollBar;

    public List<P_RoomList> ContentList;

    public GameObject BlockPanel;

    public GameObject[] ON_TabList;
    public GameObject[] OFF_TabList;
    public Sprite[] Active_OFF_Tab_ImageList;
    public Sprite[] InActive_OFF_Tab_ImageList;

    public Text MinChipText;
    public Text MaxChipText;
    private string TabID;
    private long MinUserChip;
    [HideInInspector]
    public int RoomStatus;

    /// <summary>
    /// One flag per tab, set from the reply: true only for status 2.
    /// </summary>
    private bool[] isTapActives;
    /// <summary>
    /// Set while a tab request is pending; the reply clears it whatever its code.
    /// </summary>
    private bool isTapPress;

    void Awake()
    {
        open();
        Master = MasterAgent.Instance;
        Request_RoomList(string.Empty);
        ContentList = new List<P_RoomList>();
        isTapActives = new bool[OFF_TabList.Length];
    }

    public void ActiveSelectTab(int tabNo)
    {
        if (ON_TabList[tabNo] == null)
            return;

        if (isTapPress)
            return;

        isTapPress = true;
        OFF_TabList[tabNo].SetActive(false);

        // Tab 0 maps to "p1" and tab 3 to "p4".
        string _tabID = ChangeTabNumber(tabNo);

        // Tapping the tab already shown sends nothing.
        if (string.Equals(_tabID, TabID))
        {
            isTapPress = false;
            return;
        }

        // Image loads queued for the old tab's rooms are dropped before the new list is requested.
        Master.ImageLoadQueueClear();
        TabID = _tabID;

        foreach (GameObject obj in ON_TabList)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }

        // The chosen tab's plain image stays hidden while all the others show theirs.
        foreach (GameObject obj in OFF_TabList)
        {
            if (obj != null && obj != OFF_TabList[tabNo])
            {
                obj.SetActive(true);
            }
        }

        ON_TabList[tabNo].SetActive(true);

        Request_RoomList(TabID);
    }

    string ChangeTabNumber(int tabNo)
    {
        string _tabId = "p" + (tabNo + 1);
        return _tabId;
    }

    public void RefreshButtonAct()
    {
        if (!string.IsNullOrEmpty(TabID))
        {
            Request_RoomList(TabID);
        }
    }

    public void Request_RoomList(string tabId = "")
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button");

        PREQ_RoomList req = new PREQ_RoomList();
        req.tabId = tabId;

        Master.HttpSend<PRES_RoomList>("pontoon/list", true, req, (PRES_RoomList res) =>
        {
            if (res.code == "OK")
            {
                Master.OpenLoading();
                ScrollBar.value = 1.0f;

                for (int i = 0; i < res.tabList.Count; i++)
                {
                    // Status 0 or 1 gives the inactive image and status 2 the active one; other
                    // values leave the tab unchanged.
                    switch (res.tabList[i].status)
                    {
                        case 0:
                        case 1:
                            OFF_TabList[i].GetComponent<Image>().sprite = InActive_OFF_Tab_ImageList[i];
                            isTapActives[i] = false;
                            break;
                        case 2:
                            OFF_TabList[i].GetComponent<Image>().sprite = Active_OFF_Tab_ImageList[i];
                            isTapActives[i] = true;
                            break;
                    }
                }

                // With no tab given, the tab is taken from the first two characters of the first
                // table's id, so an id starting with "p2" selects "p2".
                if (tabId == string.Empty && res.tableList != null && res.tableList.Count > 0)
                {
                    string _tabId = res.tableList[0].tableId.Substring(0, 2);
                    tabId = _tabId;
                }

                int index = 0;
                // An id outside "p1" to "p4" falls back to the first tab.
                switch (tabId)
                {
                    case "p1":
                        index = 0;
                        break;
                    case "p2":
                        index = 1;
                        break;
                    case "p3":
                        index = 2;
                        break;
                    case "p4":
                        index = 3;
                        break;
                }
                ON_TabList[index].SetActive(true);
                OFF_TabList[index].SetActive(false);

                TabID = res.tabList[index].tabId;
                RoomStatus = res.tabList[index].status;
                MinUserChip = res.minUserChip;

                string minUserChip = Helper.FormatComma(res.minUserChip);
                MinChipText.text = minUserChip;

                string maxUserChip = Helper.FormatComma(res.maxUserChip);
                MaxChipText.text = maxUserChip;

                // The fourth tab has no upper chip limit, so its max text is replaced with a
                // label.
                if (index == 3)
                {
                    MaxChipText.text = "Unlimited Chip";
                }

                ContentList = res.tableList;

                if ((ContentList != null) && (ContentList.Count > 0))
                {
                    verticleScroll.gameObject.SetActive(true);

                    // Rows are the room count divided by four, rounded up: 10 rooms give 2 rows
                    // plus 1 for the remainder, so 3.
                    verticleScroll.totalNumberItem = (ContentList.Count / 4);

                    if ((ContentList.Count % 4) > 0)
                    {
                        verticleScroll.totalNumberItem++;
                    }
                }

                // The scroll view is set up only when it is visible and has at least one row; an
                // empty list leaves it as it was.
                if ((verticleScroll.gameObject.activeInHierarchy) && (verticleScroll.totalNumberItem > 0))
                {
                    verticleScroll.scrollRect.verticalNormalizedPosition = 1.0f;
                    verticleScroll.Setup(verticleScroll.totalNumberItem);
                }

                isTapPress = false;
                Master.CloseLoading();
            }

            // Cleared for any reply, so a reply whose code is not "OK" does not lock the tabs.
            isTapPress = false;
        });
    }
}
