using System.Threading;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using ColorGarden.Communication.Authentication.Login;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Communication.RequestConveyor;
using ColorGarden.Dto.PlayerData;
using ColorGarden.Initialization.Service;
using ColorGarden.Initialization.Service.LaunchDate;
using ColorGarden.Load.View;
using ColorGarden.Player;
using Game.Scripts.Model;
using Infra.Communication;
using Infra.Controllers.Core;
using Infra.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace ColorGarden
{
    /// <summary>
    /// Starts the game scene: initializes the startup services in order, shows the terms popup until
    /// the player approves them and then starts the root flow that shows the lobby.
    /// </summary>
    public class GameSceneEntryPoint : MonoBehaviour
    {
        private const string TermsApprovedKey = "TermsApproved";

        private readonly CancellationTokenSource _stopSource = new CancellationTokenSource();

        private IService[] _services;
        private IService _analytics;
        private ITermsPopup _termsPopup;
        private ControllerFactory _controllerFactory;
        private GameRootController _rootController;
        private IUserDataService _userDataService;
        private IGameModel _gameModel;
        private GameSession _gameSession;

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
            ControllerFactory controllerFactory,
            IUserDataService userDataService,
            IGameModel gameModel,
            GameSession gameSession)
        {
            _services = new IService[]
            {
                restoreUserSessionService, advertisingIdProviderService, launchDateService, proxyService,
                appsFlyerService
            };
            _analytics = analyticsInitializeService;
            // Login sends its requests through the conveyor that holds this step, so the step gets
            // its executor here rather than through its constructor.
            expiredSessionTokenStep.SetLoginExecutor(loginService);
            _termsPopup = termsPopup;
            _controllerFactory = controllerFactory;
            _userDataService = userDataService;
            _gameModel = gameModel;
            _gameSession = gameSession;
        }

        /// <summary>
        /// Analytics starts before any script's Start, so the events sent at startup carry this
        /// session's numbers.
        /// </summary>
        private void Awake()
        {
            _analytics.Initialize(_stopSource.Token);
        }

        private async void Start()
        {
            foreach (IService service in _services)
            {
                await service.Initialize(_stopSource.Token);
            }
            if (await RestoreServerProgress())
            {
                return;
            }
            if (PlayerPrefs.GetInt(TermsApprovedKey, 0) == 1)
            {
                StartRootFlow();
                return;
            }

            _termsPopup.OnApproved += OnTermsApproved;
            _termsPopup.SetActive(true);
        }

        /// <summary>
        /// Fetches the progress kept on the game server, logging in first when needed. On a first
        /// launch of a new install (no saved session yet) the server's copy of this device's
        /// account replaces the new one and the scene starts again on it; true then. A first launch
        /// that kept its session, after the debug reset, starts over. Without an answer from the
        /// server the game goes on with the local progress.
        /// </summary>
        private async Task<bool> RestoreServerProgress()
        {
            bool newInstall = _gameSession.UserSession == null;
            try
            {
                PlayerDataResponse saved = await _userDataService.GetUserData(_stopSource.Token);
                if (saved?.userData != null && PlayerProgression.FirstLaunch && newInstall)
                {
                    _gameModel.SetUserData(saved.userData);
                    PlayerProgression.FirstLaunch = false;
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                    return true;
                }
            }
            catch (NoResponseException)
            {
            }

            return false;
        }

        private void OnTermsApproved()
        {
            PlayerPrefs.SetInt(TermsApprovedKey, 1);
            AnalyticsManager.SendAcceptGDPREvent();
            StartRootFlow();
        }

        private void StartRootFlow()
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
