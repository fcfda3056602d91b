namespace Infra.AdVideoReward
{
    /// <summary>
    /// What a reward video grants.
    /// </summary>
    public interface IVideoRewardResult
    {
    }
}
