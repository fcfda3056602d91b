/*
 * Shows the rewarded video described by AdRewardShowArgs and completes with whether it finished
 * successfully, logging an error when it did not.
 */
using ColorGarden.VideoReward;
using Infra.AdVideoReward;
using Infra.Controllers.Core;
using UnityEngine;

namespace Lobby.Controllers
{
    /// <summary>
    /// Argument bag for the controller; of its members, only VideoReward is read here.
    /// </summary>
    public class AdRewardShowArgs
    {
        public AdRewardType RewardType { get; set; }
        
        public long RewardValue { get; set; }
        
        public IVideoReward VideoReward { get; set; }
    }

    public class AdRewardShowController : ControllerWithResultBase<bool>
    {
        private AdRewardShowArgs _args;

        public AdRewardShowController(ControllerFactory controllerFactory)
            : base(controllerFactory)
        { }

        protected override void SetArg(object arg)
        {
            _args = (AdRewardShowArgs)arg;
        }

        protected override void OnStart()
        {
            // Process is started without awaiting, so base.OnStart runs immediately and the result
            // arrives later through Complete.
            Process();
            base.OnStart();
        }

        private async void Process()
        {
            bool isCompletedSuccessfully = await _args.VideoReward.ShowVideo();
            
            // If the controller was stopped while the video played, no result is reported and
            // nothing is logged.
            if (!StopToken.IsCancellationRequested)
            {
                if (!isCompletedSuccessfully)
                {
                    Debug.LogError($"GenericPopupController ADRV");
                }
                Complete(isCompletedSuccessfully);
            }
        }
    }
}
