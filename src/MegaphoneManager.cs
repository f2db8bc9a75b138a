/*
 * Shows the latest megaphone messages and posts new ones. Opening the popup requests the list,
 * stores it in ListModel and renders one line per message along with the remaining count. A
 * successful post clears the field and requests the list again.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

/// <summary>
/// Megaphone popup (Prefabs/Popup/Megaphone_Panel): the latest megaphone messages, kept in
/// ListModel, and a field to write one. A MEGAPHONE push reloads the list.
/// </summary>
public class MegaphoneManager : PopupManager
{
    public Text MessageListText;
    public Text RemainCountText;
    public InputField ContentInput;

    void Awake()
    {
        open();
        MegaphonePanelOpen();
    }

    public void MegaphonePanelOpen()
    {
        // Sent without the loading panel, so the list refreshes quietly while the popup stays
        // open.
        MasterAgent.Instance.HttpSend<RES_MegaphoneList>("megaphone/list", false, new REQ_MegaphoneList(1), (res) =>
        {
            if (res.code != "OK") return;

            // A null list is stored as an empty one, which leaves MessageListText blank.
            ListModel.Instance.MessageList = res.list ?? new List<MegaphoneMessage>();
            RemainCountText.text = res.remainCount.ToString();

            StringBuilder lines = new StringBuilder();
            foreach (MegaphoneMessage message in ListModel.Instance.MessageList)
            {
                lines.AppendLine(message.name + " : " + message.content);
            }
            MessageListText.text = lines.ToString();
        });
    }

    public void SendButtonAct()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);
        // The button sound plays even when the field is empty and nothing is sent.
        if (string.IsNullOrEmpty(ContentInput.text)) return;

        MasterAgent.Instance.HttpSend<RES_MegaphoneWrite>("megaphone/write", true, new REQ_MegaphoneWrite(ContentInput.text), (res) =>
        {
            if (res.code == "OK")
            {
                // On failure the typed text stays in the field, and the server code is shown as
                // the popup message.
                ContentInput.text = string.Empty;
                MegaphonePanelOpen();
            }
            else
            {
                Helper.ShowModalPopup(res.code, "ERROR", MODAL_TYPE.OK_ONLY);
            }
        });
    }
}
