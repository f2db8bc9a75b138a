/*
 * Shows a Pontoon table list fetched over HTTP and lets the player join an open table.
 * Request_TableList colours each slot by its server status, writes the ids of open tables and then
 * shows the panel. MoveTable sends a join request using the id text of the clicked slot and hands
 * off to the game room. BlockPanel is shared by both: it is cleared on enable, raised during a
 * join and cleared on failure or when a list arrives.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;


public class TableListPanel : MonoBehaviour
{
    public GameObject BlockPanel;

    /// <summary>
    /// TableList, TableIdList, TableON_List and TableOFF_List are indexed in parallel by server
    /// list position, so each needs at least as many entries as the server returns.
    /// </summary>
    public GameObject[] TableList;

    public Text[] TableIdList;

    public Sprite[] TableON_List;
    public Sprite[] TableOFF_List;

    void OnEnable()
    {
        BlockPanel.SetActive(false);
    }


    /// <summary>
    /// テーブル遷移
    /// </summary>
    public void MoveTable(Text _tabId)
    {
        string tabId = _tabId.text;

        // Stays up on a successful join with a table id, and is cleared on any other outcome.
        BlockPanel.SetActive(true);

        MasterAgent.Instance.HttpSend<PRES_TableJoin>("pontoon/table/join",
            true, new PREQ_TableJoin(tabId),
              (PRES_TableJoin res) =>
              {
                  if (res.code == "OK")
                  {
                      // The current game socket and data are closed before joining the new room.
                      PGameAgent.Instance.GameSocketCloseAndClearData();
                      if (!string.IsNullOrEmpty(res.tableId))
                      {
                          MasterAgent.Instance.JoinGameRoom(res.gameServerUrl, res.tableId, GAME_TYPE.PONTOON);
                      }
                      else
                      {
                          BlockPanel.SetActive(false);
                      }
                  }
                  else
                  {
                      BlockPanel.SetActive(false);
                  }
              }
           );

    }


    /// <summary>
    /// テーブルリストの取得
    /// </summary>
    public void Request_TableList()
    {
        MasterAgent.Instance.HttpSend<PRES_TableList>("pontoon/table/list",
            true, new PREQ_TableList(),
        (PRES_TableList res) =>
        {
            if (res.code == "OK")
            {
                for (int i = 0; i < res.tabList.Count; i++)
                {
                    // For example, statuses [2, 0] enable slot 0 with its id and disable slot 1.
                    // Other status values leave the slot unchanged.
                    switch (res.tabList[i].status)
                    {
                        case 0:
                        case 1:
                            TableList[i].GetComponent<Image>().sprite = TableOFF_List[i];
                            TableList[i].GetComponent<Button>().interactable = false;
                            break;
                        case 2:
                            TableList[i].GetComponent<Image>().sprite = TableON_List[i];
                            var btn = TableList[i].GetComponent<Button>();
                            btn.interactable = true;
                            TableIdList[i].text = res.tabList[i].tabId.ToString();
                            break;
                        default:
                            break;
                    }

                }
                   // The panel is shown only after an OK response. On failure, neither the panel
                   // nor BlockPanel is changed.
                   this.gameObject.SetActive(true);
                BlockPanel.SetActive(false);

            }
        }
        );

    }


    /// <summary>
    /// Close window
    /// </summary>
    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
