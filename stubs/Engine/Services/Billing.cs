// Stand-in for the in-app billing (IAPManager and Unity IAP's UnityEngine.Purchasing); see README.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// A store product; no store is reached, so none is ever bought.
    /// </summary>
    public class Product
    {
    }
}

/// <summary>
/// The billing manager. It answers unpaid: no subscription until the game (or a test) sets one.
/// </summary>
public class IAPManager
{
    public static IAPManager instance { get; } = new IAPManager();

    /// <summary>
    /// Whether the store reported an active subscription; false until set.
    /// </summary>
    public bool IsSubscribedAfterInit { get; set; }
}
