/*
 * Builds the mission list panel. On Awake it fetches missions and creates one MissionItem row per
 * entry, counting entries with status 2 into the completed figure. Rows call back into
 * ResetCompleteCount and RefreshAlarmIcon after a claim. Accept-all claims on the server, then
 * clears and rebuilds the list from a fresh fetch. RefreshAlarmIcon fetches again and can only
 * switch the lobby's mission alarm off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

public class Mission_Panel : PopupManager {
    MasterAgent Master;
    NewLobbyManager Lobby;
    public GameObject ListParent;
    public Text InComText;

    public Text ComText;

    public GameObject AcceptAllButton;

    /// <summary>
    /// Shown as " done  / total": MissionInComCount counts status-2 missions and MissionComCount
    /// all missions.
    /// </summary>
    int MissionInComCount;
    int MissionComCount;
    // Use this for initialization
    void Awake() {
        Master = MasterAgent.Instance;
        Lobby = GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>();
        Request_MissionList();
        open();
    }

    void Request_MissionList()
    {
        REQ_Mission req = new REQ_Mission();
        Master.HttpSend<RES_Mission>("mission", true, req, (res) => {
            if (res.code == "OK")
            {
                int completeCount = 0;

                foreach (MissionList OneData in res.missionList)
                {
                    // Each row receives this panel so its claim handlers can update the count and
                    // alarm here.
                    GameObject CloneObj = Helper.PrefabLoad("Prefabs/Popup/MissionItem", ListParent, false);
                    CloneObj.GetComponent<MissionItem>().InitMissionItem(OneData, this.gameObject);
                    if (OneData.status == 2) completeCount++;
                }
                MissionInComCount = completeCount;
                MissionComCount = res.missionList.Count;
                InComText.text = " " + MissionInComCount.ToString();
                
                ComText.text = "  / " + MissionComCount.ToString();
            }else if (res.code == "NOT_FOUND_USER")
            {
                Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
            }
        });
    }

    public void ResetCompleteCount()
    {
        // Adds one per claimed row without refetching; if 3 / 10 is shown, one claim shows 4 / 10.
        MissionInComCount += 1;
        InComText.text = " " + MissionInComCount.ToString();
        ComText.text = "  / " + MissionComCount.ToString();
    }

    public void AcceptAllButtonAct()
    {
        REQ_MissionAccept req = new REQ_MissionAccept();
        // isAll claims every mission in one request; missionType is sent as NOTHING rather than
        // one of the mission types.
        req.isAll = true;
        req.isShare = false;
        req.missionType = "NOTHING";
        Master.HttpSend<RES_MissionAccept>("mission/accept", true, req, (res) => {
            if (res.code == "OK")
            {
                UserInfo.userChip = res.userChip;
                RefreshAlarmIcon();
                Lobby.RefreshUserChip();
                GameObject chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", AcceptAllButton, false);
                chipPrefab.GetComponent<Text>().text = "+" + res.resultChip.FormatComma();
                SelreriaChain.rectTransform(chipPrefab).DOAnchorPos(new Vector2(0, 50f), 0.5f).OnComplete(() => {
                    Destroy(chipPrefab);
                    // Rows are cleared only after the chip label finishes, then
                    // Request_MissionList recreates them and recomputes both counts.
                    SelreriaChain.Clear(ListParent);
                    Request_MissionList();
                });
            }
            else if (res.code == "NOT_FOUND_USER")
            {
                Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                return;
            }
            else if (res.code == "NOT_REWARD")
            {
                Helper.ShowModalPopup("NOT_REWARD", "ERROR", MODAL_TYPE.OK_ONLY);
            }
        });
    }

    public void RefreshAlarmIcon()
    {
        // 받기를 하면 호출 되어짐으로 알람을 갱신 시킨다.
        REQ_Mission req = new REQ_Mission();
        Master.HttpSend<RES_Mission>("mission", true, req, (res) => {
            if (res.code == "OK")
            {
                // 만약 모두더 받기 하지 않은 미션이 존재하고, 아직 받지 않은 미션이 있다면 그대로 유지한다. 아니면 알람표시를 꺼준다.
                bool CompleteAll = true;
                // The alarm stays as it is if any mission has a status other than 2; an empty list
                // leaves CompleteAll true and turns it off.
                foreach(MissionList mission in res.missionList)
                {
                    if (mission.status != 2)
                    {
                        CompleteAll = false;
                        break;
                    }
                }
                if (CompleteAll) Lobby.MissionAlram_Active(false);
            }
        });
    }
}
