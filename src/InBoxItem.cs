/*
 * Shows one inbox entry as a row of an infinite scroll view and carries out the row's button
 * actions. Reload binds the row to an index in InBoxPanel.ContentList, and InitMessageItem picks
 * the visible button, label layout and texts from the panel's MessageType. Each handler posts a
 * request through MasterAgent.HttpSend and acts on the response code. Depending on the code, it
 * updates the chip balance, rewrites the bound entry in place, or calls DestoryMessage, which
 * removes the row, drops the entry from ContentList and reports the deleted index to the scroll
 * view. The data and IndexNumber fields set by Reload are what every handler reads, so a handler
 * always acts on the entry bound most recently.
 */
using DG.Tweening;
using I2.Loc;
using OneP.InfinityScrollView;
using System;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Exception;
using Com.Selreria.Casino.Common;

/// <summary>
/// The scroll view reuses instances across entries. InitMessageItem therefore resets on every bind
/// which button is active, where the labels sit and what they say.
/// </summary>
public class InBoxItem : InfinityBaseItem
{

	/// <summary>
	/// Cached in Awake and used for every HTTP request and for the chip sound.
	/// </summary>
	private MasterAgent Master;
	/// <summary>
	/// Found by name in Awake; it is the parent for popups loaded here and the target for exception
	/// messages shown by SelreriaException.
	/// </summary>
	private GameObject Canvas;
	/// <summary>
	/// Stays null when no object named NewLobbyManager exists, and then the lobby chip refresh is
	/// skipped.
	/// </summary>
	private NewLobbyManager lobbymanager;
    //안에 들어갔을떄 처리할 메세지들
    public InBox_Panel InBoxPanel;
	public RawImage UserImage;
	public Text UserId;
	public Text UserNameTitleDateText; // 보낸사람,우편함 제목,보낸 시간
	public Text ContentText;// 보낸 메세지

    public Button ContentButton;

    /// <summary>
    /// Buttons are told apart by their GameObject tag, which is compared with the *_BUTTON
    /// constants; OpenButtonAct also reaches element 1 by position, so the element order set in the
    /// inspector matters.
    /// </summary>
    public GameObject[] ButtonList; //버튼 모음

    //수령가능할때 표시될 버튼들 위치체크
    public GameObject ButtonPosition;         

    //코인,쿠폰,행운의상자 일경우에는 쿠폰이 아닌것은 자동으로 수령
    //                          쿠폰은 사용자가 쿠폰번호 입력


    //공지사항일때 높이가 특별해서 
    private float NoticeTab_NameYPos = 11.5f;
    /// <summary>
    /// NOTICE and GIFTCHIP rows use the Notice y values, MESSAGE rows use the MessageTab ones; only
    /// y is replaced, and x and z are kept from the label's current localPosition.
    /// </summary>
    private float NoticeTab_MessageYPos = -34f;

    private float MessageTab_NameYPos = 25f;
    private float MessageTab_MessageYPos = -21f;

    public bool Is_Game = false;

    /// <summary>
    /// SetMessage works with 75 - 5 = 70 characters, leaving room for the appended "more" marker.
    /// </summary>
    const int ContentTextLength = 75;
    /// <summary>
    /// Bound by Reload; OpenButtonAct overwrites its id, title, content, noticeFlag and giftType
    /// with the server's reply, so later accept requests send the new id.
    /// </summary>
    private Com.Selreria.Casino.MessageSet.MessageList data;
    //받은데이타

    [HideInInspector]
    private int IndexNumber;
    /// <summary>
    /// Copied from InBoxPanel.TabType on each bind.
    /// </summary>
    string TapType = string.Empty;

	/// <summary>
	/// NOTICE, MESSAGE and GIFTCHIP are compared with InBoxPanel.MessageType; the button names must
	/// equal the tags on the ButtonList objects.
	/// </summary>
	const string NOTICE			= "NOTICE";
	const string MESSAGE		= "MESSAGE";
	const string GIFTCHIP		= "GIFTCHIP";
	const string OPEN_BUTTON	= "OPEN_BUTTON";
	const string ACCEPT_BUTTON	= "ACCEPT_BUTTON";
	const string REPLY_BUTTON	= "REPLY_BUTTON";
	const string RECEIVE_BUTTON	= "RECEIVE_BUTTON";
	const string OK_BUTTON		= "OK_BUTTON";

