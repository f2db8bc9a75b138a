// Stand-in for Ultimate Mobile / Android Native billing (UM_InAppPurchaseManager, AndroidInAppPurchaseManager, products, results): connects and lists prices, but answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;

public class UM_InAppProduct
{
    public string id;
    public string AndroidId;
    public string IOSId;
    public string LocalizedPrice { get; internal set; }
}

public class UltimateMobileSettings
{
    // The store's price list for the product ids the code names.
    internal static readonly Dictionary<string, string> Prices = MakePrices();
    public static UltimateMobileSettings Instance { get; } = new UltimateMobileSettings();

    public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

    UltimateMobileSettings()
    {
        foreach (var p in Prices) InAppProducts.Add(new UM_InAppProduct { id = p.Key, AndroidId = p.Key, LocalizedPrice = p.Value });
    }

    static Dictionary<string, string> MakePrices()
    {
        var d = new Dictionary<string, string>();
        string Usd(decimal v) => "$" + v.ToString("0.00", CultureInfo.InvariantCulture);
        decimal[] items = { 4.99m, 9.99m, 19.99m, 49.99m };
        decimal[] chips = { 0.99m, 1.99m, 4.99m, 9.99m, 19.99m, 29.99m, 49.99m, 99.99m, 2.99m, 4.99m, 9.99m };
        for (int i = 0; i < items.Length; i++) d["ai_00" + (i + 1)] = Usd(items[i]);
        for (int i = 0; i < chips.Length; i++) d["ac_0" + (i + 1).ToString("00")] = Usd(chips[i]);
        for (int i = 2; i <= 4; i++) d["ae_00" + i] = Usd(chips[i + 2]);
        d["rbox"] = Usd(0.99m);
        return d;
    }
}

public class UM_BillingConnectionResult
{
    public bool isSuccess { get; internal set; }
    public string message { get; internal set; }
}

public enum GooglePurchaseState { PURCHASED, CANCELED }

public class GooglePurchaseTemplate
{
    public string SKU, OrderId, Token, Signature, OriginalJson;
    public GooglePurchaseState State;
    public long Time;
}

public class IOSStoreKitResult
{
    public string ProductIdentifier, TransactionIdentifier, Receipt, ApplicationUsername;
    public int TransactionErrorCode;
}

public class UM_PurchaseResult
{
    public bool isSuccess { get; internal set; }
    public int ResponceCode { get; internal set; }
    public UM_InAppProduct product { get; internal set; }
    public GooglePurchaseTemplate Google_PurchaseInfo { get; internal set; }
    public IOSStoreKitResult IOS_PurchaseInfo { get; internal set; }
}

public class UM_InAppClient
{
    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    public bool IsConnected { get; private set; }

    // Connects and gives each listed product its store price.
    public void Connect()
    {
        foreach (var p in UM_InAppPurchaseManager.InAppProducts)
            p.LocalizedPrice = UltimateMobileSettings.Prices.TryGetValue(p.id ?? p.AndroidId ?? "", out var price) ? price : "";
        IsConnected = true;
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true, message = "Billing service connected" });
    }

    public bool IsProductPurchased(string productId) =>
        AndroidInAppPurchaseManager.Client.Inventory.Purchases.Exists(p => p.SKU == productId);

    // Unpaid: the purchase flow ends as cancelled by the user (code 1), unless a test recorded this product as paid.
    public void Purchase(string productId)
    {
        var product = UM_InAppPurchaseManager.InAppProducts.Find(p => p.id == productId) ?? new UM_InAppProduct { id = productId, AndroidId = productId };
        var paid = AndroidInAppPurchaseManager.Client.Inventory.Purchases.Find(p => p.SKU == productId);
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult
        {
            isSuccess = paid != null,
            ResponceCode = paid != null ? 0 : 1,
            product = product,
            Google_PurchaseInfo = paid ?? new GooglePurchaseTemplate { SKU = productId, State = GooglePurchaseState.CANCELED },
            IOS_PurchaseInfo = paid != null
                ? new IOSStoreKitResult { ProductIdentifier = productId, TransactionIdentifier = paid.OrderId, Receipt = paid.OriginalJson }
                : new IOSStoreKitResult { ProductIdentifier = productId, TransactionErrorCode = 2 },
        });
    }
}

public static class UM_InAppPurchaseManager
{
    public static UM_InAppClient Client { get; } = new UM_InAppClient();
    public static List<UM_InAppProduct> InAppProducts => UltimateMobileSettings.Instance.InAppProducts;

    public static void UpdatePlatfromsInAppSettings() { }

    // For tests only: records productId as bought and not yet consumed (it shows in the inventory and
    // the next Purchase of it succeeds). Nothing else ever records a purchase.
    public static void TestRecordPurchase(string productId)
    {
        string order = "TEST." + Guid.NewGuid().ToString("N").Substring(0, 20);
        string token = "testtoken-" + Guid.NewGuid().ToString("N");
        long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        AndroidInAppPurchaseManager.Client.Inventory.Purchases.Add(new GooglePurchaseTemplate
        {
            SKU = productId, OrderId = order, Token = token, Signature = "test-signature", State = GooglePurchaseState.PURCHASED, Time = time,
            OriginalJson = Newtonsoft.Json.JsonConvert.SerializeObject(new { orderId = order, productId, purchaseTime = time, purchaseState = 0, purchaseToken = token }),
        });
    }
}

public class AndroidInventory
{
    public List<GooglePurchaseTemplate> Purchases { get; } = new List<GooglePurchaseTemplate>();
}

public class AN_BillingClient
{
    public AndroidInventory Inventory { get; } = new AndroidInventory();
    public void Consume(string sku) => Inventory.Purchases.RemoveAll(p => p.SKU == sku);
}

public static class AndroidInAppPurchaseManager
{
    public static AN_BillingClient Client { get; } = new AN_BillingClient();
}
