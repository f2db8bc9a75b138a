/*
 * Collects a coupon code and reports the user's choice to the callback set by InitPopup. InitPopup
 * must run before either button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using System;
using I2.Loc;

public class CouponPopup : PopupManager
{
    private MasterAgent Master;
    private GameObject Canvas;

    public InputField CouponInput;

    private Action<bool, string> isOK;

    void Awake()
    {
        Master = MasterAgent.Instance;
        Canvas = GameObject.Find("Canvas").gameObject;
        open();
    }

    public void InitPopup(Action<bool, string> isOK)
    {
        this.isOK = isOK;
    }

    public void OKButtonAct()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1.0f);

        // An empty code returns before the callback, so OK does nothing until text is entered.
        // Neither button closes the popup itself.
        if (string.IsNullOrEmpty(CouponInput.text)) return;

        isOK(true, CouponInput.text);
    }

    public void CancelButtonAct()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1.0f);
        isOK(false, string.Empty);
    }   
    
}