	/// <summary>
	/// GameObject.Find only matches active objects by name; NewLobbyManager is looked up twice,
	/// once to test that it exists and once to take its component.
	/// </summary>
	void Awake()
	{
		Master = MasterAgent.Instance;
		Canvas = GameObject.Find("Canvas").gameObject;

		if (GameObject.Find("NewLobbyManager"))
		{
			lobbymanager = GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>();
		}
	}

	/// <summary>
	/// An index past the end of ContentList returns before base.Reload and leaves the row showing
	/// its previous content; with 3 entries, index 3 is ignored and 0 to 2 are bound.
	/// </summary>
	public override void Reload(InfinityScrollView _infinity, int _index)
	{
        if (_index > InBoxPanel.ContentList.Count - 1)
        {
            return;
        }
        
        base.Reload(_infinity, _index);

        if (InBoxPanel != null)
        {
            data = InBoxPanel.ContentList[_index];
            // Kept so DestoryMessage removes the same position from ContentList and the scroll
            // view.
            IndexNumber = _index;
            InitMessageItem();
        }

	}

    /// <summary>
    /// Needs data and InBoxPanel set by Reload. A MessageType other than the three constants
    /// changes neither the buttons nor the layout, but the texts and avatar are still filled.
    /// </summary>
    public void InitMessageItem()
    {
        Vector3 namePos = UserNameTitleDateText.transform.localPosition;
        Vector3 msgPos = ContentText.transform.localPosition;

        TapType = InBoxPanel.TabType;

        switch (InBoxPanel.MessageType)
        {
			case NOTICE:
					// Only a notice whose noticeFlag and giftType are both LUCKYBOX gets the OPEN
					// button; every other notice, including COUPON ones, gets ACCEPT.
					if (data.noticeFlag == "LUCKYBOX" && data.giftType == "LUCKYBOX")
					{
						SetActiveButton(OPEN_BUTTON);
					}
					else
					{
						SetActiveButton(ACCEPT_BUTTON);
					}

				namePos.y = NoticeTab_NameYPos;
				msgPos.y = NoticeTab_MessageYPos;

				UserNameTitleDateText.transform.localPosition = namePos;
				ContentText.transform.localPosition = msgPos;
				break;

			case MESSAGE:
				SetActiveButton(REPLY_BUTTON);

				namePos.y = MessageTab_NameYPos;
				msgPos.y = MessageTab_MessageYPos;

				UserNameTitleDateText.transform.localPosition = namePos;
				ContentText.transform.localPosition = msgPos;
				break;

			case GIFTCHIP:
				// Every status but "RECEIVED" shows the OK button the row starts with.
				SetActiveButton(OK_BUTTON);
				// Only RECEIVED replaces OK with the RECEIVE button; SENDED, ACCEPT, NOTHING and
				// any unlisted status keep OK.
				switch (data.giftStatus)
				{
					case "SENDED":
						break;
					case "RECEIVED":
						SetActiveButton(RECEIVE_BUTTON);
						break;
					case "ACCEPT":
						break;
					case "NOTHING":
						break;
				}

				namePos.y = NoticeTab_NameYPos;
				msgPos.y = NoticeTab_MessageYPos;

				UserNameTitleDateText.transform.localPosition = namePos;
				ContentText.transform.localPosition = msgPos;
				break;
        }

        // Formats the send date as month-day-year with a 24-hour clock, in the same form the
        // OpenButtonAct branches rebuild it.
        string dateText = Helper.ChangeDate(data.sendDate, "MM-dd-yyyy H:mm:ss");
		// MESSAGE rows, and GIFTCHIP rows whose noticeFlag is NOTHING, leave out the title; other
		// rows show sender / title / date, with the part after the sender in smaller grey rich
		// text.
		if (InBoxPanel.MessageType == MESSAGE || (InBoxPanel.MessageType == GIFTCHIP && data.noticeFlag == "NOTHING"))
		{
			UserNameTitleDateText.text = Helper.CutStringLength(data.senderName, 19) + "<size=25><color=#999999ff> / " + dateText + "</color></size>";
		}
		else
		{        
			UserNameTitleDateText.text = Helper.CutStringLength(data.senderName, 19) + "<size=25><color=#999999ff> / " + data.title + " / " + dateText + "</color></size>";
		}
        UserId.text = data.senderUserId.ToString();

        // SetMessage also decides whether ContentButton is clickable.
        ContentText.text = SetMessage(data.content); // 내용

        Helper.ImageLoad(UserImage, data.senderImageUrl, 0);
    }

