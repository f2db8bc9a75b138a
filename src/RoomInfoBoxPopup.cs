/*
 * Fills the table's room info panel from one RES_GameStatic reply and then shows it. Seat rows
 * appear only for as many players as the reply lists. The observer list is rebuilt by removing old
 * copies and cloning a hidden template row once per observer. The close button hides the panel
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

/// <summary>
/// Room info panel of the table (GameAgent.RoomInfoPanel): each seated player's wins, losses and
/// chips won or lost, and the observers, from RES_GameStatic.
/// </summary>
public class RoomInfoBoxPopup : MonoBehaviour
{
    // One entry per seat row.
    public GameObject[] SeatList;
    public Image[] UserImage;
    public Text[] UserNameText;
    public Text[] WinCountText;
    public Text[] LostCountText;
    public Text[] ChipText;

    /// <summary>Hidden row copied once per observer.</summary>
    public SpectatorItem SpectatorTemplate;

    public void Init(RES_GameStatic res)
    {
        for (int i = 0; i < SeatList.Length; i++)
        {
            // A null userList hides every seat row, and players past SeatList.Length are not
            // shown.
            bool seated = res.userList != null && i < res.userList.Count;
            SeatList[i].SetActive(seated);
            if (!seated) continue;

            GameStatic user = res.userList[i];
            Helper.ImageLoad(UserImage[i], user.imageUrl);
            UserNameText[i].text = Helper.CutStringLength(user.name, 19);
            WinCountText[i].text = user.winCount.ToString();
            LostCountText[i].text = user.lostCount.ToString();
            // Shows the net result: for example, 5000 won and 2000 lost gives 3000, and a player
            // who lost more gets a negative value.
            ChipText[i].text = Helper.FormatComma(user.winSumChip - user.lostSumChip);
        }

        Transform content = SpectatorTemplate.transform.parent;
        // Every sibling of the template is destroyed, so repeated Init calls do not pile up
        // observer rows.
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            if (content.GetChild(i) != SpectatorTemplate.transform) Destroy(content.GetChild(i).gameObject);
        }
        SpectatorTemplate.gameObject.SetActive(false);
        if (res.observerList != null)
        {
            foreach (Observer observer in res.observerList)
            {
                // Copies are made from the inactive template, so each one is filled first and only
                // then switched on.
                SpectatorItem item = Instantiate(SpectatorTemplate.gameObject, content).GetComponent<SpectatorItem>();
                Helper.ImageLoad(item.image, observer.imageUrl);
                item.userName.text = observer.name;
                item.gameObject.SetActive(true);
            }
        }

        gameObject.SetActive(true);
    }

    public void CloseButtonAct()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);
        gameObject.SetActive(false);
    }
}
