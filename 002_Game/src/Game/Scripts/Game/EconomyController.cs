using System;
using System.Linq;
using Game.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;

namespace Game.Scripts.Game
{
    /// <summary>
    /// Runs the energy refill and the coin harvest timers. The times left count down by the frame
    /// time from the stored dates; the stored dates themselves are written by the top panel.
    /// </summary>
    public class EconomyController
    {
        private readonly GameResourcesConfig _gameResourcesConfig;
        private readonly VipSubscriptionConfig _vipSubscriptionConfig;
        private readonly IUserModel _userModel;
        private readonly IGameModel _gameModel;

        private DateTime _energyUpdateDate;
        private TimeSpan _energyTimeLeft;
        private TimeSpan _harvestingTimeLeft;

        /// <summary>
        /// Raised with the coins collected from the harvest.
        /// </summary>
        public event Action<double> RewardCoins;
        /// <summary>
        /// Raised with the energy of one refill period when the period ends.
        /// </summary>
        public event Action<int> RewardEnergy;
        public event Action<TimeSpan> EnergyTimerTick;
        public event Action<TimeSpan> HarvestingTimerTick;

        public EconomyController(
            GameResourcesConfig gameResourcesConfig,
            VipSubscriptionConfig vipSubscriptionConfig,
            IUserModel userModel,
            IGameModel gameModel)
        {
            _gameResourcesConfig = gameResourcesConfig;
            _vipSubscriptionConfig = vipSubscriptionConfig;
            _userModel = userModel;
            _gameModel = gameModel;
        }

        public void Inizialize(DateTime harvestingUpdateDate, DateTime energyUpdateDate)
        {
            SetHarvestingUpdateDate(harvestingUpdateDate);
            SetEnergyUpdateDate(energyUpdateDate);
        }

        public void SetEnergyUpdateDate(DateTime energyUpdateDate)
        {
            _energyUpdateDate = energyUpdateDate;
            _energyTimeLeft = energyUpdateDate - DateTime.Now;
        }

        public void SetHarvestingUpdateDate(DateTime harvestingUpdateDate)
        {
            _harvestingTimeLeft = harvestingUpdateDate - DateTime.Now;
        }

        /// <summary>
        /// Called only below the energy cap. With no refill stored (DateTime.MinValue, as the cap
        /// leaves it) a new period starts from now; at the end of a period its energy is rewarded
        /// and the next date is read back from the stored one the reward wrote.
        /// </summary>
        public void UpdateEnergy(float deltaTime)
        {
            if (GameManager.instance.GetBlockEnergy().UpdateDate == DateTime.MinValue)
            {
                SetEnergyUpdateDate(DateTime.Now.AddHours(_gameResourcesConfig.EnergyTimerPeriod));
                GameManager.instance.UpdateBlockEnergyTimer(_energyUpdateDate);
            }

            _energyTimeLeft -= TimeSpan.FromSeconds(deltaTime);
            if (_energyTimeLeft > TimeSpan.Zero)
            {
                EnergyTimerTick?.Invoke(_energyTimeLeft);
                return;
            }

            RewardEnergy?.Invoke(TopPanelView.instance.EnergyPerDuration);
            SetEnergyUpdateDate(GameManager.instance.GetBlockEnergy().UpdateDate);
        }

        public void UpdateHarvesting(float deltaTime)
        {
            _harvestingTimeLeft -= TimeSpan.FromSeconds(deltaTime);
            if (_harvestingTimeLeft > TimeSpan.Zero)
            {
                HarvestingTimerTick?.Invoke(_harvestingTimeLeft);
            }
        }

        /// <summary>
        /// Coins per harvest period: the start amount plus each tile's harvest for its stars,
        /// boosted for VIP subscribers.
        /// </summary>
        public double CalculateRewardCoinsPerPeriod()
        {
            double coins = _gameResourcesConfig.StartCoinsPerPeriod +
                           _gameModel.UserProgression.TilesPersistency.TileEnumerable.Sum(tile => tile.StarsHarvestingAmount);
            return _userModel.IsVIPSubscribed ? coins * _vipSubscriptionConfig.BoostCoinsPerMinMultiplier : coins;
        }

        public double GetHarvestedCoinsAmountPerPeriod()
        {
            return CalculateRewardCoinsPerPeriod();
        }

        /// <summary>
        /// Rewards the harvest; collected with a video it is multiplied by CollectCoinsRVMultiplier.
        /// </summary>
        public void CollectHarvestedCoins(bool isWithAd = false)
        {
            var coins = GetHarvestedCoinsAmountPerPeriod();
            RewardCoins?.Invoke(isWithAd ? coins * _gameResourcesConfig.CollectCoinsRVMultiplier : coins);
        }
    }
}
