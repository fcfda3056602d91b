using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers.Results
{
    /// <summary>
    /// Result of a popup controller: IsSubmitted is true for the submit button and false for close.
    /// </summary>
    public class PopupControllerResult : ControllerResultBase
    {
        public bool IsSubmitted { get; }

        public PopupControllerResult(ControllerBase controller, bool isSubmitted) : base(controller)
        {
            IsSubmitted = isSubmitted;
        }
    }
}
