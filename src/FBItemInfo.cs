/*
 * Serializable record of a store item's title, ID, type, description and price fields.
 */
using System;

[Serializable]
public class FBItemInfo
{
    public string title;
    public string productId;
    public string productType;
    public string description;
    public string price;
    public string priceAmountCents;
    public string priceCurrencyCode;
}
