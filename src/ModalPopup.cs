/*
 * Modal dialog that opens on Awake and shows a message under a title, with either an OK button or
 * an OK and Cancel pair. It reports the pressed button to an optional callback: true for OK, false
 * for Cancel.
 */
using System;
using Com.Selreria.Casino.Common;
using UnityEngine;
using UnityEngine.UI;

public class ModalPopup : PopupManager {

    public Text Titletext;
    public Text Messagetext;
    public GameObject OnlyOKButton;
    public GameObject OkAndCancelButton;
    System.Action<bool> isMessageOK = null;

    void Awake()
    {
        open();
    }

    /// <summary>
    /// The message comes before the title in this signature. A given photo is kept in MaterialImage
    /// and hidden.
    /// </summary>
    public void SetMessage(string message, string title, MODAL_TYPE type, System.Action<bool> isMessageOK = null, GameObject photo = null)
    {
        Titletext.text = title;
        Messagetext.text = message;

        // 이미지가 있는경우
        if(photo != null)
        {
            MaterialImage = photo;
            photo.SetActive(false);
        }

        switch (type)
        {
            case MODAL_TYPE.OK_ONLY:
                OnlyOKButton.SetActive(true);
                OkAndCancelButton.SetActive(false);
                break;
            case MODAL_TYPE.OK_AND_CANCEL:
                OnlyOKButton.SetActive(false);
                OkAndCancelButton.SetActive(true);
                break;
        }
        this.isMessageOK = isMessageOK;
    }

    /// <summary>
    /// Plays the click and calls the callback but does not close the dialog itself; with no
    /// callback only the sound plays.
    /// </summary>
    public void OKButtonAct()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1.0f);
        if (isMessageOK != null) isMessageOK(true);
    }

    public void CancelButtonAct()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1.0f);
        if (isMessageOK != null) isMessageOK(false);
    }
}
