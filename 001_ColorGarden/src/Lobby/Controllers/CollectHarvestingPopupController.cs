/*
 * Shows the harvest collection popup over a fade and turns the player's choice into an economy
 * action. On start it shows the popup and fade together, fills in the coins harvested per period
 * from EconomyController and plays the open sound; stop hides both and plays the close sound.
 * Plain collect and ad collect each finish the controller and then collect the harvested coins,
 * the ad path passing true. Closing finishes without collecting.
 */
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.Game;
using Game.Scripts.Game.Popups;
using Game.Scripts.UI.GameTopPanel;
using Infra.AudioManager;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class CollectHarvestingPopupController : ControllerWithResultBase
    {
        private readonly ICollectHarvestingPopup _collectPopup;
        private readonly ITopPanelView _topPanelView;
        private readonly IPopupManager _popupManager;               
        private readonly IAudioManager _audioManager;
        private readonly EconomyController _economyController;
        
        public CollectHarvestingPopupController(
            ITopPanelView topPanelView, 
            ICollectHarvestingPopup collectPopup, 
            IPopupManager popupManager,
            EconomyController economyController,
            ControllerFactory controllerFactory, 
            IAudioManager audioManager) : base(controllerFactory)
        {
            _topPanelView = topPanelView;
            _collectPopup = collectPopup;
            _popupManager = popupManager;
            _audioManager = audioManager;
            _economyController = economyController;
        }

        protected override void OnStart()
        {
            ShowFadeAndPopup(true);
            // The amount shown is the per-period harvest figure read at start; nothing in this
            // class refreshes it while the popup stays open.
            _collectPopup.InitHarvestingAmount(_economyController.GetHarvestedCoinsAmountPerPeriod());
            _audioManager.StopSounds("Popup");
            _audioManager.PlaySound("PopupOpen", "Popup", PlayType.Parallel);
        }

        protected override void OnStop()
        {
            ShowFadeAndPopup(false);
            _audioManager.StopSounds("Popup");
            _audioManager.PlaySound("PopupClose", "Popup", PlayType.Parallel);
        }
        
        protected override void AddEventHandlers()
        {
            _collectPopup.Submitted += CollectHarvestingPopupOnCollected;
            _collectPopup.OnSubmittedWithAd += CollectHarvestingWithAdPopupOnCollected;
            _collectPopup.Closed += CollectHarvestingPopupOnClosed;
        }

        protected override void RemoveEventHandlers()
        {
            _collectPopup.Submitted -= CollectHarvestingPopupOnCollected;
            _collectPopup.OnSubmittedWithAd -=CollectHarvestingWithAdPopupOnCollected;
            _collectPopup.Closed -= CollectHarvestingPopupOnClosed;
        }

        /// <summary>
        /// Popup and fade are switched together here, so they appear and disappear as a pair.
        /// </summary>
        private void ShowFadeAndPopup(bool isShown)
        {
            _collectPopup.SetActive(isShown);
            _popupManager.SetFadeActive(isShown);
        }

        private void CollectHarvestingPopupOnCollected()
        {
            // Complete runs before the coins are collected, so the collection happens after the
            // result has been reported.
            Complete(new ControllerResultBase(this));
            _economyController.CollectHarvestedCoins();
        }

        private void CollectHarvestingWithAdPopupOnCollected()
        {
            Complete(new ControllerResultBase(this));
           // Passing true marks this collection as the ad-backed one; the plain path relies on the
           // default argument.
           _economyController.CollectHarvestedCoins(true);
        }

        private void CollectHarvestingPopupOnClosed()
        {
            Complete(new ControllerResultBase(this));
        }
    }
}
