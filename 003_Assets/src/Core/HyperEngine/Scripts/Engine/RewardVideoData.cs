/*
 * Json.NET record holding, for one map ID, coin and energy rewarded-video counters and a date for
 * each.
 */
using System;
using Newtonsoft.Json;

namespace Core.HyperEngine.Scripts.Engine
{
    [JsonObject]
    public class RewardVideoData
    {
        public string MapId;
        public int CoinsRVCounter;
        public int EnergyRVCounter;
        public DateTime NextEnergyRVDate;
        public DateTime NextCoinsRVDate;
    }
}
