/*
 * Lets a debug popup overwrite the live energy and coin-harvesting tuning values. The config to
 * edit arrives through SetArg, and the popup's opening and closing play sounds on the Popup
 * channel. The controller finishes with a PopupControllerResult whose flag is true on submit and
 * false on close.
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Data;
using Infra.AudioManager;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class CheatPopupController : ControllerWithResultBase<PopupControllerResult>
    {
        private readonly ICheatPopup _cheatPopup;

        /// <summary>
        /// Not readonly, because SetArg fills it after construction, and it must be set before a
        /// submit arrives.
        /// </summary>
        private GameResourcesConfig _gameResourcesConfig;
        private readonly IAudioManager _audioManager;

        public CheatPopupController(
            ICheatPopup cheatPopup, 
            ControllerFactory controllerFactory, 
            IAudioManager audioManager) : base(controllerFactory)
        {
            _cheatPopup = cheatPopup;
            _audioManager = audioManager;
        }

        protected override void SetArg(object arg)
        {
            _gameResourcesConfig = (GameResourcesConfig) arg;
        }

        protected override void OnStart()
        {
            _cheatPopup.SetActive(true);
            // Stopping the Popup channel first cuts off any popup sound still playing, so the open
            // sound does not overlap it.
            _audioManager.StopSounds("Popup");
            _audioManager.PlaySound("PopupOpen", "Popup", PlayType.Parallel);
        }

        protected override void OnStop()
        {
            _cheatPopup.SetActive(false);
            _audioManager.StopSounds("Popup");
            _audioManager.PlaySound("PopupClose", "Popup", PlayType.Parallel);
        }

        protected override void AddEventHandlers()
        {
            _cheatPopup.Submitted += CheatPopupOnSubmitButtonClicked;
            _cheatPopup.Closed += CheatPopupOnCloseButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _cheatPopup.Submitted -= CheatPopupOnSubmitButtonClicked;
            _cheatPopup.Closed -= CheatPopupOnCloseButtonClicked;
        }

        private void CheatPopupOnSubmitButtonClicked()
        {
            // Each popup value is copied into the config exactly as entered; nothing in this
            // method clamps or rejects a zero or negative entry.
            _gameResourcesConfig.EnergyTimerPeriod = _cheatPopup.EnergyRespawnTime;
            _gameResourcesConfig.EnergyRewardPerDuration = _cheatPopup.EnergyRewardCount;
            _gameResourcesConfig.MaxEnergyAmount = _cheatPopup.EnergyCap;
            _gameResourcesConfig.HarvestingCoinsPeriod = _cheatPopup.HarvestingRewardPeriod;
            _gameResourcesConfig.HarvestingCoinsUpdateUIPeriod = _cheatPopup.HarvestingUpdateUI;
            _gameResourcesConfig.OfflinePaidCoinsMultiplier = _cheatPopup.HarvestingOfflineRate;
            _gameResourcesConfig.StartCoinsForNewUsers = _cheatPopup.StartNewUserCoins;
            _gameResourcesConfig.StartCoinsPerPeriod = _cheatPopup.InitHarvestingPerMin;

            // Complete is called only after every field is written, so whoever receives the true
            // result already sees the new values.
            Complete(new PopupControllerResult(this, true));
        }

        private void CheatPopupOnCloseButtonClicked()
        {
            Complete(new PopupControllerResult(this, false));
        }
    }
}
