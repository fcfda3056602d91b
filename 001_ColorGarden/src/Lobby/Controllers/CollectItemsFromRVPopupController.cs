/*
 * Base controller for popups that grant coins or energy from a reward video. Subclasses turn their
 * argument into _amountTextArg; start writes it to the popup and shows it, and stop resets the
 * text to "0" and hides it. Submit and close each complete with the popup's Point and a true or
 * false flag.
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.Scripts.UI;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    public class CollectItemsFromRVPopupController : PopupController<ICollectItemsFromRVPopup, RVPopupControllerResult>
    {
        /// <summary>
        /// Filled only by subclass SetArg overrides; if none ran, OnStart shows null text.
        /// </summary>
        protected string _amountTextArg;
        
        public CollectItemsFromRVPopupController(ICollectItemsFromRVPopup popup, ControllerFactory controllerFactory) : base(popup, controllerFactory)
        {
        }

        protected override void OnStart()
        {
            _popup.Amount = _amountTextArg;
            _popup.SetActive(true);
        }

        protected override void OnStop()
        {
            _popup.Amount = "0";
            _popup.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _popup.Submitted += PopupOnSubmitButtonClicked;
            _popup.Closed += PopupOnCloseButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _popup.Submitted -= PopupOnSubmitButtonClicked;
            _popup.Closed -= PopupOnCloseButtonClicked;
        }
        
        private void PopupOnSubmitButtonClicked() => Complete(new RVPopupControllerResult(_popup.Point, this, true));

        private void PopupOnCloseButtonClicked() => Complete(new RVPopupControllerResult(_popup.Point, this, false));
    }
}
