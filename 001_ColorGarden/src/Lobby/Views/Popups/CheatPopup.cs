/*
 * Lets a developer edit tuning values: each time the popup is enabled its inputs are filled from
 * the injected config, and the public properties parse the inputs' current text on every read, so
 * callers get whatever is typed at that moment.
 */
using System.Globalization;
using Game.Scripts.Data;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ColorGarden.Lobby.Views.Popups
{
    /// <summary>
    /// Developer tuning popup: one input per value, filled with the current config values on each
    /// show and read back as entered.
    /// </summary>
    public class CheatPopup : Popup, ICheatPopup
    {
        /// <summary>
        /// Injected, so the popup must come from the container before OnEnable reads it.
        /// </summary>
        [Inject] private GameResourcesConfig _gameResourcesConfig;

        [Header("Inputs:")]
        [SerializeField] private InputField _energyRespawnTime;
        [SerializeField] private InputField _energyRewardCount;
        [SerializeField] private InputField _energyCap;
        [SerializeField] private InputField _initHarvestingPerMin;
        [SerializeField] private InputField _harvestingPerStar;
        [SerializeField] private InputField _harvestingOfflineRate;
        [SerializeField] private InputField _harvestingRewardPeriod;
        [SerializeField] private InputField _harvestingUpdateUI;
        [SerializeField] private InputField _startNewUserCoins;

        /// <summary>
        /// Parsed on each access, not cached; text that is not a number, or an empty input, makes
        /// the parse throw FormatException.
        /// </summary>
        public float EnergyRespawnTime => ReadFloat(_energyRespawnTime);
        public int EnergyRewardCount => ReadInt(_energyRewardCount);
        public int EnergyCap => ReadInt(_energyCap);
        public int InitHarvestingPerMin => ReadInt(_initHarvestingPerMin);
        public int HarvestingPerStar => ReadInt(_harvestingPerStar);
        public float HarvestingOfflineRate => ReadFloat(_harvestingOfflineRate);
        public float HarvestingRewardPeriod => ReadFloat(_harvestingRewardPeriod);
        public float HarvestingUpdateUI => ReadFloat(_harvestingUpdateUI);
        public int StartNewUserCoins => ReadInt(_startNewUserCoins);

        /// <summary>
        /// Runs on every enable, so edits left from an earlier opening are overwritten with the
        /// config's current values.
        /// </summary>
        private void OnEnable()
        {
            Write(_energyRespawnTime, _gameResourcesConfig.EnergyTimerPeriod);
            Write(_energyRewardCount, _gameResourcesConfig.EnergyRewardPerDuration);
            Write(_energyCap, _gameResourcesConfig.MaxEnergyAmount);
            Write(_initHarvestingPerMin, _gameResourcesConfig.StartCoinsPerPeriod);
            Write(_harvestingOfflineRate, _gameResourcesConfig.OfflinePaidCoinsMultiplier);
            Write(_harvestingRewardPeriod, _gameResourcesConfig.HarvestingCoinsPeriod);
            Write(_harvestingUpdateUI, _gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);
            Write(_startNewUserCoins, _gameResourcesConfig.StartCoinsForNewUsers);
        }

        /// <summary>
        /// Written and read with the invariant culture, so 0.5 appears as "0.5" and parses back the
        /// same on a device whose locale uses a decimal comma.
        /// </summary>
        private static void Write(InputField input, float value) => input.text = value.ToString(CultureInfo.InvariantCulture);

        private static float ReadFloat(InputField input) => float.Parse(input.text, CultureInfo.InvariantCulture);

        /// <summary>
        /// Accepts only whole numbers: "2.5" typed into an integer field throws rather than
        /// rounding.
        /// </summary>
        private static int ReadInt(InputField input) => int.Parse(input.text, CultureInfo.InvariantCulture);
    }
}
