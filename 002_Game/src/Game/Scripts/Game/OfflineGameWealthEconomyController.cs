using System;
using Assets.Core.HyperEngine.Scripts.Meta;
using Game.Scripts.Data;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;

namespace Game.Scripts.Game
{
    /// <summary>
    /// Adds the energy and coins earned while the game was closed or paused.
    /// </summary>
    public class OfflineGameWealthEconomyController
    {
        private readonly GameResourcesConfig _gameResourcesConfig;
        private readonly EconomyController _economyController;

        public OfflineGameWealthEconomyController(GameResourcesConfig gameResourcesConfig, EconomyController economyController)
        {
            _gameResourcesConfig = gameResourcesConfig;
            _economyController = economyController;
        }

        public void CalculateAddedOfflineGameResources()
        {
            if (GameManager.instance.GetGameWealth().IsFirstRun())
            {
                return;
            }

            AddOfflineEnergy();
            AddOfflineCoins();
        }

        /// <summary>
        /// Every refill period passed since the stored refill date adds its energy, up to the cap.
        /// Below the cap the next date keeps the part of the period already passed.
        /// </summary>
        private void AddOfflineEnergy()
        {
            var blockEnergy = GameManager.instance.GetBlockEnergy();
            var maxEnergy = TopPanelView.instance.MaxEnergyAmount;
            if (blockEnergy.UpdateDate == DateTime.MinValue || blockEnergy.UpdateDate > DateTime.Now || blockEnergy.Amount >= maxEnergy)
            {
                return;
            }

            var period = TimeSpan.FromHours(_gameResourcesConfig.EnergyTimerPeriod);
            var periods = 1 + (int) ((DateTime.Now - blockEnergy.UpdateDate).Ticks / period.Ticks);
            var amount = Mathf.Min(blockEnergy.Amount + periods * TopPanelView.instance.EnergyPerDuration, maxEnergy);

            GameManager.instance.UpdateBlockEnergyAmount(amount, BlockEnergyType.Package, TriggeredByBlockEnergy.OfflineUpdateEnergyTrigger);
            GameManager.instance.UpdateBlockEnergyTimer(amount >= maxEnergy
                ? DateTime.MinValue
                : blockEnergy.UpdateDate + TimeSpan.FromTicks(period.Ticks * periods));
        }

        /// <summary>
        /// Harvest periods passed since the harvest became due, at most MaxOfflineHoursGainCap
        /// hours of them, pay OfflinePaidCoinsMultiplier of the usual amount. The harvest stays
        /// ready to collect, counted from now. The period is taken in whole seconds: the float
        /// config holds it only nearly (1/60f is a little over a minute).
        /// </summary>
        private void AddOfflineCoins()
        {
            var dueDate = GameManager.instance.GetPaidCoins().LastAccumulationCoinsDate;
            if (dueDate > DateTime.Now)
            {
                return;
            }

            var offlineHours = Math.Min((DateTime.Now - dueDate).TotalHours, _gameResourcesConfig.MaxOfflineHoursGainCap);
            var periods = Math.Floor(offlineHours * 3600 / Math.Round(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod * 3600d));
            if (periods < 1)
            {
                return;
            }

            GameManager.instance.RewardCoinsAmount(Math.Round(periods * _economyController.CalculateRewardCoinsPerPeriod() *
                                                              _gameResourcesConfig.OfflinePaidCoinsMultiplier));
            GameManager.instance.UpdateLastAccumulationCoinsDate(DateTime.Now);
        }
    }
}
