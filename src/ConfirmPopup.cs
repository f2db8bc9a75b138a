/*
 * Shows a message and, on confirm, deactivates rather than destroys its object, so the same popup
 * can be shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopup : MonoBehaviour
{
    public Text Message_text;
 
    public void SetMessage(string message)
    {
        Message_text.text = message;
    }

    public void confirm()
    {
        this.gameObject.SetActive(false);
    }
}
