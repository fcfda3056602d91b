/*
 * Describes the purchase store being opened or closed, with the action, store type and trigger
 * fixed at construction.
 */
using System.Collections.Generic;

public class AnalyticsEventPurchaseStorePopup : AnalyticsEventBase
{
    private readonly AnalyticsPurchaseStorePopupAction _popupAction;
    private readonly PurchaseStoreType _storeType;
    private readonly string _triggeredBy;

    /// <summary>
    /// Only the Open action maps to Store_Open; any other action value is reported as Store_Closed.
    /// </summary>
    public override string EventName => _popupAction == AnalyticsPurchaseStorePopupAction.Open
        ? AnalyticsEventTypes.StoreOpen
        : AnalyticsEventTypes.StoreClosed;

    /// <summary>
    /// The store type is sent as its enum name rather than its numeric value.
    /// </summary>
    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "TriggeredBy", _triggeredBy },
        { "StoreType", _storeType.ToString() }
    };

    public AnalyticsEventPurchaseStorePopup(AnalyticsPurchaseStorePopupAction popupAction, PurchaseStoreType storeType, string triggeredBy)
    {
        _popupAction = popupAction;
        _storeType = storeType;
        _triggeredBy = triggeredBy;
    }
}
