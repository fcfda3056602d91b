/*
 * ScriptableObject of resource tuning values covering energy, starting and harvested coins,
 * offline gains, RV limits and a share prize. The initializers are defaults that a created asset
 * can change in the inspector.
 */
using UnityEngine;

namespace Game.Scripts.Data
{
    [CreateAssetMenu(fileName = "GameResources Config")]
    public class GameResourcesConfig : ScriptableObject
    {
        public int StartCoinsPerPeriod = default;

        [Tooltip("How many energy we receive per Duration")]
        public int EnergyRewardPerDuration = 3;

        public float EnergyTimerPeriod = 0.01f;

        public int StartEnergy = 5;
        
        public int StartCoinsForNewUsers = 500;

        [Tooltip("Period after which accumulate paid coins (in hours)")]
        public float HarvestingCoinsPeriod = 24f;

        /// <summary>
        /// The 60f operand makes this a float division of about 0.0167; with two integers it would
        /// be 0.
        /// </summary>
        public float HarvestingCoinsUpdateUIPeriod = 1 / 60f;

        [Tooltip("During offline user don't get full paid coins amount")]
        public float OfflinePaidCoinsMultiplier = 0.8f;

        public int MaxOfflineHoursGainCap = 4;

        public int MaxEnergyAmount = 12;
        
        public int AddEnergyPerRV = 1;

        public long CollectCoinsRVMultiplier = 2;

        public int EnergyRVLimitPerDay = 5;

        public int HarvestingCoinsRVLimitPerDay = 5;

        public int RVRespawnTimeHours = 24;

        public int SharePrizeAmount = 50;
    }
}
