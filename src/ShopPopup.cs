/*
 * Runs the shop popup. It loads item lists from the server through HttpSend on "item/list",
 * choosing the list with itemFlag, and fills the chip, card, item and ETC tabs and their price
 * labels. Every purchase ends in PurchaseFinished, which posts to "item/buy" and writes the
 * returned chips, grade and item effects into the UI and into shared UserInfo. Cash purchases use
 * the Facebook Canvas payment API on Windows and macOS players and the mobile store client on
 * other platforms. InitShopInfo must fill Data before SetItemPrice or SetFBItemPrice run, because
 * both read it. Each tab requests its list on the first press and only shows its panel after that.
 */
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Common;
using DG.Tweening;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The open() and close() calls made below are not defined in this class, so they come from the
/// PopupManager base.
/// </summary>
public class ShopPopup : PopupManager
{

	/// <summary>
	/// The MasterAgent singleton, which sends every HTTP request this popup makes.
	/// </summary>
	private MasterAgent Master;
	private GameObject Canvas;
	/// <summary>
	/// Set only when the active scene is "NewLobby" and null otherwise, so every use below checks
	/// it for null first.
	/// </summary>
	private NewLobbyManager LobbyManager;

	public RandomBoxPopup randomChipPopup;
	public GameObject JackpotBuyPanel;

	public Text CashJackpotTicketText;

	public GameObject ChipJackpotTicket;
	public GameObject TicketBG;

	/// <summary>
	/// Chip price labels. SetItemPrice and SetFBItemPrice fill them by position, and each uses
	/// different index arithmetic.
	/// </summary>
	public Text[] PriceTextList;

	public Text eventPeriodeText;
	public Text[] TongitsTextList;

	public GameObject[] BonusChipIconList;

	string[] WebGLPrice = new string[] { "$1", "$2", "$3", "$5", "$10", "$30", "$50", "$100" };

	/// <summary>
	/// Six level keys that Awake uses to build localization keys. EarnChipPopupTextList may hold at
	/// most six entries, or the loop indexes past this array.
	/// </summary>
	string[] ChipLevelList = new string[] { "bronze", "silver", "gold", "platium", "vip", "vvip" };

	public Text JackpotCountText;

	public GameObject SpecialOffers;
	public Sprite SpecialOffersSell;
	public Sprite SpecialOffersSoldOut;

	public Button LimitOffer1Buttons;
	public Button LimitOffer2Buttons;

	public Text LimitOffer1Text;
	public Text LimitOffer2Text;

	public GameObject LimitOffer1SoldOut;
	public GameObject LimitOffer2SoldOut;

	/// <summary>
	/// True when InitShopInfo opened the popup straight onto the jackpot buy panel.
	/// JackpotBackgroundClick then closes the whole shop and not just the panel.
	/// </summary>
	private bool IsJackpotBookNow;

	/// <summary>
	/// Set after a cash purchase succeeds and read by IsVipPointAnimation to decide whether to play
	/// the VIP text effect.
	/// </summary>
	private bool isVipPointGet;
	/// <summary>
	/// The response of the unflagged "item/list" request made in InitShopInfo. The price setters
	/// and the limited-offer checks read it.
	/// </summary>
	private RES_ItemList Data;

	public List<string> FacebookItemList;
	/// <summary>
	/// Facebook products keyed by product_id, rebuilt on each desktop InitShopInfo call.
	/// </summary>
	private Dictionary<string, FBItemInfo> FBItem;

	public Button FreeChipButton;

	public Sprite FreeChipON;
	public Sprite FreeChipOFF;

	public GameObject EarnChipPopup;
	public Text[] EarnChipPopupTextList;

	public GameObject ShopTab;
	public GameObject CardTab;
	public GameObject ItemTab;
	public GameObject EtcTab;

	public GameObject ShopPanel;
	public GameObject CardPanel;
	public GameObject ItemPanel;
	public GameObject EtcPanel;

	public GameObject CardDetailPanel;
	public Text CardDetailTitle;
	public Image CardDetailImage;
	public GameObject[] CardTypeList;
	public GameObject[] CardItemList;
	public Scrollbar CardItemScrollbar;

	public Text[] ItemPriceText;
	public Text RandomPriceText;
	public Button[] ItemButtons;

	public Text[] EtcPriceText;
	public Button[] EtcButtons;

	public Text RaceTicketText;
	public Text MyChip;

	public List<ItemList> itemList;

	/// <summary>
	/// Each flag becomes true once its tab's list has loaded, so later PressTab calls only reveal
	/// the panel and send no new request.
	/// </summary>
	private bool IsShowCardList;
	private bool IsShowItemList;
	private bool IsShowETCList;

	/// <summary>
	/// Name of the tab currently shown. It starts as "CHIP", so PressTab("CHIP") does nothing until
	/// another tab has been chosen. PurchaseFinished reads it to decide which view to refresh.
	/// </summary>
	private string ItemFlag = "CHIP";

