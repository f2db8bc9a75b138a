/*
 * Gift-chip popup: the recipient is set either by Init_Sender from a known sender or by
 * InputUniqueID, which resolves the typed unique ID with a user/uniqueid/confirm request, and both
 * paths store it in TargetUserID. EndEdit rewrites the typed amount with commas and previews a tax
 * of one tenth, the total cost and the remaining balance against UserInfo.userChip. SendButtonAct
 * checks the minimum amount and the recipient, asks for confirmation, and then posts
 * message/giftchip/send. On OK it copies the server balance into UserInfo.userChip, lowers the
 * lobby display and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using System;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Exception;
using DG.Tweening;

public class SendChipPopup : PopupManager {

	/// <summary>
	/// Set in Awake; Canvas is found by name and its transform parents the exception messages shown
	/// from the response callbacks.
	/// </summary>
	private MasterAgent Master;
	private GameObject Canvas;
	
	private NewLobbyManager lobbyManager;
	
	public Text AvailableChipText;

	public RawImage PhotoImage;
	public Text NameText;
	public InputField UniqueIdInput;
	public InputField ChipInput;
	public Text TotalChipText;
	public Text TaxText;
	public Text AfterChipText;
	public GameObject BlockImage;
	
	/// <summary>
	/// Zero means no recipient is chosen, and SendButtonAct refuses to send while it is zero.
	/// </summary>
	private long TargetUserID = 0;
	
	private bool IsNotEnoughChipFlag;

	void Awake() {
		MasterAgent.Log("________Send Chip Popup _______");
		open();
		Master = MasterAgent.Instance;
        Canvas = GameObject.Find("Canvas").gameObject;
        lobbyManager = GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>();

        NameText.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Presets the recipient from the arguments and shows BlockImage; the optional photo object is
	/// hidden and kept in the inherited MaterialImage field.
	/// </summary>
	public void Init_Sender(long senderId, string senderUniqueId, string senderName, string senderImageUrl, GameObject photo = null) {
		BlockImage.SetActive (true);
		TargetUserID = senderId;
		NameText.text = senderName;
        NameText.gameObject.SetActive(true);
        UniqueIdInput.text = senderUniqueId;
		
		Helper.ImageLoad(PhotoImage, senderImageUrl, 0);
		
        AvailableChipText.text = Helper.FormatComma(UserInfo.userChip);
		
		TotalChipText.text = string.Empty;
		
		if (photo != null) photo.SetActive (false);
		MaterialImage = photo;
	}
	
	/// <summary>
	/// Clears the recipient fields for free entry; TargetUserID is not reset here and keeps its
	/// previous value.
	/// </summary>
	public void Init_NoSender() {
		BlockImage.SetActive (false);
        NameText.gameObject.SetActive(false);
		UniqueIdInput.text = string.Empty;
		
	    AvailableChipText.text = Helper.FormatComma(UserInfo.userChip);
		
		TotalChipText.text = string.Empty;	
	}
	
	/// <summary>
	/// Resolves the typed unique ID to a user ID; on NOT_FOUND_USER the previous TargetUserID is
	/// cleared.
	/// </summary>
	public void InputUniqueID() {
		// ユニークIDの確認をします
		REQ_UniqueIdConfirm reqData = new REQ_UniqueIdConfirm();
		reqData.uniqueId = UniqueIdInput.text;
		
		// The callback runs once the response arrives; on OK the ID field is overwritten with the
		// uniqueId returned by the server.
		Master.HttpSend<RES_UniqueIdConfirm>("user/uniqueid/confirm", true, reqData, (res) => {
			try {
				if (res.code == "OK") {
					NameText.text = res.name;
					NameText.gameObject.SetActive (true);
                    UniqueIdInput.text = res.uniqueId;

                    this.TargetUserID = res.userId;

					Helper.ImageLoad (PhotoImage, res.imageUrl, 0);
				
				} else if (res.code == "NOT_FOUND_USER") {
					this.TargetUserID = 0;
					NameText.gameObject.SetActive (false);
					Helper.ShowModalPopup("Please check the User ID. \nUser ID located in profile.", "NOTICE", MODAL_TYPE.OK_ONLY);
				}
				
			} catch (System.Exception e) {
				SelreriaException.ShowMessage(e, this.Canvas.transform, string.Empty);
			}			
		});
	
	}
	
	public void EndEdit() {
		long v = Helper.ToNumber<long> (ChipInput.text);
		
		// Only the base amount is compared with the balance; an amount above it clears all four
		// fields and shows the not-enough-chips notice.
		if(v > UserInfo.userChip) {
			ChipInput.text = string.Empty;
			TaxText.text = string.Empty;
			TotalChipText.text = string.Empty;
			AfterChipText.text = string.Empty;
			
			Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.notEnoughChips"), "NOTICE", MODAL_TYPE.OK_ONLY, null);
			return;
		}
		
		ChipInput.text = Helper.FormatComma(v);
		
		// The tax is truncated by integer division: 150,000 gives a tax of 15,000 and a total of
		// 165,000, and with a balance of 200,000 the after text shows 35,000.
		long v2 = v / 10;
		TaxText.text = Helper.FormatComma(v2);
		
		long v3 = v + v2;
		TotalChipText.text = Helper.FormatComma(v3);
		
		AfterChipText.text = Helper.FormatComma(UserInfo.userChip - v3);
	}
	
	public void SendButtonAct() {
		MasterAgent.Instance.audioAgent.PlayAudio("button", 1.0f);         

		// ChipInput may already hold the comma-formatted text that EndEdit wrote back.
		long inputChip = Helper.ToNumber<long> (ChipInput.text);
		
		// The minimum is checked before the recipient, so an amount under 100,000 shows the
		// least-chips notice even when no user is chosen.
		if (inputChip < 100000) {
			Helper.ShowModalPopup (I2.Loc.ScriptLocalization.Get ("modal.leastChips"), "NOTICE", MODAL_TYPE.OK_ONLY, null);
			return;
		}
		
		if (this.TargetUserID == 0) {
			Helper.ShowModalPopup("Please check the User ID. \nUser ID located in profile.", "NOTICE", MODAL_TYPE.OK_ONLY);
			return;
		}

		// Nothing is sent until the user presses OK; the prompt is filled with the shown name and
		// the amount text.
		Helper.ShowModalPopup(
			string.Format(I2.Loc.ScriptLocalization.Get("sendChip.areYouSure"), NameText.text, ChipInput.text), 
			"NOTICE", MODAL_TYPE.OK_AND_CANCEL, (value) => {
			
			if (value == false) {
				return;
			}
			
			REQ_GiftChipSend reqData = new REQ_GiftChipSend();
			reqData.targetUserId = this.TargetUserID;
			// Only the base amount is sent; the tax shown by EndEdit is not added to the request.
			reqData.chip = inputChip;
			
			Master.HttpSend<RES_GiftChipSend>("message/giftchip/send", true, reqData, (res) => {
				
				try {
					// Only OK closes the popup; the three error codes each show a notice and leave
					// it open, and any other code shows nothing.
					if (res.code == "OK") {
						// The server balance replaces the local value, while the lobby display is
						// reduced separately by the base amount.
						UserInfo.userChip = res.userChip;
						lobbyManager.MinusUserChip(inputChip);

						Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("sendChip.complete"), "NOTICE", MODAL_TYPE.OK_ONLY, null);
						this.close();
						
					} else if (res.code == "NOT_FOUND_USER") {
						Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.checkUserId"), "NOTICE", MODAL_TYPE.OK_ONLY, null);
						
					} else if (res.code == "NOT_ENOUGH_USERCHIP") {
						Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.notEnoughChips"), "NOTICE", MODAL_TYPE.OK_ONLY, null);
					
					} else if (res.code == "NOT_ENOUGH_GIFTCHIP") {
						Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.leastChips"), "NOTICE", MODAL_TYPE.OK_ONLY, null);
						
					}

				} catch (System.Exception e) {
					SelreriaException.ShowMessage(e, this.Canvas.transform, string.Empty);
				}
			});
			
		});

	}

	
}
