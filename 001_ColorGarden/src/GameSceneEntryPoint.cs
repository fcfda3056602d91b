using System.Threading;
using ColorGarden.Communication.Authentication.Login;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Communication.RequestConveyor;
using ColorGarden.Initialization.Service;
using ColorGarden.Initialization.Service.LaunchDate;
using ColorGarden.Load.View;
using Infra.Communication;
using Infra.Controllers.Core;
using Infra.Core;
using UnityEngine;
using Zenject;

namespace ColorGarden
{
    /// <summary>
    /// Starts the game scene: initializes the startup services in order, shows the terms popup and,
    /// once the player approves, starts the root flow that shows the lobby.
    /// </summary>
    public class GameSceneEntryPoint : MonoBehaviour
    {
        private readonly CancellationTokenSource _stopSource = new CancellationTokenSource();

        private IService[] _services;
        private ITermsPopup _termsPopup;
        private ControllerFactory _controllerFactory;
        private GameRootController _rootController;

        [Inject]
        private void Construct(
            RestoreUserSessionService restoreUserSessionService,
            AdvertisingIdProviderService advertisingIdProviderService,
            LaunchDateService launchDateService,
            ProxyService proxyService,
            AnalyticsInitializeService analyticsInitializeService,
            AppsFlyerService appsFlyerService,
            ExpiredSessionTokenRequestConveyorStep expiredSessionTokenStep,
            ILoginService loginService,
            ITermsPopup termsPopup,
            ControllerFactory controllerFactory)
        {
            _services = new IService[]
            {
                restoreUserSessionService, advertisingIdProviderService, launchDateService, proxyService,
                analyticsInitializeService, appsFlyerService
            };
            // Login sends its requests through the conveyor that holds this step, so the step gets
            // its executor here rather than through its constructor.
            expiredSessionTokenStep.SetLoginExecutor(loginService);
            _termsPopup = termsPopup;
            _controllerFactory = controllerFactory;
        }

        private async void Start()
        {
            foreach (IService service in _services)
            {
                await service.Initialize(_stopSource.Token);
            }

            _termsPopup.OnApproved += OnTermsApproved;
            _termsPopup.SetActive(true);
        }

        private void OnTermsApproved()
        {
            _rootController = _controllerFactory.Create<GameRootController>();
            _rootController.Start();
        }

        private void OnDestroy()
        {
            _stopSource.Cancel();
            _rootController?.Stop();
        }
    }
}
