/*
 * Drives one row of the table list: the popup clears it, fills it from a room entry, and the row's
 * button then acts on the stored status. Statuses 0 and 1 show the block overlay and keep a
 * localized notice that a later press shows. Status 2 hides the overlay, and a press starts
 * joining. A join sets the shared popup's isRoomJoin, which makes later presses on any row return
 * early.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;

public class UserRoomListItem : MonoBehaviour
{
    public UnityEngine.UI.RawImage[] UserImageList;
    public GameObject CoverImage;

    public GameObject BlockImage;
    public Texture No_Photo;

    public UserRoomList_Popup userRoomList_Popup;

    private RoomList Data;
    private string TableID;
    private int PlayerCount;
    private string GameServerURL;
    private long MinUserChip;
    private int RoomStatus;
    private string NoticeString;

	/// <summary>
	/// Writes textures 0 to 2 into the first three image slots, so both arrays need at least three
	/// entries.
	/// </summary>
	public void SetImageLoad(Texture[] imgArray){
		for (int i = 0; i < 3; i++) {
			UserImageList[i].texture = imgArray[i];
		}
	}

	/// <summary>
	/// The sentinel status matches no case in JoinRoomButtonAct, so a cleared row ignores presses
	/// until it is refilled.
	/// </summary>
	public void Clear() {
        Data = null;
        MinUserChip = long.MinValue;
        RoomStatus = int.MinValue;

        for (int i = 0; i < UserImageList.Length; i++)
        {
            if (UserImageList[i] != null)
            {
                UserImageList[i].texture = No_Photo;
            
            }
        }
    }
    /// <summary>
    /// JoinRoomButtonAct reads only these copied fields, not data itself.
    /// </summary>
    public void Init_UserRoomItem(RoomList data, long minUserChip, int roomStatus)
    {

        Data = data;
        MinUserChip = minUserChip;
        TableID = Data.tableId;
        PlayerCount = Data.playerCount;
        GameServerURL = Data.gameServerUrl;
        RoomStatus = roomStatus;


        switch (RoomStatus)
        {
            case 0: // Normal
                BlockImage.SetActive(true);
                NoticeString = ScriptLocalization.Get("game.notPlayer");
                break;
            case 1: //high
                BlockImage.SetActive(true);
                NoticeString = ScriptLocalization.Get("game.tooHighChip");
                break;
            case 2: // enter
                BlockImage.SetActive(false);
                break;
        }

        if (PlayerCount != 0)
        {
            // i counts only non-empty entries, so images pack from slot 0: entries {"a", "", "b"}
            // load slots 0 and 1.
            int i = 0;
            foreach (string user in Data.userList)
            {
                if (!string.IsNullOrEmpty(user))
                {
                    Helper.ImageLoad(UserImageList[i], user);
                    ++i;
                }
            }
        }
    }

    /// <summary>
    /// obj is the pressed button. It is disabled at once against repeat presses and re-enabled for
    /// statuses 0 and 1, where no join follows.
    /// </summary>
    public void JoinRoomButtonAct(GameObject obj = null)
    {
        if (obj != null)
        {
            obj.GetComponent<Button>().interactable = false;
        }

        if (userRoomList_Popup != null && userRoomList_Popup.isRoomJoin)
        {
            return;
        }
        switch (RoomStatus)
        {
            case 0: // Normal
				Helper.ShowModalPopup(NoticeString, ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
                if (obj != null)
                {
                    obj.GetComponent<Button>().interactable = true;
                }
                break;
            case 1: //high
				Helper.ShowModalPopup(NoticeString, ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
                if (obj != null)
                {
                    obj.GetComponent<Button>().interactable = true;
                }
                break;
            case 2: // enter
                userRoomList_Popup.isRoomJoin = true;
                MasterAgent.Instance.OpenLoading();
                if (!string.IsNullOrEmpty(TableID))
                {
                    CoverImage.SetActive(true);
                    MasterAgent.Instance.JoinGameRoom(GameServerURL, TableID, GAME_TYPE.TONGITS);
                }
                break;
        }

    }
}
