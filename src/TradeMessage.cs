/*
 * Makes a list row expandable: a click toggles its detail area between 0 and 100 units high and
 * moves the "Message" child of every later sibling row by the same 100 units, so the rows below
 * move with the opened area. IsDetailOpen records which way the next click goes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TradeMessage : MonoBehaviour
{
    public Image SendUser_Image;
    public Text SendUserName_Text;
    public Text SendUserContent_Text;
    public Text SendUserDate_Text;
    public Image Detail_Image;
    public Text Detail_Text;
    public bool IsDetailOpen;

    private void Start()
    {
        Detail_Text.gameObject.SetActive(false);
        IsDetailOpen = false;
        // Starts collapsed: width kept, height 0 and the detail text hidden.
        Detail_Image.GetComponent<RectTransform>().sizeDelta = new Vector2(Detail_Image.GetComponent<RectTransform>().sizeDelta.x, 0f);
    }

    private void Update()
    {
    }

    public void Click()
    {
        if (!IsDetailOpen) {
            Detail_Text.gameObject.SetActive(true);
            Detail_Image.GetComponent<RectTransform>().DOSizeDelta(new Vector2(Detail_Image.GetComponent<RectTransform>().sizeDelta.x, 100f), 0.5f, false);

            // Siblings with a higher index move down 100 over 0.5 seconds; DOKill(true) first
            // completes any running move, so offsets add up, and two opened rows above a row shift
            // it down 200.
            foreach (Transform item in transform.parent) {
                if (item.GetSiblingIndex() > transform.GetSiblingIndex()) {
                    item.FindChild("Message").GetComponent<RectTransform>().DOKill(true);
                    item.FindChild("Message").GetComponent<RectTransform>().DOLocalMoveY(item.FindChild("Message").GetComponent<RectTransform>().localPosition.y - 100f, 0.5f, false);
                }
            }

            IsDetailOpen = true;
        } else {
            Detail_Text.gameObject.SetActive(false);
            Detail_Image.GetComponent<RectTransform>().DOSizeDelta(new Vector2(Detail_Image.GetComponent<RectTransform>().sizeDelta.x, 0f), 0.5f, false);

            // Collapsing reverses the move, shifting the same later siblings up by 100.
            foreach (Transform item2 in transform.parent) {
                if (item2.GetSiblingIndex() > transform.GetSiblingIndex()) {
                    item2.FindChild("Message").GetComponent<RectTransform>().DOKill(true);
                    item2.FindChild("Message").GetComponent<RectTransform>().DOLocalMoveY(item2.FindChild("Message").GetComponent<RectTransform>().localPosition.y + 100f, 0.5f, false);
                }
            }

            IsDetailOpen = false;
        }
    }
}
