using Infra.AtoB;
using Infra.Controllers.Core;

namespace ColorGarden.Lobby.Controllers.Results
{
    /// <summary>
    /// Popup result that also carries the popup's point, where the reward fly animation starts.
    /// </summary>
    public class RVPopupControllerResult : PopupControllerResult
    {
        public BesierPointInput Point { get; }

        public RVPopupControllerResult(BesierPointInput point, ControllerBase controller, bool isSubmitted)
            : base(controller, isSubmitted)
        {
            Point = point;
        }
    }
}
