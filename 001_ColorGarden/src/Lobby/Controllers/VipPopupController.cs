/*
 * Shows the VIP offer while running: OnStart activates the view, tints the bottom gradient with
 * its colour, swaps the popup sound and reports the open with the trigger from the argument;
 * OnStop hides the view, plays the close sound and reports the close. The view's Closed event is
 * the only handler that completes it.
 */
using ColorGarden.Lobby.Views.Popups;
using Infra.AudioManager;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    /// <summary>
    /// Shows the VIP offer with its gradient behind it and completes when it closes. The argument
    /// is the name of what opened it.
    /// </summary>
    public class VipPopupController : ControllerWithResultBase
    {
        private readonly IVipPopupView _vipPopup;
        private readonly IGameUIManager _gameUIManager;
        private readonly IAudioManager _audioManager;
        private readonly IViewAudioManager _viewAudioManager;
        /// <summary>
        /// Null when the argument is not a string, since SetArg reads it with as; the open event
        /// then carries null.
        /// </summary>
        private string _triggeredBy;

        public VipPopupController(
            IVipPopupView vipPopup,
            IGameUIManager gameUIManager,
            IAudioManager audioManager,
            IViewAudioManager viewAudioManager,
            ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _vipPopup = vipPopup;
            _gameUIManager = gameUIManager;
            _audioManager = audioManager;
            _viewAudioManager = viewAudioManager;
        }

        protected override void SetArg(object arg)
        {
            _triggeredBy = arg as string;
        }

        protected override void OnStart()
        {
            _vipPopup.ViewAudioManager = _viewAudioManager;
            _vipPopup.SetActive(true);
            // Read after the popup is active, from the view's own gradient.
            _gameUIManager.SetGradientBottomColor(_vipPopup.Gradient);
            // Sounds in the Popup group are stopped first so the open sound does not overlap one
            // still playing.
            _audioManager.StopSounds("Popup");
            _audioManager.PlaySound("PopupOpen", "Popup", PlayType.Parallel);
            AnalyticsManager.SendPopupOpenedEvent(_triggeredBy, false);
        }

        protected override void OnStop()
        {
            _vipPopup.SetActive(false);
            // Same stop-then-play order as on open, and it runs however the controller stops.
            _audioManager.StopSounds("Popup");
            _audioManager.PlaySound("PopupClose", "Popup", PlayType.Parallel);
            AnalyticsManager.SendPopupClosedEvent();
        }

        protected override void AddEventHandlers()
        {
            _vipPopup.Closed += VipPopupOnClosed;
        }

        protected override void RemoveEventHandlers()
        {
            _vipPopup.Closed -= VipPopupOnClosed;
        }

        private void VipPopupOnClosed()
        {
            Complete(new ControllerResultBase(this));
        }
    }
}
