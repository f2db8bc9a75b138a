using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

/// <summary>
/// Leaderboard popup (prefab Prefabs/Popup/LeaderBoard_Panel): one tab per board, the board's top rankers in
/// the TopRanker rows and the player's own rank and value. It opens on the active board; a tab asks for its own.
/// </summary>
public class LeaderBoard_Panel : PopupManager
{
    private MasterAgent Master;

    public Button[] TabList;                // one per board; the shown board's tab is not interactable
    public Text[] TabTextList;
    public TopRanker[] RankerList;          // rank 1 first; rows past the list are reset
    public TopRanker MyRanker;              // the player's own row
    public Text MyRankText;

    private List<Tabs> TabDataList = new List<Tabs>();
    private long ShownLeaderBoardId;

    void Awake()
    {
        Master = MasterAgent.Instance;
        open();
        // 0 asks for the active board.
        Request_LeaderBoard(0);
    }

    /// <summary>
    /// Editor-wired to each tab with its index: asks for that tab's board.
    /// </summary>
    public void PressTab(int index)
    {
        Request_LeaderBoard(TabDataList[index].leaderboardId);
    }

    void Request_LeaderBoard(long leaderboardId)
    {
        REQ_LeaderBoard req = new REQ_LeaderBoard();
        req.leaderboardId = leaderboardId;
        Master.HttpSend<RES_LeaderBoard>("leaderboard", true, req, (res) =>
        {
            if (res.code == "OK")
            {
                // The reply names the active board; a board asked for by its id is that board.
                ShownLeaderBoardId = leaderboardId != 0 ? leaderboardId : res.activeLeaderBoardId;
                SetTabs(res.tabList);
                SetRankers(res);
            }
            else if (res.code == "NOT_FOUND_USER")
            {
                Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
            }
        });
    }

    private void SetTabs(List<Tabs> tabList)
    {
        TabDataList = tabList.OrderBy(t => t.tabOrder).ToList();
        for (int i = 0; i < TabList.Length; i++)
        {
            bool used = i < TabDataList.Count;
            TabList[i].gameObject.SetActive(used);
            if (!used) continue;
            TabTextList[i].text = TabDataList[i].title;
            TabList[i].interactable = TabDataList[i].leaderboardId != ShownLeaderBoardId;
        }
    }

    private void SetRankers(RES_LeaderBoard res)
    {
        Tabs tab = TabDataList.First(t => t.leaderboardId == ShownLeaderBoardId);
        RANK_VALUE_TYPE type = (RANK_VALUE_TYPE)Enum.Parse(typeof(RANK_VALUE_TYPE), tab.rankingConditionType);

        for (int i = 0; i < RankerList.Length; i++)
        {
            if (i < res.rankList.Count)
            {
                RankList r = res.rankList[i];
                RankerList[i].InitTopRanker(r.userId, r.imageUrl, r.name, r.rank, r.rankValue, type);
            }
            else
            {
                RankerList[i].ResetTopRanker();
            }
        }

        // rank 0: the player is not on this board.
        MyRankText.text = res.rank > 0 ? res.rank.ToString() : "-";
        MyRanker.InitTopRanker(UserInfo.userId, res.imageUrl, res.name, res.rank, res.rankValue, type);
    }
}
