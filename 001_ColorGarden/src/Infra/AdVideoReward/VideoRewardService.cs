using System;
using System.Threading.Tasks;
using Core.HyperEngine;

namespace Infra.AdVideoReward
{
    /// <summary>
    /// Plays ads through the platform and waits for the ads manager to report them played. Without
    /// an ads manager delivering ads, or an ad ready, nothing is played.
    /// </summary>
    public class VideoRewardService : IVideoRewardService
    {
        private const string VideoPlacement = "videocollect";
        private const string InterstitialPlacement = "intervalmain";

        public async Task<bool> ShowVideo(bool rewarded)
        {
            if (IronSourceManager.instance == null || !IronSourceManager.instance.Deliver
                || !JniSdk.isVideoReady(rewarded ? VideoPlacement : InterstitialPlacement))
            {
                return false;
            }

            var played = new TaskCompletionSource<bool>();
            Action onPlayed = () => played.TrySetResult(true);
            if (rewarded)
            {
                IronSourceManager.RVCompleted += onPlayed;
                JniSdk.ShowVideo("");
            }
            else
            {
                IronSourceManager.AdShown += onPlayed;
                JniSdk.ShowInterstitialAD("");
            }
            await played.Task;
            IronSourceManager.RVCompleted -= onPlayed;
            IronSourceManager.AdShown -= onPlayed;
            return true;
        }
    }
}
