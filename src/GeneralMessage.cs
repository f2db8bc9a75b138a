/*
 * One row in a message list. Clicking it opens or closes a detail area by animating that area's
 * height between 0 and 100, and moves the "Message" child of every later sibling down or up by the
 * same 100 units. Each time the row opens, it sends a READ update for MessageNum. DeleteMessage
 * sends a DELETE update and destroys the row only when the reply code is OK. Start closes the
 * detail area, so the first Click opens it.
 */
using System;
using Com.Selreria.Casino.Exception;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Com.Selreria.Casino.Support;

public class GeneralMessage : MonoBehaviour {

	MasterAgent Master;	/// <summary>마스터 에이전트</summary>

	GameObject Canvas;	/// <summary>GameObject Canvas</summary>

    	public Image SendUser_Image;		/// <summary>보낸 사람 유저 사진 이미지</summary>
   
    	public Text SendUserName_Text; 	/// <summary>보낸 사람 유저 이름 텍스트</summary>
    
    	public Text SendUserContent_Text; 	/// <summary>보낸 사람 메시지 내용 텍스트</summary>

    	public Text SendUserDate_Text;		/// <summary>보낸 날짜 텍스트</summary>

    	public Image Detail_Image;		/// <summary>메시지 상세 이미지</summary>

    	public Text Detail_Text;		/// <summary>메시지 상세 텍스트</summary>

    	public bool IsDetailOpen;		/// <summary>상세 오픈 유뮤</summary>

    	/// <summary>
    	/// Must be set before Click or DeleteMessage, because it is sent as messageNum in both
    	/// requests.
    	/// </summary>
    	public int MessageNum;		/// <summary>이 행이 보여 주는 메시지 번호</summary>

	void Awake () 
	{
		// Both are found by object name; Canvas is used only as the parent for exception messages.
		Master = GameObject.Find("MasterAgent").gameObject.GetComponent<MasterAgent>();
		Canvas = GameObject.Find("Canvas").gameObject;
	}

	void Start () {
		Detail_Text.gameObject.SetActive(false);
		IsDetailOpen = false;
		// Keeps the width and sets the height to 0, to match IsDetailOpen being false.
		Detail_Image.GetComponent<RectTransform>().sizeDelta = new Vector2(Detail_Image.GetComponent<RectTransform>().sizeDelta.x, 0);
	}

	/// <summary> 메시지 클릭시 호출 함수 </summary>
	public void Click()
	{
		if (!IsDetailOpen)
        {
            Detail_Text.gameObject.SetActive(true);
            // Only the height is tweened, to 100 over 0.5 seconds. Later rows move by the same
            // 100, so the list stays packed.
            Detail_Image.GetComponent<RectTransform>().DOSizeDelta(new Vector2(Detail_Image.GetComponent<RectTransform>().sizeDelta.x, 100), 0.5F);

            foreach (Transform sibling in transform.parent)
            {
                // Only rows below this one in the hierarchy move; rows above are not affected by
                // the detail area.
                if (sibling.GetSiblingIndex() > transform.GetSiblingIndex())
                {
                    // DOKill(true) first completes any running move, so localPosition is read at
                    // its final value. For example, a row moving to y = -300 snaps there and then
                    // targets -400.
                    sibling.FindChild("Message").GetComponent<RectTransform>().DOKill(true);
                    sibling.FindChild("Message").GetComponent<RectTransform>().DOLocalMoveY(sibling.FindChild("Message").GetComponent<RectTransform>().localPosition.y - 100, 0.5F);
                }
            }

            MESSAGE_ACTION_TYPE ActionType = MESSAGE_ACTION_TYPE.READ;
            REQ_MessageUpdate req = new REQ_MessageUpdate();
            req.messageNum = MessageNum;
            req.actionType = ActionType.ToString();

            // A READ update is sent each time the row opens, not just the first time; nothing
            // extra happens on OK.
            Master.HttpSend<RES_MessageUpdate>("Message/update", true, req, (RES_MessageUpdate res) =>
            {
                try
                {
                    if (res.code == "OK")
                    {
                    }
                }
                catch (Exception e)
                {
                    SelreriaException.ShowMessage(e, Canvas.transform, "");
                }
            });

            // The state is flipped right away and does not wait for the server reply.
            IsDetailOpen = true;
        }
        else
        {
            Detail_Text.gameObject.SetActive(false);
            Detail_Image.GetComponent<RectTransform>().DOSizeDelta(new Vector2(Detail_Image.GetComponent<RectTransform>().sizeDelta.x, 0), 0.5F);

            foreach (Transform sibling in transform.parent)
            {
                if (sibling.GetSiblingIndex() > transform.GetSiblingIndex())
                {
                    sibling.FindChild("Message").GetComponent<RectTransform>().DOKill(true);
                    // Mirrors the opening branch and moves later rows back up by 100.
                    sibling.FindChild("Message").GetComponent<RectTransform>().DOLocalMoveY(sibling.FindChild("Message").GetComponent<RectTransform>().localPosition.y + 100, 0.5F);
                }
            }

            IsDetailOpen = false;
        }
    }
 
	/// <summary> Alert 메시지 음 스택 제거 </summary>
	public void DeleteMessage()
	{
        MESSAGE_ACTION_TYPE ActionType = MESSAGE_ACTION_TYPE.DELETE;
        REQ_MessageUpdate req = new REQ_MessageUpdate();
        // Deleting sends this row's message number, as the read request does, and removes the row.
        req.messageNum = MessageNum;
        req.actionType = ActionType.ToString();

        Master.HttpSend<RES_MessageUpdate>("Message/update", true, req, (RES_MessageUpdate res) =>
        {
            try
            {
                if (res.code == "OK")
                {
                    // The row stays if the server returns any other code.
                    Destroy(gameObject);
                }
            }
            catch (Exception e)
            {
                SelreriaException.ShowMessage(e, Canvas.transform, "");
            }
        });
	}
}
