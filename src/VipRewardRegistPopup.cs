/*
 * Collects an email, phone number and country for a VIP reward claim, shows the VIP and chip
 * prices, and drives a three-way carrier radio group. Awake caches the MasterAgent and opens the
 * popup. Init_VipRewardRegist must run after vipPrice and chipPrice are set. PressSendButton posts
 * the request through the cached agent and, on success, updates the user's chips and the lobby
 * display.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class VipRewardRegistPopup : PopupManager
{
	private void Awake()
	{
		this.Master = MasterAgent.Instance;
		this.open();
	}

	public void Init_VipRewardRegist()
	{
		this.VipText.text = Helper.FormatComma<long>(this.vipPrice, 0);
		this.ChipText.text = Helper.FormatComma<long>(this.chipPrice, 0);
	}

	/// <summary>
	/// Maps the carrier name to a button index: GLOBE is 0, SMART is 1 and SUN is 2. Any other name
	/// leaves SelectedCarrier as it was and highlights button 0.
	/// </summary>
	public void PressCarrierButton(string carrierName)
	{
		int num = 0;
		if (carrierName == GLOBE)
		{
			num = 0;
			this.SelectedCarrier = GLOBE;
		}
		else if (carrierName == SMART)
		{
			num = 1;
			this.SelectedCarrier = SMART;
		}
		else if (carrierName == SUN)
		{
			num = 2;
			this.SelectedCarrier = SUN;
		}
		// Every button is reset to the off look before the chosen one is switched on, so only one
		// appears selected. ButtonTextList must be at least as long as ButtonList.
		for (int i = 0; i < this.ButtonList.Length; i++)
		{
			this.ButtonList[i].GetComponent<Image>().sprite = this.ButtonRadioList[OFF];
			this.ButtonTextList[i].color = this.OFF_Color;
		}
		this.ButtonList[num].GetComponent<Image>().sprite = this.ButtonRadioList[ON];
		this.ButtonTextList[num].color = this.ON_Color;
	}

	public void PressSendButton()
	{
		// An empty field ends the method silently, with no request and no message.
		if (string.IsNullOrEmpty(this.EmailInputfield.text))
		{
			return;
		}
		if (string.IsNullOrEmpty(this.NumberInputfield.text))
		{
			return;
		}
		if (string.IsNullOrEmpty(this.CountryInputfield.text))
		{
			return;
		}
		REQ_VipRewardSubmit req_VipRewardSubmit = new REQ_VipRewardSubmit();
		req_VipRewardSubmit.email = this.EmailInputfield.text;
		req_VipRewardSubmit.country = this.CountryInputfield.text;
		req_VipRewardSubmit.phone = this.NumberInputfield.text;
		req_VipRewardSubmit.itemCode = this.rewardItem.itemCode;
		// Only OK, NOT_ENOUGH_CHIP and NOT_ENOUGH_VIP get a response. Any other code is ignored,
		// and the popup stays open on every result except OK.
		this.Master.HttpSend<RES_VipRewardSubmit>("vip/submit", true, req_VipRewardSubmit, delegate(RES_VipRewardSubmit res)
		{
			if (res.code == "OK")
			{
				UserInfo.userChip = res.userChip;
				// NewLobbyManager is tried first. LobbyManager is refreshed only when
				// NewLobbyManager is absent.
				GameObject lobbyObject = GameObject.Find("NewLobbyManager");
				NewLobbyManager lobbyManager = (lobbyObject != null) ? lobbyObject.GetComponent<NewLobbyManager>() : null;
				if (lobbyManager != null)
				{
					lobbyManager.RefreshUserChip();
					lobbyManager.RefreshUserGrade(res.userGrade);
				}
				else if (GameObject.Find("LobbyManager") != null)
				{
					GameObject.Find("LobbyManager").GetComponent<LobbyManager>().RefreshUserChip();
					GameObject.Find("LobbyManager").GetComponent<LobbyManager>().RefreshUserGrade(res.userGrade);
				}
				Helper.ShowModalPopup(ScriptLocalization.Get("event.Completed", false), ScriptLocalization.Get("modal.notice", false), MODAL_TYPE.OK_ONLY, null);
				this.close();
				return;
			}
			if (res.code == "NOT_ENOUGH_CHIP")
			{
				Helper.ShowModalPopup(ScriptLocalization.Get("vip.notEnoughChip", false), ScriptLocalization.Get("modal.error", false), MODAL_TYPE.OK_ONLY, null);
				return;
			}
			if (res.code == "NOT_ENOUGH_VIP")
			{
				Helper.ShowModalPopup(ScriptLocalization.Get("vip.notEnoughVip", false), ScriptLocalization.Get("modal.error", false), MODAL_TYPE.OK_ONLY, null);
				return;
			}
		});
	}

	private MasterAgent Master;

	public Text VipText;

	public Text ChipText;

	public InputField EmailInputfield;

	public InputField NumberInputfield;

	public InputField CountryInputfield;

	public GameObject[] ButtonList;

	public Sprite[] ButtonRadioList;

	public Text[] ButtonTextList;

	public Color ON_Color;

	public Color OFF_Color;

	public VipRewardList rewardItem;

	public long vipPrice;

	public long chipPrice;

	private const int OFF = 0;

	private const int ON = 1;

	private const string GLOBE = "GLOBE";

	private const string SMART = "SMART";

	private const string SUN = "SUN";

	private string SelectedCarrier;

	private string EventType;

	private Action<bool> isMessageOK;
}
