/// <summary>
/// String constants naming the stages of a purchase action.
/// </summary>
public class AnalyticsPurchaseActionType
{
    public const string Open = "Open";
    public const string Approved = "Approved";
    public const string Failed = "Failed";
}
