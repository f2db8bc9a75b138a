/*
 * Shows one reward entry each time its object is enabled: name, VIP price and chip price. Both
 * prices have their commas removed before Helper.FormatComma formats them again. Without a
 * rewardItem, the row hides itself and blanks its texts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;

public class VipRewardItem : MonoBehaviour
{
	private MasterAgent Master;
	private GameObject Canvas;

	public Image ItemImage;
	public Text InfoText;
	public Text VipText;
	public Text ChipText;
	public VipRewardList rewardItem;

	void OnEnable() {
		Init();
	}

	private void Init()
	{
		if (rewardItem != null) {
			InfoText.text = rewardItem.name;

			// Joining the comma-split parts strips separators, so "1,200" becomes "1200".
			string[] vipPrice = rewardItem.vipPrice.Split(',');
			string priceStr = string.Empty;
			for (int i = 0; i < vipPrice.Length; ++i) {
				priceStr += vipPrice[i];
			}
			VipText.text = Helper.FormatComma(priceStr);
			vipPrice.Initialize();
			priceStr = string.Empty;
			vipPrice = rewardItem.chipPrice.Split(',');

			for (int i = 0; i < vipPrice.Length; ++i) {
				priceStr += vipPrice [i];
			}
			ChipText.text = Helper.FormatComma(priceStr);
		} else {
			gameObject.SetActive (false);
			InfoText.text = string.Empty;
			VipText.text = string.Empty;
			ChipText.text = string.Empty;
		}
	}
}
