/*
 * Lobby room-list row that, when JoinRoom is called, asks the scene's LobbyManager to join a
 * Tongits room using its GameServerUrl and the text in its TableId label.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
public class RoomListItem : MonoBehaviour
{
    public Text TableId;
    public Text PlayerCount;
    public Text BetChip;
    public Text MinUserChip;
    public Text ServerNo;

    public string RoomName;
    public string GameServerUrl;

    public GameObject RoomList_Panel;
    MasterAgent Master;
    LobbyManager Lobby;

    void Awake()
    {
        Master = MasterAgent.Instance;
        // The manager is looked up by the object name "LobbyManager". If no such object exists,
        // Find returns null and the GetComponent call throws a NullReferenceException.
        Lobby = GameObject.Find("LobbyManager").GetComponent<LobbyManager>();
    }

    public void JoinRoom()
    {
        Lobby.JoinGameRoom(GameServerUrl, TableId.text, GAME_TYPE.TONGITS);
    }
}
