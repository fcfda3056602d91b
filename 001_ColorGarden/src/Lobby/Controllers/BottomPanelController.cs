/*
 * Drives the lobby's bottom button panel. Starting it turns on the lobby buttons, hands the
 * buttons the audio manager and shows the panel, and stopping turns the lobby buttons off and
 * hides the panel. Its store, settings and gallery clicks open a payment page child controller,
 * toggle the settings popup, or send a gallery request up the controller chain. Handlers are
 * attached and detached in matching pairs, so a stopped controller stops reacting to the buttons.
 */
using Game.Scripts.UI;
using Infra.AudioManager;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.Lobby.Controllers
{
    public class BottomPanelController : ControllerBase
    {
        private readonly ISettingsPopup _settingsPopup;

        private readonly Views.IBottomPanelView _bottomPanelView;
        private readonly IViewAudioManager _viewAudioManager;

        public BottomPanelController(
            ISettingsPopup settingsPopup,
            Views.IBottomPanelView bottomPanelView,
            ControllerFactory controllerFactory, 
            IViewAudioManager viewAudioManager) : base(controllerFactory)
        {
            _settingsPopup = settingsPopup;
            _bottomPanelView = bottomPanelView;
            _viewAudioManager = viewAudioManager;
        }

        protected override void OnStart()
        {
            _bottomPanelView.UpdateLobbyButtons(true);
            _bottomPanelView.Buttons.ViewAudioManager = _viewAudioManager;
            _bottomPanelView.SetActive(true);
        }

        protected override void OnStop()
        {
            _bottomPanelView.UpdateLobbyButtons(false);
            _bottomPanelView.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _bottomPanelView.Buttons.StoreClicked += ButtonsOnStoreClicked;
            _bottomPanelView.Buttons.SettingsClicked += ButtonsOnSettingsClicked;
            _bottomPanelView.Buttons.GalleryClicked += ButtonsOnGalleryClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _bottomPanelView.Buttons.StoreClicked -= ButtonsOnStoreClicked;
            _bottomPanelView.Buttons.SettingsClicked -= ButtonsOnSettingsClicked;
            _bottomPanelView.Buttons.GalleryClicked -= ButtonsOnGalleryClicked;
        }

        private void ButtonsOnSettingsClicked()
        {
            // Closing goes through Close() while opening only sets IsActive, so a second click
            // while the popup is shown closes it instead of reopening it.
            if (_settingsPopup.IsActive)
            {
                _settingsPopup.Close();
            }
            else
            {
                _settingsPopup.IsActive = true;
            }
        }

        private void ButtonsOnGalleryClicked()
        {
            // The gallery is not opened here; a bubbling ShowGalleryEvent with Visible set to true
            // is dispatched for an enclosing controller to handle.
            DispatchBubblingEvent(new Event.ShowGalleryEvent(true));
        }

        private void ButtonsOnStoreClicked(string triggeredBy)
        {
            // The label identifying what triggered the click becomes the new payment page
            // controller's argument.
            this.CreateAndAddController<PaymentPageController, ControllerResultBase>(triggeredBy, null);
        }
    }
}