	private void Awake()
	{
		Master = MasterAgent.Instance;

		// Prefab popups and exception messages are parented to this object, which is found by the
		// name "Canvas".
		Canvas = GameObject.Find("Canvas").gameObject;
		if(SceneManager.GetActiveScene().name == "NewLobby")
		{
			LobbyManager = GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>();
		}
		else
		{
			LobbyManager = null;
		}

		// Walks EarnChipPopupTextList and reads ChipLevelList at the same index to form keys such
		// as "EarnChipPopup.gold".
		for(int i = 0; i < EarnChipPopupTextList.Length; i++)
			EarnChipPopupTextList[i].text = I2.Loc.ScriptLocalization.Get("EarnChipPopup." + ChipLevelList[i]);

		open();
		// Resets the card list scrollbar to value 0 each time the popup is created.
		CardItemScrollbar.GetComponent<Scrollbar>().value = 0f;
	}
	#region Tab
	public void PressTab(string tabName)
	{
		// Pressing the tab that is already active returns before anything is reset, so the panel
		// does not flicker or reload.
		if (ItemFlag.Equals(tabName)) return;
		TapPressInit();
		// ItemFlag changes before a lazy list arrives, so code that reads it during the request
		// already sees the new tab.
		ItemFlag = tabName;
		if (tabName.Equals("CHIP"))
		{
			ShopTab.GetComponent<Image>().color = Helper.ActiveImageColor;
			ShopTab.GetComponentInChildren<Text>().color = Helper.ActiveTextColor;
			ShopPanel.SetActive(true);
		}
		else if (tabName.Equals("CARD"))
		{
			if (IsShowCardList)
			{
				CardTab.GetComponent<Image>().color = Helper.ActiveImageColor;
				CardTab.GetComponentInChildren<Text>().color = Helper.ActiveTextColor;
				CardPanel.SetActive(true);
			}
			else
			{
				// The request callback colours the tab, shows the panel and sets IsShowCardList,
				// so this branch runs only once per popup.
				RequestCardItemList();
			}
		}
		else if (tabName.Equals("ITEM"))
		{
			if (IsShowItemList)
			{
				ItemTab.GetComponent<Image>().color = Helper.ActiveImageColor;
				ItemTab.GetComponentInChildren<Text>().color = Helper.ActiveTextColor;
				ItemPanel.SetActive(true);
			}
			else
			{
				RequestItemItemList();
			}
		}
		else if (tabName.Equals("ETC"))
		{
			if (IsShowETCList)
			{
				EtcTab.GetComponent<Image>().color = Helper.ActiveImageColor;
				EtcTab.GetComponentInChildren<Text>().color = Helper.ActiveTextColor;
				EtcPanel.SetActive(true);
			}
			else
			{
				RequestEtcItemList();
			}
		}
	}

	/// <summary>
	/// Hides all four panels and paints all four tabs inactive. Callers then activate exactly one
	/// tab. Without this step two panels could show at once.
	/// </summary>
	private void TapPressInit()
	{
		CardPanel.SetActive(false);
		ShopPanel.SetActive(false);
		ItemPanel.SetActive(false);
		EtcPanel.SetActive(false);

		ShopTab.GetComponent<Image>().color = Helper.InActiveImageColor;
		ShopTab.GetComponentInChildren<Text>().color = Helper.InAciveTextColor;

		CardTab.GetComponent<Image>().color = Helper.InActiveImageColor;
		CardTab.GetComponentInChildren<Text>().color = Helper.InAciveTextColor;

		ItemTab.GetComponent<Image>().color = Helper.InActiveImageColor;
		ItemTab.GetComponentInChildren<Text>().color = Helper.InAciveTextColor;

		EtcTab.GetComponent<Image>().color = Helper.InActiveImageColor;
		EtcTab.GetComponentInChildren<Text>().color = Helper.InAciveTextColor;
	}
	#endregion

