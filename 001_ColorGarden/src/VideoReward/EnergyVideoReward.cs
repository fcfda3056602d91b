/*
 * Mirrors the coins reward: RewardValue is stored in and read from the EnergyRewardResult instance
 * that Result returns.
 */
using Infra.AdVideoReward;
using Infra.Core;
using UnityEngine;

namespace ColorGarden.VideoReward
{
    public class EnergyRewardResult : IVideoRewardResult
    {
        public float EnergyRewardValue { get; set; }
    }
    
    public class EnergyVideoReward : VideoRewardBase<EnergyRewardResult>
    {
        /// <summary>
        /// Although not readonly, nothing in this class reassigns it, so Result returns the same
        /// object each time.
        /// </summary>
        private EnergyRewardResult _result = new EnergyRewardResult();

        public override int PlayCountPerDate { get; set; }

        public override EnergyRewardResult Result => _result;
        
        public float RewardValue
        {
            get => _result.EnergyRewardValue;
            set => _result.EnergyRewardValue = value;
        }

        public EnergyVideoReward(ILocalStorage localStorage, IVideoRewardService videoRewardService)
            : base(localStorage, videoRewardService)
        { }
    }
}
