/*
 * Runs the VIP reward shop. Each enable requests the reward list, binds the entries to the preset
 * item slots in order and selects the REWARD tab. An item press re-reads the user's VIP points.
 * Only when both the points and UserInfo.userChip cover the prices does it open the registration
 * popup, with the balances left after paying.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using I2.Loc;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;

public class VipRewardPopup : PopupManager {
	private MasterAgent Master;
	private GameObject Canvas;

	private NewLobbyManager LobbyManager;

	public Transform[] lights;

	public GameObject RewardTab;
	public GameObject FAQTab;

	public GameObject RewardPanel;
	public GameObject FAQPanel;

	/// <summary>
	/// Tab last shown; it starts empty so the first PressTab call always applies.
	/// </summary>
	private string ItemFlag = string.Empty;

	private Color ActiveTextColor = new Color(0.941f, 0.7765f, 0.5176f, 1f);

	public VipRewardItem[] vipRewardList;

	private void Awake() {
		Master = MasterAgent.Instance;
		Canvas = GameObject.Find("Canvas").gameObject;
		if (SceneManager.GetActiveScene().name == "NewLobby")
		{
			LobbyManager = GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>();
		}
		else
		{
			LobbyManager = null;
		}
		open ();
	}

	private void OnEnable() {
		Master.HttpSend<RES_VipRewardList>("vip/list", true, new REQ_VipRewardList(),
			res => {
				if ( res.code == "OK" ) {
					// All slots are hidden first, and entries beyond the slot count are dropped.
					foreach (VipRewardItem item in vipRewardList) {
						item.gameObject.SetActive (false);
					}

					for (int i = 0; i < res.itemList.Count; ++i) {
						if ( i >= vipRewardList.Length || vipRewardList[i] == null ) {
							break;
						}
						// rewardItem is set before SetActive(true) because the slot reads it in
						// its OnEnable.
						vipRewardList[i].rewardItem = res.itemList [i];
						vipRewardList [i].gameObject.SetActive (true);
					}

				}
			}
		);

		PressTab ("REWARD");
	}

	/// <summary>
	/// Re-pressing the shown tab does nothing. A name other than REWARD or FAQ leaves both panels
	/// hidden but is still stored.
	/// </summary>
	public void PressTab(string tabName) {
		if (ItemFlag.Equals(tabName)) {
			return;
		}

		RewardTab.GetComponent<Image> ().color = Helper.InActiveImageColor;
		RewardTab.GetComponentInChildren<Text> ().color = Color.black;
		FAQTab.GetComponent<Image> ().color = Helper.InActiveImageColor;
		FAQTab.GetComponentInChildren<Text> ().color = Color.black;

		RewardPanel.SetActive (false);
		FAQPanel.SetActive (false);

		if (tabName.Equals ("REWARD")) {
			RewardTab.GetComponent<Image> ().color = Helper.ActiveImageColor;
			RewardTab.GetComponentInChildren<Text> ().color = ActiveTextColor;
			RewardPanel.SetActive (true);
		} else if (tabName.Equals ("FAQ")) {
			FAQTab.GetComponent<Image> ().color = Helper.ActiveImageColor;
			FAQTab.GetComponentInChildren<Text> ().color = ActiveTextColor;
			FAQPanel.SetActive (true);
		}

		ItemFlag = tabName;
	}

	/// <summary>
	/// num is a slot index, and empty slots do nothing. Points come fresh from the server, chips
	/// from UserInfo.
	/// </summary>
	public void ItemButtonAct(int num) {
		if (vipRewardList[num].rewardItem == null) {
			return;
		}


		Master.HttpSend<RES_Vip>("user/vip", true, new REQ_Vip(),
			res =>
			{
				if (res.code == "OK")
				{
					string[] vipPrice = vipRewardList[num].rewardItem.vipPrice.Split(',');
					string vipStr = string.Empty;
					for (int i = 0; i < vipPrice.Length; ++i) {
						vipStr += vipPrice [i];
					}

					// With 5000 points and a price of "1,200", 3800 remain, so the chip check
					// follows; a negative remainder shows the not-enough notice and stops.
					if ((res.vipPoint - Helper.ToInt(vipStr)) < 0) {
						Helper.ShowModalPopup(ScriptLocalization.Get("vip.notEnoughVip"), ScriptLocalization.Get("modal.error"), MODAL_TYPE.OK_ONLY, null);
					} else {
						vipPrice.Initialize();
						vipPrice = vipRewardList[num].rewardItem.chipPrice.Split(',');
						string priceStr = string.Empty;
						for (int i = 0; i < vipPrice.Length; ++i) {
							priceStr += vipPrice [i];
						}

						if ((UserInfo.userChip - Helper.ToInt(priceStr)) < 0) {
							Helper.ShowModalPopup(ScriptLocalization.Get("vip.notEnoughChip"), ScriptLocalization.Get("modal.error"), MODAL_TYPE.OK_ONLY, null);
						} else {
							GameObject VIPRewardRegistPopup = Helper.PrefabLoad("Prefabs/Popup/VipRewardRegist_Popup", Canvas);
							VIPRewardRegistPopup.GetComponent<VipRewardRegistPopup>().rewardItem = vipRewardList[num].rewardItem;
							// The regist popup receives the remaining balances, not the prices:
							// 20000 chips and a price of "5,000" pass 15000.
							VIPRewardRegistPopup.GetComponent<VipRewardRegistPopup>().vipPrice = res.vipPoint - Helper.ToInt(vipStr);
							VIPRewardRegistPopup.GetComponent<VipRewardRegistPopup>().chipPrice = UserInfo.userChip - Helper.ToInt(priceStr);
							VIPRewardRegistPopup.GetComponent<VipRewardRegistPopup>().Init_VipRewardRegist();
						}
					}

				}
			}
		);
	}
}
