using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OneP.InfinityScrollView;
using Com.Selreria.Casino.MessageSet;

/// <summary>
/// Inbox popup with the NOTICE, MESSAGE and GIFTCHIP tabs. Each tab loads its list from the server
/// into ContentList, which the InBoxItem rows of verticleScroll_Notice read.
/// </summary>
public class InBox_Panel : PopupManager
{
    MasterAgent Master;

    public InfinityScrollView verticleScroll_Notice;
    public List<MessageList> ContentList = new List<MessageList>();

    /// <summary>Type of the list shown; InBoxItem picks its buttons and layout by it.</summary>
    public string MessageType = "NOTICE";
    public string TabType = "NOTICE";

    /// <summary>Opened from a table while seated.</summary>
    public bool Is_Game;

    public GameObject NoticeTab, MessageTab, GiftChipTab;
    public Text NoticeCount, MessageCount, GiftChipCount;

    void Awake()
    {
        Master = MasterAgent.Instance;
        open();
    }

    public void TabButtonClick(string type)
    {
        Master.audioAgent.PlayAudio("button", 1f);
        Request_MessageList(type);
    }

    public void Request_MessageList(string type, bool isLoading = true)
    {
        TabType = type;
        NoticeTab.SetActive(type == "NOTICE");
        MessageTab.SetActive(type == "MESSAGE");
        GiftChipTab.SetActive(type == "GIFTCHIP");

        REQ_MessageList req = new REQ_MessageList();
        req.messageType = type;
        req.rowCount = 50;

        Master.HttpSend<RES_MessageList>("message/list", isLoading, req, (res) =>
        {
            if (res.code != "OK") return;

            MessageType = type;
            ContentList = res.messageList ?? new List<MessageList>();
            SetCount("NOTICE", res.noticeCount);
            SetCount("MESSAGE", res.messageCount);
            SetCount("GIFTCHIP", res.giftChipCount);

            verticleScroll_Notice.gameObject.SetActive(ContentList.Count > 0);
            if (ContentList.Count > 0)
            {
                verticleScroll_Notice.totalNumberItem = ContentList.Count;
                verticleScroll_Notice.scrollRect.verticalNormalizedPosition = 1;
                verticleScroll_Notice.SetIsInit(false);
                verticleScroll_Notice.Setup(verticleScroll_Notice.totalNumberItem);
            }
        });
    }

    /// <summary>Shows a tab's unread count; the badge hides at 0.</summary>
    public void SetCount(string tab, int count)
    {
        Text countText = tab == "NOTICE" ? NoticeCount : tab == "MESSAGE" ? MessageCount : GiftChipCount;
        countText.text = count.ToString();
        countText.gameObject.SetActive(count > 0);
    }
}
