/*
 * Shows a title and message; OK only hides the object and Cancel does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalOKCancelPopup : MonoBehaviour {

    public Text Titletext;
    public Text Messagetext;

    public void SetMessage(string title, string message)
    {
        Titletext.text = title;
        Messagetext.text = message;
    }

    public void OKButtonAct()
    {
        this.gameObject.SetActive(false);
    }

    public void CancelButtonAct()
    {
    }
}
