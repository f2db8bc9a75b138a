/*
 * Shows a received message with the sender's name, ID and picture, and lets the user reply to it.
 * ShowMessage fills the fields and keeps the sender ID and image URL, which ReplyButtonAct later
 * hands to a send-message panel before closing this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Support;
using System.Collections;

public class CheckMessagePopup : PopupManager
{
    private GameObject Canvas;

    public Text UserName;
    public Text UniqueID;
    public Text Message;
    public RawImage UserImage;
    public Scrollbar scrollbar;

    private long UserID;
    private string UserImgaeUrl;

    void Awake()
    {
        open();
        Canvas = GameObject.Find("Canvas").gameObject;
    }

    public void ShowMessage(string userName, string uniqueID, string msg, string imgUrl, long senderID)
    {
        UserName.text = userName;
        UniqueID.text = uniqueID;
        Message.text = msg;
        UserID = senderID;
        UserImgaeUrl = imgUrl;
        Helper.ImageLoad(UserImage, imgUrl, 0);

        StartCoroutine(ScrollBarSetting());
    }

    IEnumerator ScrollBarSetting()
    {
        // Waits 0.1 s so the scrollbar is set only after the new message text is in place, then
        // snaps it to 1.
        yield return new WaitForSeconds(0.1f);
        scrollbar.value = 1f;
    }
    
    public void ReplyButtonAct()
    {
        GameObject Sendpopup = Helper.PrefabLoad("Prefabs/Popup/SendMessage_Panel", Canvas, false);
        Sendpopup.GetComponent<SendMessagePopup>().Init_Sender(UserID, UniqueID.text, UserName.text, UserImgaeUrl, null);

        this.close();
    }
}