	#region ItemList
	/// <summary>
	/// Loads the "ITEM" list and binds each entry to the button at the same index. The random box
	/// codes go to a store purchase; every other code asks for confirmation and then buys with
	/// chips.
	/// </summary>
	public void RequestItemItemList()
	{
		REQ_ItemList req = new REQ_ItemList();
		req.itemFlag = "ITEM";

		Master.HttpSend<RES_ItemList>("item/list", true, req, (res) =>
		{
			if (res.code == "OK")
			{
				// Response entries map to buttons by position. The loop stops at the first null
				// button slot.
				for (int i = 0; i < res.itemList.Count; i++)
				{
					if (ItemButtons[i] == null) break;

					// The variable is declared inside the loop body, so each listener captures its
					// own entry and not the last one.
					ItemList data = res.itemList[i];

					// Prices are written for every entry except the last one. With 5 entries,
					// indices 0 to 3 get prices and index 4 does not. Random box codes are also
					// skipped here, because their price comes from the store.
					if (res.itemList.Count - 1 > i)
					{
						if (ItemPriceText[i] != null && data.itemCode != "rbox" && data.itemCode != "ic_rbox" && data.itemCode != "fc_rbox")
						{
							ItemPriceText[i].text = Helper.FormatComma(Helper.ToInt(data.itemValue));
						}
					}

					ItemButtons[i].onClick.AddListener(() =>
					{
						if (data.itemCode == "rbox" || data.itemCode == "ic_rbox" || data.itemCode == "fc_rbox")
						{
							InappPurchase(data.itemCode);
						}
						else
						{
							Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("ShopItem.sure"), I2.Loc.ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_AND_CANCEL, (value) =>
							{
								if (value)
								{
									REQ_ItemBuy itemBuy = new REQ_ItemBuy();
									itemBuy.itemCode = data.itemCode;
									// isCash false marks a chip-paid purchase with no store
									// receipt.
									itemBuy.isCash = false;
									PurchaseFinished(itemBuy);
								}
							});
						}
					});
				}
			}
			// The panel is shown and the flag is set even when the code is not "OK", so a failed
			// load is not retried on the next press.
			TapPressInit();
			ItemTab.GetComponent<Image>().color = Helper.ActiveImageColor;
			ItemTab.GetComponentInChildren<Text>().color = Helper.ActiveTextColor;
			ItemPanel.SetActive(true);
			IsShowItemList = true;
		});
	}
	#endregion

	#region Card
	/// <summary>
	/// Loads the "CARD" list into the CardItemList slots, showing a buy button for cards not owned
	/// and the time left for cards already held.
	/// </summary>
	public void RequestCardItemList()
	{
		REQ_ItemList req = new REQ_ItemList();

		req.itemFlag = "CARD";

		Master.HttpSend<RES_ItemList>("item/list", true, req, (res) =>
		{
			if (res.code == "OK")
			{
				// Hides every slot first, so slots beyond the length of the response stay hidden.
				foreach (GameObject item in CardItemList)
				{
					item.SetActive(false);
				}
				for (int i = 0; i < res.itemList.Count; i++)
				{
					if (CardItemList[i] == null) break;
					ItemList data = res.itemList[i];

					SelreriaChain.FindChild(CardItemList[i], "ItemName_Text").GetComponent<Text>().text = data.name;
					SelreriaChain.FindChild(CardItemList[i], "Card_Image").GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Card/" + data.itemCode);

					// An empty remainDay means the card is not held. Otherwise the value is read
					// as "days,hours": "0,5" shows only "5hour", while "2,5" shows "2day 5hour".
					if (string.IsNullOrEmpty(data.remainDay))
					{
						SelreriaChain.FindChild(CardItemList[i], "RemainTime_Text").SetActive(false);
						SelreriaChain.FindChild(CardItemList[i], "Buy_Button").SetActive(true);

						// Clears old listeners before adding one, so reloading the list does not
						// stack several handlers on one button.
						SelreriaChain.FindChild(CardItemList[i], "Buy_Button").GetComponent<Button>().onClick.RemoveAllListeners();
						SelreriaChain.FindChild(CardItemList[i], "Buy_Button").GetComponent<Button>().onClick.AddListener(() => { ShowItemDetailPopup(data.itemDetailList, data.name, data.itemCode); });
					}
					else
					{
						string[] RemainSplit = data.remainDay.Split(',');

						if (RemainSplit[0].Equals("0"))
						{
							SelreriaChain.FindChild(CardItemList[i], "RemainTime_Text").GetComponent<Text>().text = "<color=\"#e63c38\">" + RemainSplit[1] + "</color>hour";
						}
						else
						{
							SelreriaChain.FindChild(CardItemList[i], "RemainTime_Text").GetComponent<Text>().text = "<color=\"#e63c38\">" + RemainSplit[0] + "</color>day <color=\"#e63c38\">" + RemainSplit[1] + "</color>hour";
						}

						SelreriaChain.FindChild(CardItemList[i], "RemainTime_Text").SetActive(true);
						SelreriaChain.FindChild(CardItemList[i], "Buy_Button").SetActive(false);
					}
					CardItemList[i].SetActive(true);
				}
			}

			TapPressInit();
			CardTab.GetComponent<Image>().color = Helper.ActiveImageColor;
			CardTab.GetComponentInChildren<Text>().color = Helper.ActiveTextColor;
			CardPanel.SetActive(true);
			IsShowCardList = true;
		});
	}
	#endregion

	#region ETCList
	/// <summary>
	/// Loads the "ETC" list, marks sold-out entries and binds every button to a store purchase of
	/// its own item code.
	/// </summary>
	public void RequestEtcItemList()
	{
		REQ_ItemList req = new REQ_ItemList();

		req.itemFlag = "ETC";

		Master.HttpSend<RES_ItemList>("item/list", true, req, (res) =>
		{
			if (res.code == "OK")
			{
				Debug.Log("REQ_ItemList : " + res.ToString());

				for (int i = 0; i < res.itemList.Count; i++)
				{
					if (EtcButtons[i] == null) break;
					ItemList data = res.itemList[i];

					// The sold-out text and the interactable flag are both set only when a price
					// label exists for that slot.
					if (EtcPriceText[i] != null)
					{
						if (data.isSoldOut)
						{
							EtcPriceText[i].text = "Sold Out";
							EtcButtons[i].interactable = false;
						}
						else
						{
							EtcButtons[i].interactable = true;
						}
					}

					// Clears old listeners because this method runs again after each ETC purchase.
					EtcButtons[i].onClick.RemoveAllListeners();
					EtcButtons[i].onClick.AddListener(() =>
					{
						InappPurchase(data.itemCode);
					});
				}
			}

			TapPressInit();
			EtcTab.GetComponent<Image>().color = Helper.ActiveImageColor;
			EtcTab.GetComponentInChildren<Text>().color = Helper.ActiveTextColor;
			EtcPanel.SetActive(true);
			IsShowETCList = true;
		});
	}
	#endregion

	#region initStore
	/// <summary>
	/// Sets up the event banner, optionally opens on the jackpot panel, starts the bonus icon
	/// animation, then loads Data and prices through the path for the current platform.
	/// </summary>
	public void InitShopInfo(bool isJackpotBookNow = false)
    {
        string EventDate = I2.Loc.ScriptLocalization.Get("Shop.EventDate");
        if (string.IsNullOrEmpty(EventDate))
            EventDate = I2.Loc.ScriptLocalization.Get("Shop.EventDate");
        if (!string.IsNullOrEmpty(EventDate))
        {
            // The localized string is read by fixed offsets. Characters 0–3 hold the year, 5–6 the
            // month and 8–9 the day. The end date uses the same layout starting at character 11.
            DateTime EventStartTime = new DateTime(Helper.ToInt(EventDate.Substring(0, 4)), Helper.ToInt(EventDate.Substring(5, 2)), Helper.ToInt(EventDate.Substring(8, 2)));
            EventDate = EventDate.Substring(11);
            DateTime EventEndTime = new DateTime(Helper.ToInt(EventDate.Substring(0, 4)), Helper.ToInt(EventDate.Substring(5, 2)), Helper.ToInt(EventDate.Substring(8, 2)));
            // The event text shows only strictly between local midnight of the start date and
            // local midnight of the end date. Otherwise every event label is blanked.
            if (DateTime.Now.Subtract(EventStartTime).TotalSeconds > 0 && EventEndTime.Subtract(DateTime.Now).TotalSeconds > 0)
            {
                eventPeriodeText.text = I2.Loc.ScriptLocalization.Get("Shop.EventPeriode");
                for (int i = 0; i < TongitsTextList.Length; i++)
                    TongitsTextList[i].text = I2.Loc.ScriptLocalization.Get("Shop.EventText" + (i + 1));
            }
            else
            {
                eventPeriodeText.text = string.Empty;
                for (int i = 0; i < TongitsTextList.Length; i++)
                    TongitsTextList[i].text = string.Empty;
            }
        }

		if(isJackpotBookNow)
		{
			IsJackpotBookNow = true;
			// Moves the shop 3000 units to the right and the jackpot panel 3000 units to the left,
			// then shows the panel.
			gameObject.rectTransform().localPosition = new Vector3(3000.0f, 0.0f, 0.0f);
			gameObject.rectTransform().right = Vector3.zero;

			JackpotBuyPanel.rectTransform().localPosition = new Vector3(-3000.0f, 0.0f, 0.0f);
			JackpotBuyPanel.SetActive(true);
		}

		// Calls BonusChipIconAnimation by name every 5 seconds, after a random first delay of 0 to
		// 3 seconds.
		InvokeRepeating("BonusChipIconAnimation", UnityEngine.Random.Range(0.0f, 3.0f), 5.0f);

		// An REQ_ItemList with no flag set. The result becomes Data and also sets the jackpot
		// ticket count.
		Master.HttpSend<RES_ItemList>("item/list", true, new REQ_ItemList(), (res) =>
		{
			Data = res;

			JackpotCountText.text = Helper.FormatComma(res.jackpotTicketCount);

			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// Products are registered only while the store client is not connected. When it is
				// already connected, the prices are read directly through SetItemPrice.
				if (!UM_InAppPurchaseManager.Client.IsConnected)
				{
					// Rebuilds the product list in a fixed order: the main items in Data order,
					// then the random box, then the ETC items. SetItemPrice matches prices to
					// labels by position.
					UltimateMobileSettings.Instance.InAppProducts.Clear();

					foreach (ItemList item in Data.itemList)
					{
						UM_InAppProduct inapp = new UM_InAppProduct();
						if (Application.platform == RuntimePlatform.Android)
						{
							inapp.AndroidId = item.itemCode;
						}
						else if (Application.platform == RuntimePlatform.IPhonePlayer)
						{
							inapp.IOSId = item.itemCode;
						}
						inapp.id = item.itemCode;

						// Instant items switch the special offers button between its sold and
						// sold-out sprites. If several instant items are present, the last one
						// decides.
						if (item.isInstant)
						{
							if (item.isSoldOut)
							{
								SpecialOffers.GetComponent<Image>().sprite = SpecialOffersSoldOut;
								SpecialOffers.GetComponent<Button>().interactable = false;
							}
							else
							{
								SpecialOffers.GetComponent<Image>().sprite = SpecialOffersSell;
								SpecialOffers.GetComponent<Button>().interactable = true;
							}
						}

						UltimateMobileSettings.Instance.InAppProducts.Add(inapp);
					}
					// The random box product is registered as "rbox" on Android and as "ic_rbox"
					// on iOS.
					UM_InAppProduct inapp1 = new UM_InAppProduct();
					inapp1.AndroidId = "rbox";
					inapp1.id = "rbox";
					if(Application.platform == RuntimePlatform.IPhonePlayer)
                    {
						inapp1.AndroidId = string.Empty;
						inapp1.IOSId = "ic_rbox";
						inapp1.id = "ic_rbox";
					}
					UltimateMobileSettings.Instance.InAppProducts.Add(inapp1);
					

					REQ_ItemList list = new REQ_ItemList();

					list.itemFlag = "ETC";

					// The ETC list is requested inside this callback so its products are added
					// after the random box. Only then does the client subscribe and connect.
					Master.HttpSend<RES_ItemList>("item/list", true, list, (result) =>
					{
						itemList = new List<ItemList>();

						foreach (ItemList item in result.itemList)
						{
							inapp1 = new UM_InAppProduct();
							if (Application.platform == RuntimePlatform.Android)
							{
								inapp1.AndroidId = item.itemCode;
							}
							else if (Application.platform == RuntimePlatform.IPhonePlayer)
							{
								inapp1.IOSId = item.itemCode;
							}
							inapp1.id = item.itemCode;
							UltimateMobileSettings.Instance.InAppProducts.Add(inapp1);
						}

						// OnBillingConnectFinishedAction removes this subscription itself, so each
						// connect leads to one pricing pass.
						UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;

						UM_InAppPurchaseManager.Client.Connect();
					});
				}
				else
				{
					SetItemPrice();
				}
			}
			else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				// Desktop path: consumes pending Facebook purchases, then fetches the app's
				// products to get their prices.
				FBItemConsume();

				FB.API("app/products", Facebook.Unity.HttpMethod.GET, (IGraphResult result) =>
				{
					ShopLogging("facebook products result :: " + result);

					FBItem = new Dictionary<string, FBItemInfo>();

					List<object> data = result.ResultDictionary["data"] as List<object>;

					foreach (var item in data)
					{
						Dictionary<string, object> itemDic = item as Dictionary<string, object>;

						string productId = itemDic["product_id"].ToString();

						FBItemInfo info = new FBItemInfo();

						info.title = itemDic["title"].ToString();
						info.productId = itemDic["product_id"].ToString();
						info.productType = itemDic["product_type"].ToString();
						info.description = itemDic["description"].ToString();
						info.price = itemDic["price"].ToString();
						info.priceAmountCents = itemDic["price_amount_cents"].ToString();
						info.priceCurrencyCode = itemDic["price_currency_code"].ToString();

						// Dictionary.Add throws if a product_id appears twice in the Graph
						// response.
						FBItem.Add(productId, info);
					}

					SetFBItemPrice();
				});
			}
		});
	}

	/// <summary>
	/// Fills labels from FBItem using Data's order. Every item code, and also "fc_rbox", must exist
	/// in FBItem, or the lookup throws KeyNotFoundException.
	/// </summary>
	private void SetFBItemPrice()
	{
		RandomPriceText.text = FBItem["fc_rbox"].price;

		for (int i = 0; i < Data.itemList.Count; i++)
		{
			ItemList item = Data.itemList[i];
			// The first Data item also sets the cash jackpot ticket price.
			if(i == 0)
			{
				CashJackpotTicketText.text = FBItem[item.itemCode].price;
			}

			// Codes containing "10" or "11" are the two limited offers. Their labels sit two slots
			// lower, so an offer at Data index 9 writes PriceTextList[7], while other items write
			// PriceTextList[i].
			if (item.itemCode.IndexOf("10") > -1)
			{
				if (item.remainCount < 1)
				{
					LimitOffer1SoldOut.SetActive(true);
					LimitOffer1Buttons.interactable = false;
				}
				else
				{
					LimitOffer1Text.text = Helper.FormatComma(item.remainCount);
				}

				PriceTextList[i - 2].text = FBItem[item.itemCode].price;
			}
			else if (item.itemCode.IndexOf("11") > -1)
			{
				if (item.remainCount < 1)
				{
					LimitOffer2SoldOut.SetActive(true);
					LimitOffer2Buttons.interactable = false;
				}
				else
				{
					LimitOffer2Text.text = Helper.FormatComma(item.remainCount);
				}

				PriceTextList[i - 2].text = FBItem[item.itemCode].price;
			}
			else
			{
				PriceTextList[i].text = FBItem[item.itemCode].price;
			}
		}

		// ETC prices come from a separate request and are written to EtcPriceText by response
		// position.
		REQ_ItemList req = new REQ_ItemList();

		req.itemFlag = "ETC";

		Master.HttpSend<RES_ItemList>("item/list", true, req, (result) =>
		{
			for (int i = 0; i < result.itemList.Count; i++)
			{
				ItemList item = result.itemList[i];

				EtcPriceText[i].text = FBItem[item.itemCode].price;
			}
		});

	}

	#region facebook item
	/// <summary>
	/// Lists this app's Facebook purchases and posts a consume call for each purchase_token. The
	/// consume results are ignored.
	/// </summary>
	private void FBItemConsume()
	{
		FB.API("/app/purchases?access_token=" + UserInfo.FBAccessToken, Facebook.Unity.HttpMethod.GET, (IGraphResult FBResult) =>
		{
			List<object> data = FBResult.ResultDictionary["data"] as List<object>;

			foreach (var item in data)
			{
				Dictionary<string, object> itemDic = item as Dictionary<string, object>;

				string purchaseToken = itemDic["purchase_token"].ToString();

				WWWForm req = new WWWForm();

				req.AddField("access_token", UserInfo.FBAccessToken);

				FB.API("/" + purchaseToken + "/consume", Facebook.Unity.HttpMethod.POST, (IGraphResult result) =>
				{
					return;
				}, req);
			}
		});
	}

	private void FBPayWithProductId(string itemId)
	{
		// Asks for one unit of the product. The callback treats a non-empty payment_id as success.
		FB.Canvas.PayWithProductId(
			productId: itemId,
			action: "purchaseiap",
			quantity: 1,
			callback: (IPayResult FBResult) =>
			{
				if(!string.IsNullOrEmpty(FBResult.ResultDictionary["payment_id"].ToString()))
				{
					REQ_ItemBuy item = new REQ_ItemBuy();

					item.itemCode = itemId;
					item.isCash = true;
					item.orderId = FBResult.ResultDictionary["payment_id"].ToString();
					item.signedData = FBResult.ResultDictionary["signed_request"].ToString();
					// The same signed_request value is sent as both signedData and signature.
					item.signature = FBResult.ResultDictionary["signed_request"].ToString(); 

					PurchaseFinished(item);

					// Consumes again after reporting the purchase to the server.
					FBItemConsume();
				}
				else
				{
					Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.itemPurchaseCancel"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
				}
			}
		);
	}
	#endregion

	#endregion
	private void BonusChipIconAnimation()
    {
		// Random.Range with int bounds excludes the maximum, so only icons 0 to 4 are punched.
		// BonusChipIconList needs at least five entries.
		BonusChipIconList[UnityEngine.Random.Range(0, 5)].transform.DOPunchRotation(new Vector3(10, 10, 10), UnityEngine.Random.Range(0.5f, 3f), 4, UnityEngine.Random.Range(0.2f, 0.4f)).SetEase(Ease.InOutBounce);
	}

	#region InappPurchase
	public void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
	{
		// Unsubscribes first, so a later Connect does not call this handler twice. When the
		// connection fails, no prices are set.
		UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;

		if (result.isSuccess)
		{
			SetItemPrice();
		}
	}

	/// <summary>
	/// Maps store prices to labels by list position. With P = PriceTextList.Length = 8: indices 0–5
	/// go to PriceTextList[i], 6 is skipped, 7–8 go to PriceTextList[i-1], 9 is skipped, 10 goes to
	/// RandomPriceText, and 11 onward go to EtcPriceText[i-11] while within that array.
	/// </summary>
	public void SetItemPrice()
	{
		List<UM_InAppProduct> itemList = UM_InAppPurchaseManager.InAppProducts;

		Debug.Log("zzzzzzzz itemList : " + itemList.Count);

		// Clears the limited-offer labels and sold-out marks before the loop fills them again.
		LimitOffer1Text.text = string.Empty;
		LimitOffer2Text.text = string.Empty;

		LimitOffer1SoldOut.SetActive(false);
		LimitOffer2SoldOut.SetActive(false);

		for (int i = 0; i < itemList.Count; i++)
		{
			if (i == 0)
			{
				CashJackpotTicketText.text = itemList[i].LocalizedPrice;
			}

			if (i < PriceTextList.Length - 2)
			{
				PriceTextList[i].text = itemList[i].LocalizedPrice;
			}
			else if (i > PriceTextList.Length - 2 && i < PriceTextList.Length + 1)
			{
				PriceTextList[i - 1].text = itemList[i].LocalizedPrice;
			}
			else if (i == PriceTextList.Length + 2)
			{
				RandomPriceText.text = itemList[i].LocalizedPrice;
			}
			else if (i > PriceTextList.Length + 1 && EtcPriceText.Length > i - PriceTextList.Length - 3)
			{
				EtcPriceText[i - PriceTextList.Length - 3].text = itemList[i].LocalizedPrice;
			}

			// Whenever a product id contains "10" or "11", both limited offers are checked again
			// in Data. A remainCount below 1 marks an offer sold out and disables its button.
			if (itemList[i].id.IndexOf("10") > -1 || itemList[i].id.IndexOf("11") > -1)
			{
				for (int j = 0; j < Data.itemList.Count; j++)
				{
					if (Data.itemList[j].itemCode.IndexOf("10") > -1)
					{
						if (Data.itemList[j].remainCount < 1)
						{
							LimitOffer1SoldOut.SetActive(true);
							LimitOffer1Buttons.interactable = false;
						}
						else
						{
							LimitOffer1Text.text = Helper.FormatComma(Data.itemList[j].remainCount);
						}
					}
					else if (Data.itemList[j].itemCode.IndexOf("11") > -1)
					{
						if (Data.itemList[j].remainCount < 1)
						{
							LimitOffer2SoldOut.SetActive(true);
							LimitOffer2Buttons.interactable = false;
						}
						else
						{
							LimitOffer2Text.text = Helper.FormatComma(Data.itemList[j].remainCount);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows the card detail panel. Each duration slot shows its chip price and buys its own
	/// itemCode with chips after the user confirms.
	/// </summary>
	public void ShowItemDetailPopup(List<ItemDetail> list, string name, string code)
	{
		CardDetailTitle.text = name;

		// The chip count comes from UserInfo in "NewLobby" and "Pontoon" and from the seated
		// GameAgent player in "Room". In other scenes the label is left unchanged.
		if (SceneManager.GetActiveScene().name == "NewLobby")
		{
			MyChip.text = Helper.FormatComma(UserInfo.userChip);
		}
		else if (SceneManager.GetActiveScene().name == "Room")
		{
			GameAgent GameMaster = GameAgent.Instance;
			Com.Selreria.Casino.Action.Player Player = GameMaster.GetPlayer(UserInfo.userId);
			MyChip.text = Helper.FormatComma(Player.userChip);
		}
		else if (SceneManager.GetActiveScene().name == "Pontoon")
		{
			MyChip.text = Helper.FormatComma(UserInfo.userChip);
		}

		CardDetailImage.sprite = Helper.ResourceLoad<Sprite>("Image/Card/" + code);

		for (int i = 0; i < list.Count; i++)
		{
			int num = 0;

			// Durations of 7, 15 and 30 days map to slots 0, 1 and 2. Any other value keeps num at
			// 0 and writes over the 7-day slot.
			switch (list[i].useDayCount)
			{
				case 7: num = 0; break;
				case 15: num = 1; break;
				case 30: num = 2; break;
			}

			if (CardTypeList[num] == null) break;

			string itemCode = list[i].itemCode;
			// The confirm dialog title joins the card name with the slot's own Day_Text label.
			string popupTitle = name + "(" + SelreriaChain.FindChild(CardTypeList[num], "Day_Text").GetComponent<Text>().text + ")";

			SelreriaChain.FindChild(CardTypeList[num], "Chip_Text").GetComponent<Text>().text = Helper.FormatComma(list[i].chip);
			CardTypeList[num].GetComponent<Button>().onClick.RemoveAllListeners();
			CardTypeList[num].GetComponent<Button>().onClick.AddListener(() =>
			{
				Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("ShopCard.sure"), popupTitle, MODAL_TYPE.OK_AND_CANCEL, (value) =>
				{
					if (value)
					{
						REQ_ItemBuy itemBuy = new REQ_ItemBuy();

						itemBuy.itemCode = itemCode;
						itemBuy.isCash = false;

						PurchaseFinished(itemBuy);
					}
				});
			});
		}

		CardDetailPanel.SetActive(true);
	}

	public void CloseItemDetailPopup()
	{
		CardDetailTitle.text = string.Empty;
		MyChip.text = "0";
		CardDetailPanel.SetActive(false);
	}

	/// <summary>
	/// Starts a cash purchase. Global.GetItemId maps the id first. The jackpot ticket codes check
	/// the user's profile before buying.
	/// </summary>
	public void InappPurchase(string itemId)
	{
		MasterAgent.Instance.audioAgent.PlayAudio("button");

		REQ_UserProfile req = new REQ_UserProfile();

		req.targetUserId = UserInfo.userId;

		itemId = Global.GetItemId(itemId);

		MasterAgent.Log("ShopPopup InappPurchase ==================================================> " + itemId);

		if (itemId == "ai_001" ||
			itemId == "ii_01" ||
			itemId == "fi_01")
		{
			Master.HttpSend<RES_UserProfile>("user/profile", true, req, (res) =>
			{
				if (res.code == "OK")
				{
					// A user who already holds a jackpot ticket gets the "Booked" notice, and no
					// purchase starts.
					if (res.isJackPotTicket)
					{
						Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("shop.Booked"), I2.Loc.ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
					}
					else
					{
						try
						{
							if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
							{
								FBPayWithProductId(itemId);
							}
							else
							{
								// Subscribes before Purchase so the result reaches
								// OnPurchaseFlowFinishedAction, which then unsubscribes itself.
								UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;

								UM_InAppPurchaseManager.Client.Purchase(itemId);
							}
						}
						catch (System.Exception e)
						{
							// Only exceptions thrown while the purchase starts are caught here.
							// They are shown on the Canvas.
							Com.Selreria.Casino.Exception.SelreriaException.ShowMessage(e, Canvas.transform);
						}
					}
				}
			});
		}
		else
		{
			try
			{
				if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
				{
					FBPayWithProductId(itemId);
				}
				else
				{
					UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;

					UM_InAppPurchaseManager.Client.Purchase(itemId);
				}
			}
			catch (System.Exception e)
			{
				Com.Selreria.Casino.Exception.SelreriaException.ShowMessage(e, Canvas.transform);
			}
		}
	}

	/// <summary>
	/// Buys a chip-paid item with no store step, using the same id mapping as InappPurchase.
	/// </summary>
	public void InappPurchase_ChipTicket(string itemId)
	{
		REQ_ItemBuy req = new REQ_ItemBuy();

		req.itemCode = Global.GetItemId(itemId);
		req.isCash = false;

		PurchaseFinished(req);
	}

	/// <summary>
	/// Turns a store result into an item/buy request. Failures and exceptions are only logged,
	/// apart from the cancel notice.
	/// </summary>
	private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
	{
		try
		{
			UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;

			if (result.isSuccess)
			{
				REQ_ItemBuy itemBuy = new REQ_ItemBuy();

				itemBuy.itemCode = result.product.id;
				itemBuy.isCash = true;

				if (Application.platform == RuntimePlatform.Android)
				{
					// On Android the server gets the order id, the original JSON as signedData and
					// the store signature.
					itemBuy.orderId = result.Google_PurchaseInfo.OrderId;
					itemBuy.signedData = result.Google_PurchaseInfo.OriginalJson;
					itemBuy.signature = result.Google_PurchaseInfo.Signature;
				}
				else if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					// On iOS the receipt is sent as signedData, the transaction id as orderId, and
					// the signature is empty.
					itemBuy.signedData = result.IOS_PurchaseInfo.Receipt;
					itemBuy.orderId = result.IOS_PurchaseInfo.TransactionIdentifier;
					itemBuy.signature = string.Empty;
				}

				PurchaseFinished(itemBuy);
			}
			else
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					ShopLogging("OnPurchaseFlowFinishedAction result : " + result.Google_PurchaseInfo.Token + " " + result.isSuccess);

					ShopLogging("result.Google_PurchaseInfo.orderId =====> " + result.Google_PurchaseInfo.OrderId);
					ShopLogging("result.Google_PurchaseInfo.signature =====> " + result.Google_PurchaseInfo.Signature);

					ShopLogging("result.Google_PurchaseInfo.token =====> " + result.Google_PurchaseInfo.Token);

					ShopLogging("result.ResponceCode =====> " + result.ResponceCode);
					ShopLogging("result.ResponceCode =====> " + result.Google_PurchaseInfo.OriginalJson);
					ShopLogging("result.Google_PurchaseInfo.SKU =====> " + result.Google_PurchaseInfo.SKU);
					ShopLogging("result.Google_PurchaseInfo.state =====> " + result.Google_PurchaseInfo.State);
					ShopLogging("result.Google_PurchaseInfo.time =====> " + result.Google_PurchaseInfo.Time);
				}
				else if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					ShopLogging("result.IOS_PurchaseInfo.ApplicationUsername) =====> " + result.IOS_PurchaseInfo.ApplicationUsername);
					ShopLogging("result.IOS_PurchaseInfo.TransactionErrorCode =====> " + result.IOS_PurchaseInfo.TransactionErrorCode);
					ShopLogging("result.IOS_PurchaseInfo.TransactionIdentifier =====> " + result.IOS_PurchaseInfo.TransactionIdentifier);
					ShopLogging("result.IOS_PurchaseInfo.Receipt =====> " + result.IOS_PurchaseInfo.Receipt);
					ShopLogging("rresult.IOS_PurchaseInfo.ProductIdentifier =====> " + result.IOS_PurchaseInfo.ProductIdentifier);
				}

				Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.itemPurchaseCancel"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
			}
		}
		catch (System.Exception e)
		{
			ShopLogging("OnPurchaseFlowFinishedAction Exception : " + e.Message);
			ShopLogging("OnPurchaseFlowFinishedAction Exception : " + e.StackTrace);
		}
	}
	#endregion

	#region PurchaseFinished
	/// <summary>
	/// The single path through which every purchase reaches the server. On "OK" it updates chips,
	/// grade and item-specific UI. Known error codes each show a modal, and unlisted codes show
	/// nothing.
	/// </summary>
	private void PurchaseFinished(REQ_ItemBuy itemBuy)
	{
		itemBuy.clientPlatform = Global.GetCurrentClientPlatForm;
		// A free chip from an ad ("unityad") is always sent as FREECHIP. Everything else uses the
		// global buy type.
		itemBuy.buyType = (itemBuy.itemCode == "unityad" ? BUYTYPE.FREECHIP : Global.GetBuyType);

		Master.HttpSend<RES_ItemBuy>("item/buy", true, itemBuy, (res) =>
		{
			if (res.code == "OK")
			{
				if(res.itemCode == "unityad")
                {
					FreeChipRewardAnimation();
				}

				// In a room, only the user's seated player is updated, with the difference between
				// server and local chips: with 1500 from the server and 1000 locally, SetChip gets
				// 500. UserInfo.userChip is not changed in this branch.
				if (GameInfo.isRoom)
				{
					foreach (var item in GameAgent.Instance.GetPlayers)
					{
						if (UserInfo.userId == item.Value.userId)
						{
							if (item.Value.IS_Sit)
							{
								item.Value.SetChip(res.userChip - UserInfo.userChip);
							}
						}
					}
				}
				else
				{
					UserInfo.userChip = res.userChip;
				}

				UserInfo.userGrade = res.userGrade;

				if (this.LobbyManager != null)
                {
					this.LobbyManager.RefreshUserChip();
				}

				// Codes containing "07" mark the special offer sold out and hide the lobby limit
				// icon.
				if (res.itemCode.IndexOf("07") > -1)
				{
					SpecialOffers.GetComponent<Image>().sprite = SpecialOffersSoldOut;
					SpecialOffers.GetComponent<Button>().interactable = false;

					if (this.LobbyManager != null)
                    {
						this.LobbyManager.LimitIcon.SetActive(false);
					}
				}

				if (itemBuy.isCash)
				{
					isVipPointGet = true;
				}

				// A grade increase loads the VIP panel and an upgrade panel set to the new grade.
				if (res.isUpdateUserGrade)
				{
					Helper.PrefabLoad("Prefabs/Popup/VIP_Panel", Canvas, false);

					if (this.LobbyManager != null)
                    {
						this.LobbyManager.RefreshUserGrade(res.userGrade);
					}
					GameObject upgrade = Helper.PrefabLoad("Prefabs/Popup/Upgrade_Panel", Canvas, false);
					upgrade.GetComponent<UpgradePopup>().Init_UpgradePopup(UserInfo.userGrade);
				}

				if (res.itemCode == "ai_001" ||
					res.itemCode == "ii_01" ||
					res.itemCode == "fi_01")
				{
					Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("shop.jackpotBooking"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);

					// The jackpot count is parsed back from its label and increased by one
					// locally, with no new request.
					long jackpotCount = Helper.ToNumber<long>(JackpotCountText.text);

					jackpotCount++;

					JackpotCountText.text = Helper.FormatComma(jackpotCount);
				}

				// Split always returns at least one element, so itemData[0] is the whole code when
				// it has no underscore.
				string[] itemData = res.itemCode.Split('_');

				if (itemData != null && itemData[0].Equals("bcard"))
				{
					// OK closes the shop and opens the profile. Cancel closes the card detail and
					// reloads the card list to show the new time left.
					Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("ShopCard.itemBuy"), I2.Loc.ScriptLocalization.Get("ShopCard.successBuy"), MODAL_TYPE.OK_AND_CANCEL, (value) =>
					{
						if (value)
						{
							close();
							Helper.ShowProfilePopup();
						}
						else
						{
							CloseItemDetailPopup();
							RequestCardItemList();
						}
					});
				}

				if (itemBuy.itemCode == "rbox" || itemBuy.itemCode == "ic_rbox" || itemBuy.itemCode == "fc_rbox")
				{
					randomChipPopup.chipText.text = Helper.FormatComma(res.randomChip);
					randomChipPopup.gameObject.SetActive(true);
				}
				else if (itemBuy.itemCode.StartsWith("mega"))
				{
					Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("ShopCard.successBuy"), I2.Loc.ScriptLocalization.Get("ShopCard.successBuy"), MODAL_TYPE.OK_ONLY);
				}
				else if (ItemFlag.Equals("ETC"))
				{
					// The characters from index 4 onward are read as a number and reduced by 2 to
					// find the ETC slot, so a suffix of 3 marks slot 1 before the list reloads.
					EtcPriceText[Helper.ToInt(itemBuy.itemCode.Substring(4)) - 2].text = "Sold Out";
					EtcButtons[Helper.ToInt(itemBuy.itemCode.Substring(4)) - 2].interactable = false;

					RequestEtcItemList();
				}

				// On the chip tab, InitShopInfo runs again to refresh prices, limited-offer counts
				// and the jackpot count.
				if (ItemFlag.Equals("CHIP"))
				{
					InitShopInfo(false);
				}
			}
			else if (res.code == "NOT_FOUND_ITEM")
			{
				Helper.ShowModalPopup("NOT_FOUND_ITEM", "ERROR", MODAL_TYPE.OK_ONLY);
			}
			else if (res.code == "EXISTS_ITEM")
			{
				Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("shop.Booked"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
			}
			else if (res.code == "BILLING_ERROR")
			{
				Helper.ShowModalPopup("BILLING_ERROR", "ERROR", MODAL_TYPE.OK_ONLY);
			}
			else if (res.code == "NOT_ENOUGH_USERCHIP")
			{
				Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.notEnoughChip"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
			}
		});
	}

	public void FreeChipRewardAnimation()
    {
		GameObject temp = Helper.PrefabLoad("Prefabs/Popup/Notification_Panel", Canvas, false);
		// The notification text key depends on the user's current grade.
		string Content = I2.Loc.ScriptLocalization.Get("freeChipReward." + UserInfo.userGrade);
		temp.GetComponent<NotificationPopup>().FreeChipAwardNotification(Content);
	}

	public void FreeChipButtonClick()
    {
        // Does nothing unless the "rewardedVideo" placement is ready.
        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleShowResult };
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
			// Only a finished ad grants chips. Skipped and failed views are ignored.
			case UnityEngine.Advertisements.ShowResult.Finished:
				REQ_ItemBuy itemBuy = new REQ_ItemBuy();

				itemBuy.buyType = BUYTYPE.FREECHIP;
				itemBuy.itemCode = "unityad";
				// signedData is the AES-encrypted "userId,timestamp" string, with the local time
				// formatted as yyyyMMddHHmmss.
				itemBuy.signedData = Helper.AesEncrypt(UserInfo.userId + "," + DateTime.Now.ToString("yyyyMMddHHmmss"));

				PurchaseFinished(itemBuy);

				break;
			case UnityEngine.Advertisements.ShowResult.Skipped:
				break;
			case UnityEngine.Advertisements.ShowResult.Failed:
				break;
        }
    }
	public void JackpotTicketButtonClick()
    {
		MasterAgent.Instance.audioAgent.PlayAudio("button");
		JackpotBuyPanel.SetActive(true);
	}

	/// <summary>
	/// In book-now mode, closing the jackpot panel also runs the VIP check and closes the whole
	/// shop.
	/// </summary>
	public void JackpotBackgroundClick()
	{
		JackpotBuyPanel.SetActive(false);
		if(IsJackpotBookNow)
        {
			IsVipPointAnimation();
			close();
		}
	}

	/// <summary>
	/// The VIP text effect plays only after a cash purchase. SetPurchaseItemCheck runs whenever a
	/// lobby manager exists.
	/// </summary>
	public void IsVipPointAnimation()
    {
		if (isVipPointGet)
		{
			if (this.LobbyManager != null) { 
				this.LobbyManager.ShowVipTextEffect();
			}
		}

		if (this.LobbyManager != null)
		{
			this.LobbyManager.SetPurchaseItemCheck();
		}
	}

	/// <summary>
	/// Sends log lines on every platform except WebGL.
	/// </summary>
	private void ShopLogging(string message)
	{
		if (Application.platform != RuntimePlatform.WebGLPlayer)
		{
			StartCoroutine(WebLog(message));
		}
	}

	/// <summary>
	/// Posts userId and message as a form to Global.LOG_URL. The coroutine yields one frame and
	/// does not wait for the response.
	/// </summary>
	private IEnumerator WebLog(string message)
	{
		WWWForm wForm = new WWWForm();

		wForm.AddField("userId", UserInfo.userId.ToString());
		wForm.AddField("message", message);

		WWW www = new WWW(Global.LOG_URL, wForm);

		yield return null;
	}


	/// <summary>
	/// Shows the overlay that EarnChipPopupTextList fills with its localized level texts.
	/// </summary>
	public void OpenEarnChipPopupAct()
    {
		EarnChipPopup.SetActive(true);
    }

	public void CloseEarnChipPopupAct()
    {
		EarnChipPopup.SetActive(false);
    }
	#endregion
}
