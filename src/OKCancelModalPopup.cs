/*
 * Fills the title and message text fields of a two-button modal popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class OKCancelModalPopup : MonoBehaviour
{
    public Text Titletext;
    public Text Messagetext;

    public void SetMessage(string title, string message)
    {
        Titletext.text = title;
        Messagetext.text = message;
    }

    public void OKButtonAct()
    {
        
    }
}
