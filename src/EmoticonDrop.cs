/*
 * Handles an emoticon dropped onto a seat and sends an emoticon request for that seat's user. The
 * active scene name decides where the seat's user id comes from and which service processes the
 * reply. Drops of objects without EmoticonDrag, and drops on empty seats, are ignored.
 */
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EmoticonDrop : MonoBehaviour, IDropHandler
{
    private MasterAgent Master;
    private GameAgent GameMaster;
    #region MonoBehaviour Event
    /// <summary>
    /// Caches the two singletons once so OnDrop does not look them up on every drop.
    /// </summary>
    void Awake()
    {
        Master = MasterAgent.Instance;
        GameMaster = GameAgent.Instance;
    }
    #endregion
    #region EventHandler

    public void OnDrop(PointerEventData eventData)
    {
        GameObject gameObject = eventData.pointerDrag;
        if(SceneManager.GetActiveScene().name == "Room")
        {
            // In "Room" the target user id is read from the text of a label nested under this
            // seat's profile panel.
            GameObject userProfile = SelreriaChain.FindChild(this.gameObject, "UserProfile_Panel").FindChild("Picture_Panel").FindChild("Picture_Image").FindChild("UserId_Text").gameObject;
            string UserId = userProfile.GetComponent<Text>().text;
            // An empty label means no one is seated, and a missing EmoticonDrag means some other
            // object was dropped.
            if (string.IsNullOrEmpty(UserId) || gameObject.GetComponent<EmoticonDrag>() == null) return;
            Player mainPlayer = GameMaster.GetPlayer();
            // The emoticon key is the dragged image's sprite name without "btn_". For example,
            // "btn_smile" is sent as "smile".
            string emoticon = gameObject.GetComponent<Image>().sprite.name.Replace("btn_", string.Empty);
            Player player = GameMaster.GetPlayer(Helper.ToNumber<Int64>(UserId));
            Master.GameSocketSend(new REQ_Emoticon(GameInfo.tableId, mainPlayer.chairNumber, emoticon, player.userId, player.chairNumber), (res) =>
            {
                GameMaster.Service.ProcessRun(res);
            });
        }
        else if(SceneManager.GetActiveScene().name == "Pontoon")
        {
            Chair chair = GetComponent<Chair>();
            // A UserId of 0 marks an empty chair, so it is mapped to an empty string and caught by
            // the check below.
            string UserId = chair.UserId == 0 ? string.Empty : chair.UserId.ToString();
            // In "Pontoon" the sender must also be seated.
            if (string.IsNullOrEmpty(UserId) || gameObject.GetComponent<EmoticonDrag>() == null || !PGameInfo.isSit) return;
            string emoticon = gameObject.GetComponent<Image>().sprite.name.Replace("btn_", string.Empty);
            Master.GameSocketSend(new REQ_Emoticon(PGameInfo.tableId, PGameInfo.mainChairNumber, emoticon, chair.UserId, chair.ChairNumber), (res) =>
            {
                Com.Selreria.Casino.Service.GameService.Instance.ProcessRun(res);
            });
        }
    }
    #endregion
}
