/*
 * Shows one entry of a room list and joins that room on request. SetRoomInfo copies the entry at
 * Index from RoomList_Panel.ContentList along with the panel's shared RoomStatus. JoinRoom later
 * acts only on those cached values, so SetRoomInfo must run before JoinRoom.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Exception;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class P_UserRoom : MonoBehaviour {
    public P_RoomListPanel RoomList_Panel;

    public Image[] UserImageList;

    public GameObject CoverImage;
    public GameObject BlockImage;

    public Sprite No_Photo;

    [HideInInspector]
    public int Index;

    P_RoomList roomInfo;

    string TableID;
    int PlayerCount;
    string GameServerURL;
    long MinUserChip;
    int RoomStatus;
    string NoticeString;
    
    public void SetRoomInfo() {
        roomInfo = RoomList_Panel.ContentList[Index];

        TableID = roomInfo.tableId;
        PlayerCount = roomInfo.playerCount;
        GameServerURL = roomInfo.gameServerUrl;

        RoomStatus = RoomList_Panel.RoomStatus;

        // Statuses 0 and 1 cover the entry with BlockImage and store a localized notice for
        // JoinRoom; status 2 uncovers it and leaves NoticeString unchanged.
        switch (RoomList_Panel.RoomStatus) {
            case 0: BlockImage.SetActive(true); NoticeString = ScriptLocalization.Get("game.notPlayer", false, 0); break;
            case 1: BlockImage.SetActive(true); NoticeString = ScriptLocalization.Get("game.tooHighChip", false, 0); break;
            case 2: BlockImage.SetActive(false); break;
        }

        // 아바타 비우기
        for (int i = 0; i < UserImageList.Length; i++) {
            UserImageList[i].sprite = No_Photo;
        }

        if (PlayerCount > 0 && roomInfo.userList != null) {
            for (int i = 0; i < roomInfo.userList.Count; i++) {
                // Chair numbers start at 1, so chair 1 loads into UserImageList[0]; slots without
                // a user keep No_Photo from the reset above.
                Helper.ImageLoad(UserImageList[roomInfo.userList[i].chairNumber - 1], roomInfo.userList[i].imageUrl);
            }
        }
    }

    public void JoinRoom() {
        // BlockPanel goes up first. Statuses 0 and 1 take it down again after showing the notice,
        // while status 2 leaves it up and shows CoverImage before joining.
        RoomList_Panel.BlockPanel.SetActive(true);

        switch (RoomStatus) {
            case 0: Helper.ShowModalPopup(NoticeString, ScriptLocalization.Get("modal.notice", false, 0), MODAL_TYPE.OK_ONLY , null); RoomList_Panel.BlockPanel.SetActive(false); break;
            case 1: Helper.ShowModalPopup(NoticeString, ScriptLocalization.Get("modal.notice", false, 0), MODAL_TYPE.OK_ONLY , null); RoomList_Panel.BlockPanel.SetActive(false); break;
            case 2:
                if (!string.IsNullOrEmpty(TableID)) {
                    CoverImage.SetActive(true);
                    MasterAgent.Instance.JoinGameRoom(GameServerURL, TableID, GAME_TYPE.PONTOON);
                }
                break;
        }
    }
}
