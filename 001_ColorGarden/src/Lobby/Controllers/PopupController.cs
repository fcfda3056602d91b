/*
 * Runs one popup view as a child controller: the generic base only keeps the popup, and the
 * one-parameter form shows it on start, hides it on stop, and completes on the popup's Submitted
 * or Closed with a PopupControllerResult saying which.
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers
{
    /// <summary>
    /// Base of the controllers that run one popup view.
    /// </summary>
    public class PopupController<TPopup, TResult> : ControllerWithResultBase<TResult> where TPopup : IPopup
    {
        /// <summary>
        /// Protected so derived controllers with other result types can drive the same popup.
        /// </summary>
        protected readonly TPopup _popup;

        public PopupController(TPopup popup, ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _popup = popup;
        }
    }

    /// <summary>
    /// Shows the popup while running and completes with whether it was submitted or closed.
    /// </summary>
    public class PopupController<TPopup> : PopupController<TPopup, PopupControllerResult> where TPopup : IPopup
    {
        public PopupController(TPopup popup, ControllerFactory controllerFactory) : base(popup, controllerFactory)
        {
        }

        protected override void OnStart()
        {
            // Shown on start and hidden on stop, so the popup goes away however the controller
            // ends, not only through its own buttons.
            _popup.SetActive(true);
        }

        protected override void OnStop()
        {
            _popup.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _popup.Submitted += PopupOnSubmitted;
            _popup.Closed += PopupOnClosed;
        }

        protected override void RemoveEventHandlers()
        {
            _popup.Submitted -= PopupOnSubmitted;
            _popup.Closed -= PopupOnClosed;
        }

        /// <summary>
        /// Submit completes with true and close with false; the lobby acts only on true.
        /// </summary>
        private void PopupOnSubmitted() => Complete(new PopupControllerResult(this, true));

        private void PopupOnClosed() => Complete(new PopupControllerResult(this, false));
    }
}