    //전체 버튼을 껏다가 타입에 맞는 버튼을 켜주는 메서드
	void SetActiveButton(string targetName)
	{
		for (int i = 0; i < ButtonList.Length; i++)
		{
			if (ButtonList[i].tag == targetName)
			{
				ButtonList[i].SetActive(true);
			}
			else
			{
				ButtonList[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns the first element carrying the tag, or null when none does.
	/// </summary>
	GameObject GetButton(string tagName)
	{
		for (int i = 0; i < ButtonList.Length; i++)
		{
			if (ButtonList[i].tag == tagName)
			{
				return ButtonList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Destroys this row, then every object left under the notice scroll content whose name
	/// contains "item_", walking the child list from last to first. It then removes the entry at
	/// IndexNumber from ContentList and reports that index to the scroll view through ItemDeleted.
	/// Any exception on the way is only logged.
	/// </summary>
	public void DestoryMessage()
    {    
        try
        {          
            DestroyImmediate(gameObject);

            Transform[] transformList = InBoxPanel.verticleScroll_Notice.content.GetComponentsInChildren<Transform>();

            for (int i = transformList.Length - 1; i >= 0; i--)
            {
                Transform child = transformList[i];

                if (child.gameObject.name.IndexOf("item_") > -1)
                {
                    DestroyImmediate(child.gameObject);
               }              
            }

			// Removing here shifts every later entry down by one index.
			InBoxPanel.ContentList.RemoveAt(IndexNumber);

			InBoxPanel.verticleScroll_Notice.ItemDeleted(IndexNumber);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }   

    //쿠폰은 팝업정보가 떠서 버튼이 바로 비활성화되지 않도록
    public void AcceptButtonAct(GameObject button = null)
    {
		// The request names the signed-in user and the bound entry. COUPON notices first ask for a
		// code through CouponPopup and send only on confirmation; every other notice sends at
		// once.
		REQ_NoticeAccept req = new REQ_NoticeAccept();
		req.userId = UserInfo.userId;
		req.id = data.id;

        //쿠폰일 경우 버튼에 interactable를 바로 설정하지 않는다.
        if (button != null && data.noticeFlag != "COUPON")
        {
            button.GetComponent<Button>().interactable = false;
        }

        //쿠폰수령의 경우 팝업을 생성하여 사용자로부터 쿠폰 번호를 입력받는단계가 추가된다.
        // 쿠폰번호 입력 팝업생성
        if (data.noticeFlag == "COUPON")
        {
            // The popup is parented to Canvas, and its callback closes it before anything else
            // happens.
            GameObject couponPopup = Helper.PrefabLoad("Prefabs/Popup/CouponPopup", Canvas);

            couponPopup.GetComponent<CouponPopup>().InitPopup((isOK, couponText) =>
            {
                couponPopup.GetComponent<CouponPopup>().close();

                if (isOK == true)
                {
                    // 쿠폰번호 입력후 서버에 요청전송
                    req.couponNo = couponText;

                    Master.HttpSend<RES_NoticeAccept>("message/accept", true, req, (res) =>
                    {
                        try
                        {
                            // Does the steps of ReceiveChip with isDestroy true inline, parsing
                            // giftValue here, and leaves the notice count unchanged.
                            if (res.code == "OK")
                            {
                                UserInfo.userChip = res.userChip;

                                if (lobbymanager != null)
                                {
                                    lobbymanager.RefreshUserChip();
                                }

                                GameObject chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", ButtonPosition);
                                chipPrefab.GetComponent<Text>().text = "+" + Helper.FormatComma(Helper.ToNumber<long>(res.giftValue), 0);
                                Master.audioAgent.PlayAudio("getChip", 1f);
                                // Moves the gain label to anchored position (0, 50) over 0.5
                                // seconds; on completion the label and then the row are destroyed.
                                SelreriaChain.rectTransform(chipPrefab).DOAnchorPos(new Vector2(0, 50), 0.5f).OnComplete(() =>
                                {
                                    DestroyImmediate(chipPrefab);
                                    DestoryMessage();
                                });

                            }
                            else if (res.code == "CAN_NOT_ACCEPTED")
                            {
                                Helper.ShowModalPopup("CAN_NOT_ACCEPTED", "ERROR", MODAL_TYPE.OK_ONLY);
                            }
                            else if (res.code == "INVALID_COUPON")
                            {
                                Helper.ShowModalPopup(ScriptLocalization.Get("coupon.invalid"), ScriptLocalization.Get("modal.notice", false), MODAL_TYPE.OK_ONLY);
                                // In the coupon path an invalid code also removes the row after
                                // the localized notice is shown.
                                DestoryMessage();
                            }
                            else if (res.code == "ALREADY_ACCEPTED_NOTICE")
                            {
                                // The row is removed before the popup appears.
                                DestoryMessage();
                                Helper.ShowModalPopup(ScriptLocalization.Get("modal.alreadyAccpeted", false), ScriptLocalization.Get("modal.notice", false), MODAL_TYPE.OK_ONLY);
                            }
                        }
                        catch (Exception e)
                        {
                            Com.Selreria.Casino.Exception.SelreriaException.ShowMessage(e, Canvas.transform);
                        }
                    });
                }

            });
        }
        else
        {
			// Non-coupon notices send immediately, with the button already made non-interactable
			// above.
			MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

			Master.HttpSend<RES_NoticeAccept>("message/accept", true, req, (res) =>
			{
				try
				{
					if (res.code == "OK")
					{
						// ReceiveChip keeps its default isDestroy of true, so the row goes after
						// the animation, while the notice count is updated right away from the
						// response.
						ReceiveChip(res.userChip, Helper.ToNumber<long>(res.giftValue));
						InBoxPanel.SetCount(NOTICE, res.noticeCount);

					}
					else if (res.code == "CAN_NOT_ACCEPTED")
					{
						Helper.ShowModalPopup("CAN_NOT_ACCEPTED", "ERROR", MODAL_TYPE.OK_ONLY);
					}
					else if (res.code == "INVALID_COUPON")
					{
						Helper.ShowModalPopup("INVALID_COUPON", "ERROR", MODAL_TYPE.OK_ONLY);
					}
					else if (res.code == "ALREADY_ACCEPTED_NOTICE")
					{
						DestoryMessage();
						Helper.ShowModalPopup("ALREADY_ACCEPTED_NOTICE", "ERROR", MODAL_TYPE.OK_ONLY);
					}
				}
				catch (Exception e)
				{
					Com.Selreria.Casino.Exception.SelreriaException.ShowMessage(e, Canvas.transform);
				}
			});
		}
    }

    /// <summary>
    /// Stores the new balance, refreshes the lobby display if present, spawns a "+amount" label
    /// under ButtonPosition, plays the chip sound and animates the label. When isDestroy is true
    /// the row is removed once the tween ends; ReceiveButtonAct passes false to keep it.
    /// </summary>
    public void ReceiveChip(long userChip, long giftChip, bool isDestroy = true)
    {
        UserInfo.userChip = userChip;

        if (lobbymanager != null)
        {
            lobbymanager.RefreshUserChip();
        }

        GameObject chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", ButtonPosition);
        chipPrefab.GetComponent<Text>().text = "+" + Helper.FormatComma(giftChip, 0);
        Master.audioAgent.PlayAudio("getChip", 1f);
        SelreriaChain.rectTransform(chipPrefab).DOAnchorPos(new Vector2(0, 50), 0.5f).OnComplete(() =>
        {         
            DestroyImmediate(chipPrefab);
            if (isDestroy)
            {
                DestoryMessage();
            }          
        });
    }

    //쿠폰은 팝업정보가 떠서 버튼이 바로 비활성화되지 않도록
    public void OpenButtonAct(GameObject button = null)
    {
        // On an OK reply, all three branches replace the entry's fields with the server's and
        // switch the row to the ACCEPT button. This turns the opened item into a notice that
        // AcceptButtonAct can then claim.
        REQ_NoticeAccept req = new REQ_NoticeAccept();
        req.userId = UserInfo.userId;
        req.id = data.id;

        //쿠폰일 경우 버튼에 interactable를 바로 설정하지 않는다.
        if (button != null && data.noticeFlag != "COUPON")
        {
            button.GetComponent<Button>().interactable = false;
        }

        //쿠폰수령의 경우 팝업을 생성하여 사용자로부터 쿠폰 번호를 입력받는단계가 추가된다.
        // 쿠폰번호 입력 팝업생성
        if (data.noticeFlag == "COUPON")
        {
            GameObject couponPopup = Helper.PrefabLoad("Prefabs/Popup/CouponPopup", Canvas);

            couponPopup.GetComponent<CouponPopup>().InitPopup((isOK, couponText) =>
            {
                // Nothing is sent when the popup is dismissed without confirming.
                if(isOK == true)
                {
                    Master.HttpSend<RES_NoticeAccept>("message/accept", true, req, (res) =>
                    {
                        try
                        {
                            if (res.code == "OK")
                            {
                                InBoxPanel.SetCount(NOTICE, res.noticeCount);

                                data.id = res.id;
                                data.title = res.title;
                                data.content = res.content;
                                data.noticeFlag = res.noticeFlag;
                                data.giftType = res.giftType;

                                SetActiveButton(ACCEPT_BUTTON);
                                string dateText = Com.Selreria.Casino.Support.Helper.ChangeDate(data.sendDate, "MM-dd-yyyy H:mm:ss");
                                UserNameTitleDateText.text = Com.Selreria.Casino.Support.Helper.CutStringLength(data.senderName, 19) + "<size=25><color=#999999ff> / " + res.title + " / " + dateText + "</color></size>";
                                ContentText.text = res.content;
                            }
                            else if (res.code == "NOT_FOUND_USER")
                            {
                                Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                            }
                            else if (res.code == "NOT_FOUND_GIFTCHIP")
                            {
                                Helper.ShowModalPopup("NOT_FOUND_GIFTCHIP", "ERROR", MODAL_TYPE.OK_ONLY);
                            }
                            else if (res.code == "ALREADY_ACCEPTED")
                            {
                                DestoryMessage();
                                Helper.ShowModalPopup(ScriptLocalization.Get("modal.alreadyAccpeted", false), ScriptLocalization.Get("modal.notice", false), MODAL_TYPE.OK_ONLY);
                            }
                        }
                        catch (Exception e)
                        {
                            Com.Selreria.Casino.Exception.SelreriaException.ShowMessage(e, Canvas.transform);
                        }                        
                    });
                }
            });
        }
        else if (data.noticeFlag == "LUCKYBOX" && data.giftType == "LUCKYBOX")
        {
            MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

            Master.HttpSend<RES_NoticeAccept>("message/accept", true, req, (res) =>
            {
                try
                {
                    if (res.code == "OK")
                    {
                        //박스 버튼을 누를수 없게 처리
                        ButtonList[1].GetComponent<Button>().interactable = false;

                        // Turns the row a full 360 degrees around x in one second; FastBeyond360
                        // keeps the full turn from collapsing into no rotation, and InOutCubic
                        // eases both ends.
                        SelreriaChain.rectTransform(this.gameObject).DOLocalRotate(new Vector3(360, 0, 0), 1, RotateMode.FastBeyond360)
                            .SetEase(Ease.InOutCubic).OnComplete(() =>
                        {
                            // The entry and labels are rewritten only once the spin completes, so
                            // the new content appears after the turn.
                            InBoxPanel.SetCount(NOTICE, res.noticeCount);

                            data.id = res.id;
                            data.title = res.title;
                            data.content = res.content;
                            data.noticeFlag = res.noticeFlag;
                            data.giftType = res.giftType;

                            SetActiveButton(ACCEPT_BUTTON);
                            string dateText = Com.Selreria.Casino.Support.Helper.ChangeDate(data.sendDate, "MM-dd-yyyy H:mm:ss");
                            UserNameTitleDateText.text = Com.Selreria.Casino.Support.Helper.CutStringLength(data.senderName, 19) + "<size=25><color=#999999ff> / " + res.title + " / " + dateText + "</color></size>";
                            ContentText.text = res.content;

                            ButtonList[1].GetComponent<Button>().interactable = false;
                        });

                        
                    }
                    else if (res.code == "CAN_NOT_ACCEPTED")
                    {
                        Helper.ShowModalPopup("CAN_NOT_ACCEPTED", "ERROR", MODAL_TYPE.OK_ONLY);
                    }
                    else if (res.code == "INVALID_COUPON")
                    {
                        Helper.ShowModalPopup("INVALID_COUPON", "ERROR", MODAL_TYPE.OK_ONLY);
                    }
                    else if (res.code == "ALREADY_ACCEPTED_NOTICE")
                    {
                        DestoryMessage();
                        Helper.ShowModalPopup(ScriptLocalization.Get("modal.alreadyAccpeted", false), ScriptLocalization.Get("modal.notice", false), MODAL_TYPE.OK_ONLY);
                    }
                }
                catch (Exception e)
                {
                    Com.Selreria.Casino.Exception.SelreriaException.ShowMessage(e, Canvas.transform);
                }
            });
        }
        else
        {
            // Any notice that is neither COUPON nor a LUCKYBOX pair is opened directly without a
            // popup or animation.
            MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

            Master.HttpSend<RES_NoticeAccept>("message/accept", true, req, (res) =>
            {
                try
                {
                    if (res.code == "OK")
                    {
                        InBoxPanel.SetCount(NOTICE, res.noticeCount);

                        data.id = res.id;
                        data.title = res.title;
                        data.content = res.content;
                        data.noticeFlag = res.noticeFlag;
                        data.giftType = res.giftType;

                        SetActiveButton(ACCEPT_BUTTON);
                        string dateText = Com.Selreria.Casino.Support.Helper.ChangeDate(data.sendDate, "MM-dd-yyyy H:mm:ss");
                        UserNameTitleDateText.text = Com.Selreria.Casino.Support.Helper.CutStringLength(data.senderName, 19) + "<size=25><color=#999999ff> / " + res.title + " / " + dateText + "</color></size>";
                        ContentText.text = res.content;
                    }
                    else if (res.code == "NOT_FOUND_USER")
                    {
                        Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                    }
                    else if (res.code == "NOT_FOUND_GIFTCHIP")
                    {
                        Helper.ShowModalPopup("NOT_FOUND_GIFTCHIP", "ERROR", MODAL_TYPE.OK_ONLY);
                    }
                    else if (res.code == "ALREADY_ACCEPTED")
                    {
                        DestoryMessage();
                        Helper.ShowModalPopup(ScriptLocalization.Get("modal.alreadyAccpeted", false), ScriptLocalization.Get("modal.notice", false), MODAL_TYPE.OK_ONLY);
                    }
                }
                catch (Exception e)
                {
                    Com.Selreria.Casino.Exception.SelreriaException.ShowMessage(e, Canvas.transform);
                }
            });
        }
    }

    public void ReplyButtonAct()
    {
        // Opens the send-message popup under Canvas and fills it with the bound entry's sender, so
        // the reply goes back to that user.
        GameObject prefbPopUp = Helper.PrefabLoad("Prefabs/Popup/SendMessage_Panel", Canvas);        
		// 상대방 아이디를 받아와서 들어간다 
		prefbPopUp.GetComponent<SendMessagePopup>().Init_Sender(data.senderUserId, data.senderUniqueId, data.senderName, data.senderImageUrl);
    }

    public void OkButtonAct()
	{
		// Asks for confirmation with the gift content and the recipient's name and unique id; the
		// request is sent only when the user picks OK.
		Helper.ShowModalPopup(ScriptLocalization.Get("modal.confirmInformation") + "\n" + data.content + "\n" + ScriptLocalization.Get("modal.to") + data.senderName + "(" + data.senderUniqueId + ")", ScriptLocalization.Get("modal.sure"), MODAL_TYPE.OK_AND_CANCEL, (value) =>
		{
			//확인 버튼을 누르면 작동되는것
			if (value == true) {
				REQ_GiftChip req = new REQ_GiftChip();
				req.id = data.id;
				// The confirm request carries only the entry id; OK and ALREADY_ACCEPTED both
				// remove the row, while the not-found codes keep it and show an error.
				Master.HttpSend<RES_GiftChip>("message/giftchip/confirm", true, req,(res) =>
				{
					try
					{
						if (res.code == "OK")
						{
							DestoryMessage();
						}
						else if (res.code == "NOT_FOUND_GIFTCHIP")
						{
							Helper.ShowModalPopup("NOT_FOUND_GIFTCHIP", "ERROR", MODAL_TYPE.OK_ONLY, UserImage.gameObject);
						}
						else if (res.code == "NOT_FOUND_USER")
						{
							Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY, UserImage.gameObject);
						}
						else if (res.code == "ALREADY_ACCEPTED")
						{
							DestoryMessage();
							Helper.ShowModalPopup(ScriptLocalization.Get("modal.alreadyAccpeted", false), ScriptLocalization.Get("modal.notice", false), MODAL_TYPE.OK_ONLY);
						}
					}
					catch (Exception e)
					{
						Com.Selreria.Casino.Exception.SelreriaException.ShowMessage(e, Canvas.transform);
					}

				});
			}
		});
    }

    public void ReceiveButtonAct()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        // Claims a received gift chip for the bound entry by its id.
        REQ_GiftChip req = new REQ_GiftChip();
        req.id = data.id;

        Master.HttpSend<RES_GiftChip>("message/giftchip/accept", true, req, (res) =>
        {
            if (res.code == "OK")
            {
                // The row stays: the chips are credited without destroying it, the RECEIVE button
                // is hidden, and the content is replaced with the server's text without the
                // SetMessage cut.
                ReceiveChip(res.userChip, res.giftChip ,false);
                GetButton(RECEIVE_BUTTON).SetActive(false);
                ContentText.text = res.content;
            }
            else if (res.code == "NOT_FOUND_USER")
            {
                Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY, UserImage.gameObject);
            }
            else if (res.code == "NOT_FOUND_GIFTCHIP")
            {
                Helper.ShowModalPopup("NOT_FOUND_GIFTCHIP", "ERROR", MODAL_TYPE.OK_ONLY, UserImage.gameObject);
            }
            else if (res.code == "ALREADY_ACCEPTED")
            {
                DestoryMessage();
                Helper.ShowModalPopup(ScriptLocalization.Get("modal.alreadyAccpeted", false), ScriptLocalization.Get("modal.notice", false), MODAL_TYPE.OK_ONLY);
            }
        });         
    }

    public void ShowProfile(Text obj)
    {
        // The profile popup is built from the given Text, which the caller passes in.
        Helper.ShowProfilePopup(obj);
    }

    string SetMessage(string text)
    {
        // The cut result decides the suffix. Longer than 70 gets "more"; exactly 70 gets "..." and
        // then "more"; shorter is returned unchanged with ContentButton disabled. For example, a
        // 40-character result shows as is and cannot be clicked.
        string cutMsg = Helper.CutStringLength(text, ContentTextLength - 5);

        if (cutMsg.Length > ContentTextLength - 5)
        {
            ContentButton.interactable = true;
            return cutMsg + "<color=#ff689f>more</color>";
        }
        else if (cutMsg.Length == ContentTextLength - 5)
        {
            ContentButton.interactable = true;
            return cutMsg + "..." + "<color=#ff689f>more</color>";
        }
        else
        {
            ContentButton.interactable = false;
            return cutMsg;
        }
    }

	public void PressDeleteButtonAct()
	{
		// Sends message/accept with only the entry id, and no userId is set.
		REQ_NoticeAccept req = new REQ_NoticeAccept();
		req.id = data.id;

		MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);
		Master.HttpSend<RES_NoticeAccept>("message/accept", true, req, (res) =>
		{
			// The row is removed whatever code comes back, and the notice count is then taken from
			// the response.
			DestoryMessage();
			InBoxPanel.SetCount(NOTICE, res.noticeCount);
		});
	}

    public void ShowMessagePopup()
    {
		// Opens the full-message popup under Canvas with the sender details and the untruncated
		// content of the bound entry.
		GameObject prefbPopupObj = Helper.PrefabLoad("Prefabs/Popup/CheckMessage_Panel", Canvas);
        prefbPopupObj.GetComponent<CheckMessagePopup>().ShowMessage(data.senderName, data.senderUniqueId, data.content, data.senderImageUrl, data.senderUserId);
    }
}
