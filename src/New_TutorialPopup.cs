/*
 * A tutorial popup with three tabs (game UI, game room, mission room) that share one scrolling
 * list. The selected tab's items are reparented under ListParent and shown; switching tabs first
 * sends the previous tab's items back to a holder and hides them. Users with isKoreaIp start on
 * the game room tab, never see the game UI tab, and have the other two tabs moved to fixed
 * positions. A separate button opens a video playlist.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.UI;

public class New_TutorialPopup : PopupManager
{
    #region UI Properties
    public GameObject[] TabList;
    public Text[] TabText;
    public GameObject[] GameUIList;
    public GameObject[] GameRoomList;
    public GameObject[] MissionRoomList;
    public Transform GameUIListParent;
    public Transform GameRoomListParent;
    public Transform MissionRoomListParent;
    public GameObject ListParent;
    public Scrollbar scrollbar;
    #endregion

    #region Local Properties
    /// <summary>
    /// Index of the highlighted tab, used for TabList and TabText, so it must stay within those
    /// arrays.
    /// </summary>
    private int CurrentIdx;
    private Color ActiveImageColor = new Color(1f, 1f, 1f, 1f);
    private Color ActiveTextColor = new Color(1f, 1f, 1f, 1f);
    private Color InActiveImageColor = new Color(1f, 1f, 1f, 0f);
    private Color InAciveTextColor = new Color(0.4f, 0.4f, 0.4f, 1f);
    /// <summary>
    /// The items currently under ListParent; ClearList sends exactly these back to a holder.
    /// </summary>
    private GameObject[] CurrentItemlist;
    private const int GAME_UI = 0;
    private const int GAME_ROOM_UI = 1;
    private const int MISSION_ROOM_UI = 2;
    #endregion

    #region UnityFunction
    void Awake()
    {
        open();
        // Korea-flagged users start on the game room tab because the game UI tab is hidden for
        // them.
        CurrentIdx = (UserInfo.isKoreaIp) ? 1 : 0;
        SetList(CurrentIdx,true);
    }
    #endregion

    #region ButtonEvent
    public void PressTab(int idx)
    {
        // Pressing the active tab again does nothing, so the list is not rebuilt.
        if (CurrentIdx == idx)
        {
            return;
        }
        SetList(idx);
    }

    private void SetList(int idx, bool isFirst = false)
    {
        // The first call skips ClearList because no list has been shown yet and CurrentItemlist is
        // still unset.
        if (isFirst == false)
        {
            ClearList(CurrentIdx);
        }

        scrollbar.value = 1;

        // Dims the outgoing tab before CurrentIdx changes; on the first call it is the same tab,
        // which is highlighted again just below.
        TabList[CurrentIdx].GetComponent<Image>().color = InActiveImageColor;
        TabText[CurrentIdx].color = InAciveTextColor;

        CurrentIdx = idx;
        TabList[CurrentIdx].GetComponent<Image>().color = ActiveImageColor;
        TabText[CurrentIdx].color = ActiveTextColor;

        switch (idx)
        {
            case GAME_UI:
                CurrentItemlist = GameUIList;
                break;
            case GAME_ROOM_UI:
                CurrentItemlist = GameRoomList;
                break;
            case MISSION_ROOM_UI:
                CurrentItemlist = MissionRoomList;
                break;
            default:
                CurrentItemlist = GameUIList;
                break;
        }

        for (int i = 0; i < CurrentItemlist.Length; i++)
        {
            CurrentItemlist[i].transform.SetParent(ListParent.transform);
            CurrentItemlist[i].SetActive(true);
        }

        // The Korea layout is applied again on every tab change, so the hidden tab and moved
        // positions persist.
        if (UserInfo.isKoreaIp)
        {
            TabList[GAME_UI].SetActive(false);
            SelreriaChain.rectTransform(TabList[GAME_ROOM_UI]).anchoredPosition = new Vector3(200,-105,0);
            SelreriaChain.rectTransform(TabList[MISSION_ROOM_UI]).anchoredPosition = new Vector3(420, -105, 0);

        }
        else
        {
            TabList[GAME_UI].SetActive(true);
        }
    }
    private void ClearList(int idx)
    {
        Transform nowTransform;

        // Chooses the holder that receives the outgoing items; any index other than GAME_ROOM_UI
        // uses GameUIListParent.
        switch (idx)
        {
            case GAME_UI:
                nowTransform = GameUIListParent;
                break;
            case GAME_ROOM_UI:
                nowTransform = GameRoomListParent;
                break;
            default:
                nowTransform = GameUIListParent;
                break;
        }

        for (int i = 0; i < CurrentItemlist.Length; i++)
        {
            CurrentItemlist[i].transform.SetParent(nowTransform);
            CurrentItemlist[i].SetActive(false);
        }

        SelreriaChain.Clear(ListParent);
    }

    /// <summary>
    /// Opens the tutorial playlist with Application.OpenURL, outside the game.
    /// </summary>
    public void PressYoutube()
    {
        Application.OpenURL("https://www.youtube.com/playlist?list=TUTORIAL_PLAYLIST_ID");
    }
    #endregion
}
