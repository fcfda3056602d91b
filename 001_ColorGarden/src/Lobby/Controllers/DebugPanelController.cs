/*
 * Drives the lobby's developer panel. Start attaches its handlers, then shows the panel with its
 * expanded part as last left. Stop first stops any cheat popup it opened, then detaches the
 * handlers and hides the panel. Button presses go straight to the game's static instances and
 * models: they flip ad delivery, reload the scene without saved progress, raise coins and energy
 * through the top panel, flip VIP and forward the proxy address.
 */
using System.Net;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden.Initialization.Service;
using ColorGarden.Lobby.Controllers.Results;
using Game.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using UnityEngine.SceneManagement;

namespace ColorGarden.Lobby.Controllers
{
    /// <summary>
    /// Wires the developer panel: each button does what its name says through the game's own
    /// calls, Exp opens the cheat popup, and the proxy address goes to the proxy service.
    /// </summary>
    public class DebugPanelController : ControllerBase
    {
        /// <summary>
        /// Added to the paid coin count on each Coins press.
        /// </summary>
        private const int DebugCoins = 1000;
        /// <summary>
        /// Added to the current block energy on each Energy press.
        /// </summary>
        private const int DebugEnergy = 10;

        private readonly IDebugPanelView _debugPanel;
        private readonly ITopPanelView _topPanelView;
        private readonly IProxyService _proxyService;
        private readonly IUserModel _userModel;
        private readonly IGameModel _gameModel;
        private readonly GameResourcesConfig _gameResourcesConfig;
        /// <summary>
        /// Whether the panel's expanded part is shown; starts false and is flipped only by the
        /// Debug button.
        /// </summary>
        private bool _isPanelActive;

        public DebugPanelController(
            IDebugPanelView debugPanel,
            ITopPanelView topPanelView,
            IProxyService proxyService,
            IUserModel userModel,
            IGameModel gameModel,
            GameResourcesConfig gameResourcesConfig,
            ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _debugPanel = debugPanel;
            _topPanelView = topPanelView;
            _proxyService = proxyService;
            _userModel = userModel;
            _gameModel = gameModel;
            _gameResourcesConfig = gameResourcesConfig;
        }

        protected override void OnStart()
        {
            // Start calls AddEventHandlers before OnStart, so the handlers are attached before the
            // panel shows.
            _debugPanel.SetActive(true);
            _debugPanel.SetPanelActive(_isPanelActive);
        }

        protected override void OnStop()
        {
            // Runs after any cheat popup child has been stopped and after RemoveEventHandlers.
            _debugPanel.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            // The stored address is shown before the change handler is attached, so showing it
            // does not write it back.
            _debugPanel.SetProxyIp(_proxyService.Ip);
            _debugPanel.OnDebugButtonClicked += DebugPanelOnDebugButtonClicked;
            _debugPanel.OnAdsButtonClicked += DebugPanelOnAdsButtonClicked;
            _debugPanel.OnResetButtonClicked += DebugPanelOnResetButtonClicked;
            _debugPanel.OnCoinsButtonClicked += DebugPanelOnCoinsButtonClicked;
            _debugPanel.OnEnergyButtonClicked += DebugPanelOnEnergyButtonClicked;
            _debugPanel.OnVipButtonClicked += DebugPanelOnVipButtonClicked;
            _debugPanel.OnExpButtonClicked += DebugPanelOnExpButtonClicked;
            _debugPanel.OnProxyStateChanged += DebugPanelOnProxyStateChanged;
        }

        /// <summary>
        /// Must mirror AddEventHandlers; a handler left attached would keep acting on the panel
        /// after the controller stops.
        /// </summary>
        protected override void RemoveEventHandlers()
        {
            _debugPanel.OnDebugButtonClicked -= DebugPanelOnDebugButtonClicked;
            _debugPanel.OnAdsButtonClicked -= DebugPanelOnAdsButtonClicked;
            _debugPanel.OnResetButtonClicked -= DebugPanelOnResetButtonClicked;
            _debugPanel.OnCoinsButtonClicked -= DebugPanelOnCoinsButtonClicked;
            _debugPanel.OnEnergyButtonClicked -= DebugPanelOnEnergyButtonClicked;
            _debugPanel.OnVipButtonClicked -= DebugPanelOnVipButtonClicked;
            _debugPanel.OnExpButtonClicked -= DebugPanelOnExpButtonClicked;
            _debugPanel.OnProxyStateChanged -= DebugPanelOnProxyStateChanged;
        }

        private void DebugPanelOnDebugButtonClicked()
        {
            // The field and the panel are kept in step, so OnStart reapplies the latest state.
            _isPanelActive = !_isPanelActive;
            _debugPanel.SetPanelActive(_isPanelActive);
        }

        private void DebugPanelOnAdsButtonClicked()
        {
            // IronSourceManager.instance must exist here. With Deliver off,
            // VideoRewardService.ShowVideo returns false without playing anything.
            IronSourceManager.instance.Deliver = !IronSourceManager.instance.Deliver;
            _debugPanel.AdsButtonText = IronSourceManager.instance.Deliver ? "Ads On" : "Ads Off";
        }

        /// <summary>
        /// Starts over as a first launch: no progress is saved and the scene is loaded again. The top
        /// panel stops first, so the old scene's last frame does not stamp its dates into the new
        /// progress.
        /// </summary>
        private void DebugPanelOnResetButtonClicked()
        {
            _topPanelView.SetActive(false);
            _gameModel.SetUserData(null);
            // Reloads the active scene by its build index, so the same scene starts again.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        private void DebugPanelOnCoinsButtonClicked()
        {
            // Computed from GameManager's paid coins, not from what the top panel shows; for
            // example, 250 paid coins become 1250.
            _topPanelView.UpdateCoinsAmount(GameManager.instance.GetPaidCoinsAmount() + DebugCoins);
        }

        private void DebugPanelOnEnergyButtonClicked()
        {
            // Passes the new total rather than an increment, so an energy of 3 becomes 13.
            _topPanelView.UpdateEnergyAmount(GameManager.instance.GetBlockEnergy().Amount + DebugEnergy,
                BlockEnergyType.Package, "Debug");
        }

        private void DebugPanelOnVipButtonClicked()
        {
            // Sets the opposite of what the user model reports, so each press toggles VIP.
            GameManager.instance.SetSubscription(!_userModel.IsVIPSubscribed);
        }

        /// <summary>
        /// The popup is added as a child, so stopping this controller stops it first; the awaited
        /// result is not used.
        /// </summary>
        private async void DebugPanelOnExpButtonClicked()
        {
            await this.CreateAndAddController<CheatPopupController, PopupControllerResult>(_gameResourcesConfig);
        }

        private void DebugPanelOnProxyStateChanged(bool isEnabled, IPAddress address)
        {
            // Disabling sends an empty string, so the address is read only while the proxy is
            // being enabled.
            _proxyService.EnableProxy(isEnabled, isEnabled ? address.ToString() : string.Empty);
        }
    }
}
