/*
 * Fills the title and message text fields of a single-button modal popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OKModalPopup : MonoBehaviour
{
    public Text Titletext;
    public Text Messagetext;

    public void SetMessage(string title, string message, Action<bool> dataReceive)
    {
        Titletext.text = title;
        Messagetext.text = message;
    }
}
