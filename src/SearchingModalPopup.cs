using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quick-match search panel (MasterAgent.SearchingPanel): counts the waiting time, and its cancel
/// button calls the room list's QuickMatch again, which cancels a running search.
/// </summary>
public class SearchingModalPopup : MonoBehaviour
{
    // Set at run time by the room list that starts the search.
    [System.NonSerialized] public UserRoomList_Popup roomList;
    public Text TimeText;

    float elapsed;

    void OnEnable()
    {
        elapsed = 0;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        TimeText.text = string.Format("{0:00}:{1:00}", (int)elapsed / 60, (int)elapsed % 60);
    }

    public void CancelButtonAct()
    {
        if (roomList != null) roomList.QuickMatch();
    }
}
