/*
 * Message popup: the recipient is either preset by Init_Sender or resolved from a typed unique ID
 * by InputUniqueID, and both paths store it in TargetUserID. SendButtonAct requires non-empty text
 * and a non-zero target, then posts message/send with the sender's and the recipient's IDs. On OK
 * it shows a completion notice and closes through DestroyGameobject, which first shows again the
 * photo object that Init_Sender hid.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using System;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Exception;

public class SendMessagePopup : PopupManager {
	private MasterAgent Master;
	private GameObject Canvas;

	public Image PhotoImage;
	public Text NameText;
	public InputField UniqueIdInput;
	public InputField CommentInput;
	public GameObject BlockImage;
	
	/// <summary>
	/// Zero means no recipient is chosen; SendButtonAct refuses to send while it is zero.
	/// </summary>
	private long TargetUserID = 0;
	
	void Awake() {
		open();
		Master = MasterAgent.Instance;
        Canvas = GameObject.Find("Canvas").gameObject;
		NameText.gameObject.SetActive (false);
		
		// Photoの　"_AlphaTex"がバグる件
		PhotoImage.material.SetTexture("_AlphaTex", null);

	}
	
	
	/// <summary>
	/// The optional photo object is hidden and kept in MaterialImage so that DestroyGameobject can
	/// show it again after a successful send.
	/// </summary>
	public void Init_Sender(long senderId, string senderUniqueId, string senderName, string senderImageUrl, GameObject photo = null) {
		BlockImage.SetActive (true);
		TargetUserID = senderId;
		NameText.text = senderName;
		NameText.gameObject.SetActive (true);
		UniqueIdInput.text = senderUniqueId;
		
		Helper.ImageLoad(PhotoImage, senderImageUrl);
		
		if (photo != null) photo.SetActive (false);
		MaterialImage = photo;
	}
	
	public void Init_NoSender() {
		BlockImage.SetActive (false);
		NameText.gameObject.SetActive (false);
		UniqueIdInput.text = string.Empty;
	}
	
	public void SendButtonAct() {
		MasterAgent.Instance.audioAgent.PlayAudio("button", 1.0f);
		
		// まだ本文がない場合
		if (string.IsNullOrEmpty(CommentInput.text)) {
			Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.moreCharacter"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, PhotoImage.gameObject);
			return;
		}
		
		// The text check runs first, so an empty message is reported before a missing recipient.
		if (this.TargetUserID == 0) {
			Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.checkUserId"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, PhotoImage.gameObject);
			return;
		}
		
		// メッセージを送ります
		REQ_MessageSend reqData = new REQ_MessageSend();
		// The request carries the sender's own userId as well as the recipient's.
		reqData.userId = UserInfo.userId;
		reqData.targetUserId = TargetUserID;
		reqData.content = CommentInput.text;
		
		Master.HttpSend<RES_MessageSend>("message/send", true, reqData, (res) => {
			try {
				if (res.code == "OK") {
					Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.messageSend"), I2.Loc.ScriptLocalization.Get("modal.complete"), MODAL_TYPE.OK_ONLY, PhotoImage.gameObject);
					// Only an OK reply closes the popup; after NOT_FOUND_USER it stays open so the
					// ID can be corrected.
					DestroyGameobject();
				} else if (res.code == "NOT_FOUND_USER") {
					Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.checkUserId"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, PhotoImage.gameObject);
				}
				
			} catch (System.Exception e) {
				SelreriaException.ShowMessage(e, this.Canvas.transform, string.Empty);
			}			
		});
	
	}
	
	public void InputUniqueID() {
		REQ_UniqueIdConfirm reqData = new REQ_UniqueIdConfirm();
		reqData.userId = UserInfo.userId;
		reqData.uniqueId = UniqueIdInput.text;
		// Clearing the target before the request means that a NOT_FOUND_USER reply, or a send
		// pressed while the lookup is still pending, finds zero and is refused.
		this.TargetUserID = 0;

		Master.HttpSend<RES_UniqueIdConfirm>("user/uniqueid/confirm", true, reqData, (res) => {
			try {
				if (res.code == "OK") {
					NameText.text = res.name;
					NameText.gameObject.SetActive (true);
                    UniqueIdInput.text = res.uniqueId;
                    this.TargetUserID = res.userId;

					Helper.ImageLoad (PhotoImage, res.imageUrl);
					
				
				} else if (res.code == "NOT_FOUND_USER") {
					Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.checkUserId"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, PhotoImage.gameObject);
				}
				
			} catch (System.Exception e) {
				SelreriaException.ShowMessage(e, this.Canvas.transform, string.Empty);
			}			
		});		
	}

	/// <summary>
	/// Shows again the object hidden by Init_Sender, if one was stored, before closing the popup.
	/// </summary>
	private void DestroyGameobject() {
		if (MaterialImage) {
			MaterialImage.SetActive (true);
		}
		
		close ();
	}
}
