/*
 * Cheat popup exposing tuning values: energy respawn time, reward count and cap, harvesting rates,
 * periods and UI update interval, and the starting coin count for a new user.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ICheatPopup : IPopup
    {
        float EnergyRespawnTime { get; }
        int EnergyRewardCount { get; }
        int EnergyCap { get; }
        int InitHarvestingPerMin { get; }
        int HarvestingPerStar { get; }
        float HarvestingOfflineRate { get; }
        float HarvestingRewardPeriod { get; }
        float HarvestingUpdateUI { get; }
        int StartNewUserCoins { get; }
    }
}
