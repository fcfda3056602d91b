/*
 * Registers the game scene's objects with the Zenject container, so GameSceneEntryPoint and the
 * controllers can be injected. InstallBindings binds models, session, storage, economy and reward
 * services as single instances, and the startup services under both their own types and their
 * interfaces. It adds the communication stack through BindCommunication and the inspector-assigned
 * popups, stores and button under string ids. Each view contract goes through BindView, which
 * searches the active scene.
 */
using System.Linq;
using ApiCommunication.API.Infra;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Http;
using ApiCommunication.Network;
using Assets.Scripts;
using ColorGarden.Api;
using ColorGarden.Authentication.Api;
using ColorGarden.Communication;
using ColorGarden.Communication.Authentication.Android;
using ColorGarden.Communication.Authentication.Ios;
using ColorGarden.Communication.Authentication.Login;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Communication.RequestConveyor;
using ColorGarden.Initialization.Service;
using ColorGarden.Initialization.Service.LaunchDate;
using ColorGarden.Load.View;
using ColorGarden.Lobby.Views;
using ColorGarden.Lobby.Views.Popups;
using ColorGarden.Player;
using ColorGarden.TileBuilder;
using ColorGarden.VideoReward;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Game;
using Game.Scripts.Game.CustomViews;
using Game.Scripts.Game.Popups;
using Game.Scripts.Model;
using Game.Scripts.UI;
using Game.Scripts.UI.Game;
using Game.Scripts.UI.GameTopPanel;
using Infra.AdVideoReward;
using Infra.AudioManager;
using Infra.Communication;
using Infra.Communication.Strategy;
using Infra.Controllers.Core;
using Infra.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace ColorGarden
{
    /// <summary>
    /// Binds the game scene: models, session, storage, startup services, controllers' factory, the
    /// economy, and the scene's views under the interfaces and ids the game injects.
    /// </summary>
    public class GameSceneInstaller : MonoInstaller
    {
        /// <summary>
        /// Assigned in the inspector; the two popups and the two stores share a type, so only the
        /// ids used below tell them apart.
        /// </summary>
        [SerializeField] private CollectItemsFromRVPopup _coinsFromRVPopup;
        [SerializeField] private CollectItemsFromRVPopup _energyFromRVPopup;
        [SerializeField] private PurchaseStoreUI _purchaseStore;
        [SerializeField] private PurchaseStoreUI _purchaseVipStore;
        [SerializeField] private Button _vipButton;

        public override void InstallBindings()
        {
            // AsSingle gives every injection of a contract in this container the same instance, so
            // model and session state is shared by all its users.
            Container.Bind<IGameModel>().To<GameModel>().AsSingle();
            Container.Bind<IUserModel>().To<UserModel>().AsSingle();
            // GameSceneEntryPoint reads UserSession from this shared instance to tell whether the
            // install is new.
            Container.Bind<GameSession>().AsSingle();
            Container.Bind<ILocalStorage>().To<PlayerPrefsLocalStorage>().AsSingle();
            // GameSceneEntryPoint creates GameRootController through this factory.
            Container.Bind<ControllerFactory>().AsSingle();
            Container.Bind<EconomyController>().AsSingle();
            Container.Bind<OfflineGameWealthEconomyController>().AsSingle();
            Container.Bind<IVideoRewardService>().To<VideoRewardService>().AsSingle();
            Container.Bind<CoinsVideoReward>().AsSingle();
            Container.Bind<EnergyVideoReward>().AsSingle();
            Container.Bind<InterstitialVideoReward>().AsSingle();

            // GameSceneEntryPoint takes these services by their concrete types, so each is bound
            // to itself as well as to its interfaces, with one instance serving both.
            Container.BindInterfacesAndSelfTo<RestoreUserSessionService>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertisingIdProviderService>().AsSingle();
            Container.BindInterfacesAndSelfTo<LaunchDateService>().AsSingle();
            Container.BindInterfacesAndSelfTo<ProxyService>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnalyticsInitializeService>().AsSingle();
            Container.BindInterfacesAndSelfTo<AppsFlyerService>().AsSingle();
            BindCommunication();

            // A consumer must ask for the same id string, or this binding does not match its
            // dependency.
            Container.Bind<ICollectItemsFromRVPopup>().WithId("CoinsFromRV").FromInstance(_coinsFromRVPopup);
            Container.Bind<ICollectItemsFromRVPopup>().WithId("EnergyFromRV").FromInstance(_energyFromRVPopup);
            Container.Bind<IPurchaseStoreUI>().WithId("PurchaseStore").FromInstance(_purchaseStore);
            Container.Bind<IPurchaseStoreUI>().WithId("PurchaseVIPStore").FromInstance(_purchaseVipStore);
            Container.Bind<Button>().WithId("VipButton").FromInstance(_vipButton);

            // Each view is looked up in the scene during installation, so the scene must already
            // hold an object implementing the contract, active or not.
            BindView<ITermsPopup>();
            BindView<ITopPanelView>();
            BindView<IWorldNavigationBarView>();
            BindView<IGalleryView>();
            BindView<IBottomPanelView>();
            BindView<ICoinsView>();
            BindView<IBlockBoxView>();
            BindView<IDebugPanelView>();
            BindView<ISettingsPopup>();
            BindView<IGameLogicView>();
            BindView<IGameManager>();
            BindView<IGameUIManager>();
            BindView<IPanner>();
            BindView<ITileImageProvider>();
            BindView<IPopupManager>();
            BindView<ILoadingScreenView>();
            BindView<ISpentEnergyForColorTilePopup>();
            BindView<IOutOfEnergyPopup>();
            BindView<IMapUnlockAnimatedPopup>();
            BindView<IMapUnlockPopup>();
            BindView<IMapUnlockEffect>();
            BindView<IVipPopupView>();
            BindView<ICheatPopup>();
            BindView<ICollectHarvestingPopup>();
            BindView<ITileProgressView>();
            BindView<ITileBackButtonView>();
            BindView<ITileBackButtonTutorial>();
            BindView<IBlockSelector>();
            BindView<IBlockSelectorTutorial>();
            BindView<IShareTileButton>();
            BindView<IPhotoshootHelper>();
            BindView<IOutOfCoinsPopup>();
            BindView<IRateGameView>();
            // IAudioManager resolves to a scene component, such as a SoundManager, found the same
            // way as the views.
            BindView<IAudioManager>();
            BindView<IViewAudioManager>();
            BindView<IResetPositionButtonView>();
        }

        /// <summary>
        /// The request pipeline, authentication and player data, with the registration of the
        /// platform the game runs on. The expired-session step gets its login executor once the
        /// scene is injected, since login itself sends requests through the conveyor.
        /// </summary>
        private void BindCommunication()
        {
            // ClientHttpSettings.Default supplies both the HTTP timeout ApiRequestManager uses and
            // the delay RepeatRequestConveyorStep waits before repeating.
            Container.Bind<IClientHttpSettings>().FromInstance(ClientHttpSettings.Default);
            // ApiRequestManager reads its proxy from this single provider each time it needs a
            // client.
            Container.Bind<ProxyInfoProvider>().AsSingle();
            Container.Bind<ApiRequestManager>().AsSingle();
            Container.Bind<RepeatRequestConveyorStep>().AsSingle();
            Container.Bind<EnableCommunicationConveyorStep>().AsSingle();
            // Single, so the instance whose login executor GameSceneEntryPoint sets is the one
            // every other injection of this type receives.
            Container.Bind<ExpiredSessionTokenRequestConveyorStep>().AsSingle();
            Container.Bind<IApiUriResolver>().To<UriResolver>().AsSingle();
            Container.Bind<IRequestConveyor>().To<Requester>().AsSingle();
            Container.Bind<IAdvertisingIdProvider>().To<AdvertisingIdProvider>().AsSingle();
            Container.Bind<IAuthenticationApi>().To<AuthenticationApi>().AsSingle();
            Container.Bind<ILoginService>().To<LoginService>().AsSingle();
            Container.Bind<IPlayerDataApi>().To<PlayerDataApi>().AsSingle();
            Container.Bind<IUserDataService>().To<UserDataService>().AsSingle();
            Container.Bind<IExecutionStrategies>().To<ExecutionStrategies>().AsSingle();
            // Only an iPhone player gets the vendor-id registration; every other platform, the
            // editor included, gets the Android device-id and serial-number registration.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Container.Bind<IVendorIdProvider>().To<VendorIdProvider>().AsSingle();
                Container.Bind<AppleRegisterRequestFactory>().AsSingle();
                Container.Bind<IStandaloneRegistrationServiceApi>().To<StandaloneIosRegistrationServiceApi>().AsSingle();
            }
            else
            {
                Container.Bind<IAndroidDeviceIdProvider>().To<AndroidDeviceIdProvider>().AsSingle();
                Container.Bind<IAndroidSerialNumberProvider>().To<AndroidSerialNumberProvider>().AsSingle();
                Container.Bind<AndroidRegisterRequestFactory>().AsSingle();
                Container.Bind<IStandaloneRegistrationServiceApi>().To<StandaloneAndroidRegistrationServiceApi>().AsSingle();
            }
        }

        /// <summary>
        /// Binds the contract to the scene's one view that implements it, inactive views included.
        /// </summary>
        private void BindView<TContract>()
        {
            // Roots are searched in scene order, and GetComponentInChildren with true also finds
            // inactive objects; the first match is bound and any later one is ignored. With no
            // match, First throws InvalidOperationException and installation fails.
            TContract view = SceneManager.GetActiveScene().GetRootGameObjects()
                .Select(root => root.GetComponentInChildren<TContract>(true))
                .First(found => found != null);
            // The found component itself is bound, so the contract resolves to the scene's
            // existing object rather than a new one.
            Container.Bind<TContract>().FromInstance(view);
        }
    }
}
