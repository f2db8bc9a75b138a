/*
 * Registers the user for a special event by phone number and mobile carrier. The caller passes the
 * event type and an optional result callback to Init_EventRegist. PressCarrierButton records one
 * of three carriers and highlights its radio button. PressApplyButton sends both values with the
 * event type to the server and, depending on the response code, calls the callback and shows a
 * notice.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventRegistPopup : PopupManager
{    
    private MasterAgent Master;

    public InputField Inputfield;
    public GameObject[] ButtonList;
    public Sprite[] ButtonRadioList;
    public Text[] ButtonTextList;
    public Color ON_Color;
    public Color OFF_Color;

    private const int OFF = 0;
    private const int ON = 1;

    private const string GLOBE = "GLOBE";
    private const string SMART = "SMART";
    private const string SUN = "SUN";

    /// <summary>
    /// Stays null until a carrier button is pressed, which blocks applying.
    /// </summary>
    private string SelectedCarrier;
    private string EventType;

    private Action<bool> isMessageOK;

    void Awake()
    {
        Master = MasterAgent.Instance;
        open();
    }
   
    public void Init_EventRegist(string eventType, Action<bool> isMessageOK = null)
    {
        this.EventType = eventType;
        this.isMessageOK = isMessageOK;
    }

    /// <summary>
    /// ButtonList and ButtonTextList are indexed in the order GLOBE, SMART, SUN, so pressing SMART
    /// sets position 1 and lights only that button and its label.
    /// </summary>
    public void PressCarrierButton(string carrierName)
    {
        int position = 0;
        switch (carrierName)
        {
            case GLOBE:
                position = 0;
                SelectedCarrier = GLOBE;
                break;

            case SMART:
                position = 1;
                SelectedCarrier = SMART;
                break;

            case SUN:
                position = 2;
                SelectedCarrier = SUN;
                break;
        }

        // Resets every button to the OFF sprite (ButtonRadioList index 0) and colour before
        // lighting the chosen one with index 1, so only one stays highlighted.
        for (int i = 0; i < ButtonList.Length; i++)
        {
            ButtonList[i].GetComponent<Image>().sprite = ButtonRadioList[OFF];
            ButtonTextList[i].color = OFF_Color;
        }

        ButtonList[position].GetComponent<Image>().sprite = ButtonRadioList[ON];
        ButtonTextList[position].color = ON_Color;
    }

    public void PressApplyButton()
    {
        // Both a phone number and a carrier are required; if either is missing, the method returns
        // without a request or message.
        if (string.IsNullOrEmpty(Inputfield.text)) return;
        if (string.IsNullOrEmpty(SelectedCarrier)) return;

        REQ_EventSubmit req = new REQ_EventSubmit();
        req.carrier = SelectedCarrier;
        req.phone = Inputfield.text;
        req.specialEventType = EventType;

        Master.HttpSend<RES_EventSubmit>("event/submit", true, req, (RES_EventSubmit res) => 
        {
            // Only OK reports true. Each listed failure code reports false and shows its own
            // notice, while any other code calls neither the callback nor a popup.
            if (res.code == "OK")
            {
                if (isMessageOK != null)
                {
                    isMessageOK(true);
                }

                Helper.ShowModalPopup(ScriptLocalization.Get("event.Completed"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
            }
            else if (res.code == "NOT_FOUND_USER")
            {
                if (isMessageOK != null)
                {
                    isMessageOK(false);
                }

                // This code's message is the raw code text, not a localized string.
                Helper.ShowModalPopup("NOT_FOUND_USER", ScriptLocalization.Get("modal.error"), MODAL_TYPE.OK_ONLY);
            }
            else if (res.code == "ENDEVENT")
            {
                if (isMessageOK != null)
                {
                    isMessageOK(false);
                }

                Helper.ShowModalPopup(ScriptLocalization.Get("event.alreadyFinished"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
            }
            else if (res.code == "ALREADY_SUBMIT")
            {
                if (isMessageOK != null)
                {
                    isMessageOK(false);
                }

                Helper.ShowModalPopup(ScriptLocalization.Get("event.alreadySubmit"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
            }
            else if (res.code == "NONE_TARGET_EVENT")
            {
                if (isMessageOK != null)
                {
                    isMessageOK(false);
                }

                Helper.ShowModalPopup(ScriptLocalization.Get("event.notEnoughRequires"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
            }
        });
    }          
}
