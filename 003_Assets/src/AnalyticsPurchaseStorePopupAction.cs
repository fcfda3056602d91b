/// <summary>
/// Names the two popup events for a purchase store: opening it and closing it.
/// </summary>
public enum AnalyticsPurchaseStorePopupAction
{
    Open, Close
}
