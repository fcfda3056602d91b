using System.Threading.Tasks;

namespace Infra.AdVideoReward
{
    public interface IVideoRewardService
    {
        /// <summary>
        /// Plays a rewarded video, or an interstitial ad; true when it was played to the end.
        /// </summary>
        Task<bool> ShowVideo(bool rewarded);
    }
}
