/*
 * Energy variant of the reward-video collect popup, bound to the "EnergyFromRV" popup; its
 * argument must be a boxed int, so 5 displays as "5" and any other boxed type throws on unboxing.
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Infra.Controllers.Core;
using Zenject;

namespace ColorGarden.Lobby.Controllers
{
    public class CollectEnergyFromRVPopupController : CollectItemsFromRVPopupController
    {
        public CollectEnergyFromRVPopupController(
            [Inject(Id = "EnergyFromRV")]ICollectItemsFromRVPopup popup,
            ControllerFactory controllerFactory) : base(popup, controllerFactory)
        {
        }

        protected override void SetArg(object arg)
        {
            _amountTextArg = ((int) arg).ToString();
        }
    }
}
