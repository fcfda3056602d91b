/*
 * Coin variant of the reward-video collect popup, bound to the "CoinsFromRV" popup; its argument
 * must be a boxed float, shown as text, so 12.5f displays as "12.5".
 */
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Infra.Controllers.Core;
using Zenject;

namespace ColorGarden.Lobby.Controllers
{
    public class CollectCoinsFromRVPopupController : CollectItemsFromRVPopupController
    {
        public CollectCoinsFromRVPopupController(
            [Inject(Id = "CoinsFromRV")] ICollectItemsFromRVPopup popup,
            ControllerFactory controllerFactory) : base(popup, controllerFactory)
        {
        }

        protected override void SetArg(object arg)
        {
            _amountTextArg = ((float) arg).ToString();
        }
    }
}
