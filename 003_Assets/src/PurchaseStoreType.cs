/// <summary>
/// Names three kinds of purchase store: VIP, subscription and regular.
/// </summary>
public enum PurchaseStoreType
{
    VipStore,
    SubscriptionStore,
    RegularStore
}
