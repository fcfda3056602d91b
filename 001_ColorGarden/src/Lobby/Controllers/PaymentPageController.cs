using Game.Scripts.Model;
using Infra.Controllers.Core;
using Zenject;

namespace ColorGarden.Lobby.Controllers
{
    /// <summary>
    /// Opens the store (the VIP store for subscribers) with the trigger given as argument and
    /// completes when the store closes.
    /// </summary>
    public class PaymentPageController : ControllerWithResultBase
    {
        private readonly IPurchaseStoreUI _purchaseStore;
        private readonly IUserModel _userModel;
        private string _triggeredBy;

        public PaymentPageController(
            [Inject(Id = "PurchaseStore")] IPurchaseStoreUI purchaseStore,
            [Inject(Id = "PurchaseVIPStore")] IPurchaseStoreUI purchaseVipStore,
            IUserModel userModel,
            ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _userModel = userModel;
            // The same choice MainUI.OpenStore makes, so the store listened to is the one opened.
            _purchaseStore = userModel.IsVIPSubscribed ? purchaseVipStore : purchaseStore;
        }

        protected override void SetArg(object arg)
        {
            _triggeredBy = arg as string;
        }

        protected override void OnStart()
        {
            MainUI.instance.OpenStore(_triggeredBy);
            AnalyticsManager.SendPurchaseStorePopupEvent(AnalyticsPurchaseStorePopupAction.Open,
                _userModel.IsVIPSubscribed ? PurchaseStoreType.VipStore : PurchaseStoreType.RegularStore, _triggeredBy);
        }

        protected override void AddEventHandlers()
        {
            _purchaseStore.Closed += PurchaseStoreOnClosed;
        }

        protected override void RemoveEventHandlers()
        {
            _purchaseStore.Closed -= PurchaseStoreOnClosed;
        }

        private void PurchaseStoreOnClosed()
        {
            Complete(new ControllerResultBase(this));
        }
    }
}
