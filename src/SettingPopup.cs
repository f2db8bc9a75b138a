/*
 * Shows the shared MasterAgent setting values as on/off sprites and lets the player change them.
 * Each button flips one value directly on Master.Setting and plays the button sound. Refresh then
 * redraws all four switches and the language label. Closing copies values to UserInfo, posts the
 * four switches to setting/save and closes the popup; the language is not part of that request.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;

/// <summary>
/// Settings popup: on/off switches for music, sound effects, in-game and friend notifications
/// over SettingAgent, and the language. Closing saves the switches to the server.
/// </summary>
public class SettingPopup : PopupManager
{
    /// <summary>
    /// Cached in Awake from MasterAgent.Instance. Start and every button read through it, so Awake
    /// must run before any of them.
    /// </summary>
    MasterAgent Master;

    /// <summary>Opened from a table: the language cannot be changed there.</summary>
    public bool IsRoom;

    public Image SoundSwitch;
    public Image EffectSwitch;
    public Image NotificationSwitch;
    public Image FriendSwitch;
    public Sprite OnSprite;
    public Sprite OffSprite;

    public GameObject LanguageButton;
    public Text LanguageText;

    void Awake()
    {
        Master = MasterAgent.Instance;
        open();
    }

    void Start()
    {
        // IsRoom is read only here, so it must be set before Start runs for the language button to
        // hide.
        LanguageButton.SetActive(!IsRoom);
        Refresh();
    }

    void Refresh()
    {
        SoundSwitch.sprite = Master.Setting.IsSound ? OnSprite : OffSprite;
        EffectSwitch.sprite = Master.Setting.IsSoundEffect ? OnSprite : OffSprite;
        NotificationSwitch.sprite = Master.Setting.IsNotificationInGame ? OnSprite : OffSprite;
        FriendSwitch.sprite = Master.Setting.IsFriendOnline ? OnSprite : OffSprite;
        LanguageText.text = Master.Setting.Language;
    }

    public void SoundButtonAct()
    {
        Master.Setting.IsSound = !Master.Setting.IsSound;
        Master.audioAgent.PlayAudio("button", 1f);
        Refresh();
    }

    public void EffectButtonAct()
    {
        Master.Setting.IsSoundEffect = !Master.Setting.IsSoundEffect;
        Master.audioAgent.PlayAudio("button", 1f);
        Refresh();
    }

    public void NotificationButtonAct()
    {
        Master.Setting.IsNotificationInGame = !Master.Setting.IsNotificationInGame;
        Master.audioAgent.PlayAudio("button", 1f);
        Refresh();
    }

    public void FriendButtonAct()
    {
        Master.Setting.IsFriendOnline = !Master.Setting.IsFriendOnline;
        Master.audioAgent.PlayAudio("button", 1f);
        Refresh();
    }

    /// <summary>Language code sent as the locale at the next sign-in.</summary>
    public void LanguageButtonAct(string language)
    {
        Master.audioAgent.PlayAudio("button", 1f);
        Master.Setting.Language = language;
        Refresh();
    }

    public void CloseButtonAct()
    {
        // UserInfo gets the sound, effect and friend values but not the in-game notification one,
        // which goes only into the request.
        UserInfo.isSound = Master.Setting.IsSound;
        UserInfo.isSoundEffect = Master.Setting.IsSoundEffect;
        UserInfo.isFriendNotification = Master.Setting.IsFriendOnline;

        REQ_SettingSave req = new REQ_SettingSave();
        req.isSound = Master.Setting.IsSound;
        req.isSoundEffect = Master.Setting.IsSoundEffect;
        req.isNotificationInGame = Master.Setting.IsNotificationInGame;
        req.isFriendNotification = Master.Setting.IsFriendOnline;
        // The callback does nothing with the response, and close() runs at once without waiting
        // for it.
        Master.HttpSend<RES_SettingSave>("setting/save", false, req, (res) => { });

        close();
    }
}
