/*
 * Builds the store's product catalogue from the game server and connects the in-app billing
 * client. It also recovers purchases that the store still lists by reporting them to the server
 * and consuming them. Init either fetches two item lists and registers their codes in the shared
 * UltimateMobileSettings catalogue before connecting, or, when the client is already connected,
 * goes straight to the purchase check. The two lists are the ETC-flagged list, kept in itemList,
 * and an unfiltered list. The connection callback runs the check on Android, and each accepted
 * server reply consumes the purchase and invokes RefreshUserChip.
 */
using System.Collections.Generic;
using UnityEngine;

using Com.Selreria.Casino.Agent;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using System;

public class ShopItemInit : MonoBehaviour 
{
    /// <summary>
    /// Cached in Awake from the singleton, so Init must not run before this component's Awake has
    /// run.
    /// </summary>
    private MasterAgent Master;
    [HideInInspector]
    public List<ItemList> itemList;

    [HideInInspector]
    public Action RefreshUserChip =null;

    private void Awake()
    {
        Master = MasterAgent.Instance;
    }



    public void Init()
    {

        // The catalogue is cleared only on the disconnected path, so repeated Init calls while
        // disconnected rebuild it from scratch rather than appending to an old one.
        if(UM_InAppPurchaseManager.Client.IsConnected == false)
        {
            UltimateMobileSettings.Instance.InAppProducts.Clear();
            REQ_ItemList reqData = new REQ_ItemList();
            reqData.itemFlag = "ETC";
            Master.HttpSend<RES_ItemList>("item/list", true, reqData, (RES_ItemList res) =>
            {
                // Desktop players skip the whole setup, and the connection state is tested again
                // inside the callback, where the earlier check no longer applies.
                if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.OSXPlayer
                    && UM_InAppPurchaseManager.Client.IsConnected == false)
                {
                    itemList = new List<ItemList>();
                    // When the ETC list is empty, nothing further happens: the second request, all
                    // product registration and the billing connection are skipped.
                    if (itemList != null && res.itemList.Count > 0)
                    {

                        foreach (ItemList data in res.itemList)
                        {
                            itemList.Add(data);
                            MasterAgent.Log("itemCode ================> " + data.itemCode);
                            MasterAgent.Log("itemCode check ================> " + itemList[itemList.Count - 1].itemCode);
                        }

                        // The second request sends a default REQ_ItemList with no flag, and
                        // products are registered only inside its callback, after the ETC items
                        // are already stored.
                        Master.HttpSend<RES_ItemList>("item/list", false, new REQ_ItemList(), (RES_ItemList result) =>
                        {

                            foreach (ItemList data in result.itemList)
                            {
                                UM_InAppProduct product1 = new UM_InAppProduct();
                                // A store-specific id is set only on Android or iOS; on any other
                                // platform only the generic id is filled.
                                if (Application.platform == RuntimePlatform.Android)
                                {
                                    product1.AndroidId = data.itemCode;
                                }
                                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                                {
                                    product1.IOSId = data.itemCode;
                                }
                                product1.id = data.itemCode;
                                UltimateMobileSettings.Instance.InAppProducts.Add(product1);
                                MasterAgent.Log("itemCode ================> " + data.itemCode);
                            }

                            // A fixed extra product follows the server items; on iOS its Android
                            // id is blanked and its iOS and generic ids use a different code.
                            UM_InAppProduct product = new UM_InAppProduct();
                            product.AndroidId = "rbox";
                            product.id = "rbox";

                            if (Application.platform == RuntimePlatform.IPhonePlayer)
                            {
                                product.AndroidId = string.Empty;
                                product.IOSId = "ic_rbox";
                                product.id = "ic_rbox";
                            }
                            UltimateMobileSettings.Instance.InAppProducts.Add(product);


                            if (itemList != null)
                            {
                                // The ETC items are registered after the unfiltered list, so a
                                // code present in both lists is added to the catalogue twice.
                                for (int i = 0; i < itemList.Count; i++)
                                {
                                    UM_InAppProduct product1 = new UM_InAppProduct();
                                    if (Application.platform == RuntimePlatform.Android)
                                    {
                                        product1.AndroidId = itemList[i].itemCode;
                                    }
                                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                                    {
                                        product1.IOSId = itemList[i].itemCode;
                                    }
                                    product1.id = itemList[i].itemCode;
                                    MasterAgent.Log(i + " - itemCode ================> " + itemList[i].itemCode);
                                    UltimateMobileSettings.Instance.InAppProducts.Add(product1);
                                }
                            }

                            // The handler is subscribed before the settings update and Connect so
                            // that the connection result reaches it; it removes itself when it
                            // fires.
                            UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
                            UM_InAppPurchaseManager.UpdatePlatfromsInAppSettings();
                            UM_InAppPurchaseManager.Client.Connect();

                        });
                    }
                }

            });

        }
        else
        {
            // Already connected: the catalogue is left as is and only the unconsumed-purchase
            // check runs.
            SetPurchaseItemCheck();
        }
    }

    /// <summary>
    /// Handles one connection result per subscription because it unsubscribes first; only a
    /// successful connection on Android continues to the purchase check, and a failure is only
    /// logged.
    /// </summary>
    public void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;

        if (result.isSuccess)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                SetPurchaseItemCheck();
            }
            MasterAgent.Log(" ===== OnBilling Connect Finished Success in Lobby ====== ");
        }
        else
        {
            MasterAgent.Log("result.message =========================> "+ result.message);
            MasterAgent.Log("Failed to connect");
        }
    }

    /// <summary>
    /// Reads purchases from the Android client's inventory; each SKU the unified client reports as
    /// purchased is sent with its receipt data to the server, and other entries are only logged.
    /// </summary>
    public void SetPurchaseItemCheck()
    {
        var result = AndroidInAppPurchaseManager.Client.Inventory.Purchases;

        foreach(var item in result)
        {
            MasterAgent.Log("결제누락정보 체크  item.originalJson   : " + item.OriginalJson, true);
            MasterAgent.Log("결제누락정보 체크  item.orderId        : " + item.OrderId, true);
            MasterAgent.Log("결제누락정보 체크  item.signature      : " + item.Signature, true);
            MasterAgent.Log("결제누락정보 체크  item.SKU            : " + item.SKU, true);
            MasterAgent.Log("결제누락정보 체크  item.token          : " + item.Token, true);
            MasterAgent.Log("결제누락정보 체크  item.state          : " + item.State, true);
            MasterAgent.Log("결제누락정보 체크  item.time           : " + item.Time, true);

            if (UM_InAppPurchaseManager.Client.IsProductPurchased(item.SKU))
            {
                REQ_ItemBuy itemBuy = new REQ_ItemBuy();
                itemBuy.itemCode = item.SKU;
                itemBuy.isCash = true;
                itemBuy.orderId = item.OrderId;
                itemBuy.signature = item.Signature;
                itemBuy.signedData = item.OriginalJson;
                itemBuy.clientPlatform = Global.GetCurrentClientPlatForm;
                itemBuy.buyType = Global.GetBuyType;

                SetServerItemCheck(itemBuy);
            }
        }
    }

    /// <summary>
    /// OK and EXISTS_ITEM both lead to consuming the purchase and refreshing chips, but only OK
    /// copies new chip and grade values; any other code leaves the purchase unconsumed, so it is
    /// still listed at the next check.
    /// </summary>
    private void SetServerItemCheck(REQ_ItemBuy itemBuy)
    {
        Master.HttpSend<RES_ItemBuy>("item/buy", true, itemBuy, (RES_ItemBuy res) =>
        {
            if (res.code == "OK" || res.code == "EXISTS_ITEM")
            {
                if (res.code == "OK")
                {
                    UserInfo.userChip = res.userChip;
                    UserInfo.userGrade = res.userGrade;
                }

                UM_InAppProduct product = new UM_InAppProduct();
                product.id = itemBuy.itemCode;
                AndroidInAppPurchaseManager.Client.Consume(itemBuy.itemCode);
                RefreshUserChip();
            }

        });
    }

}
