/*
 * Shows an event image with a per-event "don't show today" toggle and an optional link. InitPopup
 * stores the event data, starts loading the image and, unless today's suppression flag is set,
 * activates the image and bottom bar. The flag is a day-of-month number saved in PlayerPrefs under
 * the event Id. OnOffButtonAct flips it, and CheckDontShow re-reads it to update the toggle
 * sprite.
 */
using Com.Selreria.Casino.Common;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

public class EventPopup : MonoBehaviour
{
    public RawImage EventImage;
    public Image OnOffButtonImage;
    public Sprite OffButtonSprite;
    public Sprite OnButtonSprite;
    public GameObject BottomImage;

    public bool IsCheckDontShow;

    private string Id = string.Empty;
    private string ImageUrl = string.Empty;
    private string EventUrl;

    public void InitPopup(string id, string imageUrl, string eventUrl = "")
    {
        Id = id;
        ImageUrl = imageUrl;
        EventUrl = eventUrl;

        MasterAgent.Log("_____________________EventUrl : " + EventUrl);

        if (!string.IsNullOrEmpty(ImageUrl))
        {
            Helper.ImageLoad(EventImage, ImageUrl, 0);
        }

        IsCheckDontShow = CheckDontShow();

        if (IsCheckDontShow) return;        

        SetActivePopup();
    }

    public void SetActivePopup()
    {
        EventImage.gameObject.SetActive(true);
        BottomImage.SetActive(true);
    }

    private bool CheckDontShow()
    {
        // GetInt gives 0 for a missing key, and day numbers run from 1 to 31, so an unset or
        // cleared Id never counts as suppressed.
        int savaDay = PlayerPrefs.GetInt(Id);
        if (savaDay == System.DateTime.Now.Day)
        {
            OnOffButtonImage.sprite = OnButtonSprite;
            return true;
        }
        else
        {
            OnOffButtonImage.sprite = OffButtonSprite;
            return false;
        }
    }

    public void OnOffButtonAct()
    {
        if (IsCheckDontShow)
        {
            PlayerPrefs.SetInt(Id, 0);
            IsCheckDontShow = CheckDontShow();
        }
        else
        {
            PlayerPrefs.SetInt(Id, System.DateTime.Now.Day);
            IsCheckDontShow = CheckDontShow();
        }

        MasterAgent.Instance.audioAgent.PlayAudio("button", 1.0f);
    }

    public void PopupClose()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1.0f);
        Destroy(this.gameObject);
    }

    public void MoveToEventPage()
    {
        // An empty URL leaves nothing to open.
        if (string.IsNullOrEmpty(EventUrl)) return;

        Application.OpenURL(EventUrl);
    }
}
