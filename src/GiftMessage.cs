/*
 * Expands and collapses a detail panel under one gift message row, and slides the rows below it to
 * make room. Start sets the panel to zero height, matching IsDetailOpen being false. Each Click
 * toggles between the two states with 0.5-second DOTween animations. Rows are siblings under one
 * parent, and each has a child named "Message" whose RectTransform is the part that moves.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class GiftMessage : MonoBehaviour {
    
    //#송신자 이미지
    public Image SendUser_Image;
    //#송신자 닉네임
    public Text SendUserName_Text;
    //#송신자 메세지 내용
    public Text SendUserContent_Text;
    //#송신날짜
    public Text SendUserDate_Text;
    //#디테일 이미지 
    public Image Detail_Image;
    //#디테일 텍스트
    public Text Detail_Text;
    //#디테일 마크 오픈여부
    public bool IsDetailOpen;
    // Use this for initialization
    void Start () {

        Detail_Text.gameObject.SetActive(false);
        IsDetailOpen = false;
        // Keeps the current width and sets the height to 0, so the panel starts collapsed.
        Detail_Image.GetComponent<RectTransform>().sizeDelta = new Vector2(Detail_Image.GetComponent<RectTransform>().sizeDelta.x, 0f);

    }

    // Update is called once per frame
    void Update () {
	
	}

    public void Click()
    {

        if (!IsDetailOpen)
        {
            Detail_Text.gameObject.SetActive(true);
            Detail_Image.GetComponent<RectTransform>().DOSizeDelta(new Vector2(Detail_Image.GetComponent<RectTransform>().sizeDelta.x, 100), 0.5f);
            

            // A running 0.5s tween is completed first, so tween targets come from the settled
            // position rather than a mid-way point.
            foreach (Transform sibling in this.transform.parent)
            {
                // Only rows after this one in the parent's order move; this row and the ones above
                // it stay put.
                if (sibling.GetSiblingIndex() > this.transform.GetSiblingIndex())
                {
                    sibling.FindChild("Message").GetComponent<RectTransform>().DOKill(true);
                    // Moves each later row down by 100, the same amount the panel grows (0 to
                    // 100); for example, a row at y = -200 ends at -300.
                    sibling.FindChild("Message").GetComponent<RectTransform>().DOLocalMoveY(sibling.FindChild("Message").GetComponent<RectTransform>().localPosition.y - 100, 0.5f);
                }


            }
            IsDetailOpen = true;

        }
        else
        {
            Detail_Text.gameObject.SetActive(false);
            Detail_Image.GetComponent<RectTransform>().DOSizeDelta(new Vector2(Detail_Image.GetComponent<RectTransform>().sizeDelta.x, 0), 0.5f);

            foreach (Transform sibling in this.transform.parent)
            {
                if (sibling.GetSiblingIndex() > this.transform.GetSiblingIndex())
                {
                    sibling.FindChild("Message").GetComponent<RectTransform>().DOKill(true);
                    // Reverses the opening step, moving later rows up by 100 as the panel shrinks
                    // back to 0.
                    sibling.FindChild("Message").GetComponent<RectTransform>().DOLocalMoveY(sibling.FindChild("Message").GetComponent<RectTransform>().localPosition.y + 100, 0.5f);
                }


            }
            IsDetailOpen = false;

        }
    }
}
