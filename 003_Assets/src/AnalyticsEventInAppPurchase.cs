/*
 * Describes an in-app purchase attempt. It carries the shared base fields plus the action, error
 * message, item, price, currency, sale, transaction and purchase details, and is sent as
 * InApp_Purchase.
 */
using System.Collections.Generic;

/// <summary>
/// The adNumber and Receipt fields are not put into Data; only the keys listed there are sent.
/// </summary>
public class AnalyticsEventInAppPurchase : AnalyticsEventBase
{
    public int adNumber;
    public string ActionType;
    public string ErrorMessage;
    public string ItemType;
    public decimal ItemPrice;
    public string PriceCurrency;
    public string TriggeredBy;
    public string CurrentSale;
    public string TransactionId;
    public string UserToken;
    public string Receipt;
    public string PurchaseType;
    public Dictionary<string, double> ItemTypeAmount;

    public override string EventName => "InApp_Purchase";

    /// <summary>
    /// Values go in as they stand, so empty strings stay null and ItemTypeAmount is nested as a
    /// whole dictionary of amounts per item type.
    /// </summary>
    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "ActionType", ActionType },
        {"ErrorMessage",ErrorMessage },
        { "ItemType", ItemType },
        { "ItemPrice", ItemPrice },
        { "TriggeredBy", TriggeredBy },
        { "CurrentSale", CurrentSale },
        { "PriceCurrency", PriceCurrency },
        { "TransactionId", TransactionId },
        { "UserToken", UserToken },
        { "PurchaseType", PurchaseType },
        { "ItemTypeAmount", ItemTypeAmount }
    };
}
