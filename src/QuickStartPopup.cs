using UnityEngine;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Exception;
using Com.Selreria.Casino.Common;

/// <summary>
/// 빠른시작 팝업
/// </summary>
public class QuickStartPopup : PopupManager
{
    // ====================================================================
    // *                     [  Initialization Method  ]                  *
    // ====================================================================

    private new void Awake()
    {
        
    }
}
