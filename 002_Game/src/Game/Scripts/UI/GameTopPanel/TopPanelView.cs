/*
 * Runs the top game panel, which shows coins, energy, stars and map-lock state. Start works out
 * the energy cap and rate, which depend on VIP status. It then applies offline gains and first-run
 * grants, and subscribes to the economy controller. After that, Update advances that controller
 * each frame, and its reward and timer callbacks drive the coin and energy views. Stored values
 * live in GameManager: methods here usually write there first and then refresh the views from what
 * it holds. Tile clicks go through TryGoToTile, which raises events for the VIP popup, tile access
 * or the energy-spend popup.
 */
using System;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using AudioManager;
using Core.HyperEngine.Scripts.Engine;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using Game.Scripts.Game;
using Game.Scripts.Model;
using Infra.AtoB;
using Infra.AudioManager;
using UnityEngine;
using Zenject;

namespace Game.Scripts.UI.GameTopPanel
{
    public class TopPanelView : MonoSingleton<TopPanelView>,
        ITopPanelView, 
        IViewAudioRequester,
        IVipPopupEvent
    {
        #region Injects
        
        [Inject] private IBlockBoxView _blockBoxView;
        [Inject] private ICoinsView _coinsView;
        [Inject] private IWorldNavigationBarView _worldNavigationBarView;
        [Inject] private IUserModel _userModel;
        [Inject] private IGameModel _gameModel;
        [Inject] private EconomyController _economyController;
        [Inject] private OfflineGameWealthEconomyController _offlineGameWealthEconomyController;

        #endregion
        
        #region Serialize fields
        
        [SerializeField] private GameResourcesConfig _gameResourcesConfig;
        [SerializeField] private VipSubscriptionConfig _vipSubscriptionConfig;
        
        [Header("Game resources views")]
        [SerializeField] private StarsView _starsView;
        /// <summary>
        /// Shown or hidden through ShowCurrencyBar.
        /// </summary>
        [SerializeField] private UIAppearance _currencyAppearance;
        /// <summary>
        /// ShowLockMapView chooses between this view and the gallery one by the navigation bar's
        /// gallery mode, so at most one of them is active.
        /// </summary>
        [SerializeField] private LockMapView _lockMapView;
        [SerializeField] private LockMapView _galleryLockMapView;
        /// <summary>
        /// Start of the reward fly path; PrepareDataToAnimate picks the coin finish point for coin
        /// rewards and the energy finish point for every other reward type.
        /// </summary>
        [SerializeField] private BesierPointInput _startAnimationPoint;
        [SerializeField] private BesierPointInput _finishCoinAnimationPoint;
        [SerializeField] private BesierPointInput _finishEnergyAnimationPoint;
        [SerializeField] private MotionPresetScriptable _flyingMotionPreset;

        #endregion
        
        #region Events
         
        /// <summary>
        /// The bool says whether energy should be spent to open the tile; TryGoToTile passes false
        /// for tiles already bought by energy.
        /// </summary>
        public event Action<Vector2Int, bool> AttemptTileAccess;
        public event Action<string> VipPopupShown;
        public event Action<Vector2Int> OpenTilePopup;
        public event Action<string> OpenMapUnlockAnimationPopup;
        public event Action<AtoBDataExtended> TestAnimation;
        
        #endregion
        
        #region Private fields

        private LockMapView _currentLockMapView;
        /// <summary>
        /// Set only at the end of Start, so Update advances no economy timers until the controller
        /// is initialized and every handler is subscribed.
        /// </summary>
        private bool _isConfigsInitialized;
        
        #endregion

        #region Properties
        
        /// <summary>
        /// Write-only; the value is forwarded to the block box and coins child views and is not
        /// kept here.
        /// </summary>
        public IViewAudioManager ViewAudioManager
        {
            set
            {
                _blockBoxView.ViewAudioManager = value;
                _coinsView.ViewAudioManager = value;
            }
        }
        /// <summary>
        /// Set by CheckIsNextWorldAvailable to the first world that has enough stars but is still
        /// locked, or to the default when none qualifies.
        /// </summary>
        public WorldState NextUnlockWorld { get; private set; }
        /// <summary>
        /// Computed in InitializeGameResourcesConfigs; it stays 0 until then, so any stored energy
        /// counts as at cap before Start runs.
        /// </summary>
        public int MaxEnergyAmount { get; private set; }
        public int EnergyPerDuration { get; private set; }
        public string BlockBoxTimerValue => _blockBoxView.TimeValue;
        public RectTransform CollectButton => _coinsView.CollectButton;
        public EconomyController EconomyController => _economyController;
        public BesierPointInput CoinsBesierPoint => _coinsView.Point;
        public BesierPointInput BlockBoxBesierPoint => _blockBoxView.Point;
        public GameResourcesConfig GameResourcesConfig => _gameResourcesConfig;
        /// <summary>
        /// LastAccumulationCoinsDate holds the next collect time, not the last one, because it is
        /// always pushed HarvestingCoinsUpdateUIPeriod hours ahead. The bonus is therefore ready
        /// once that time has passed, or on a first launch whatever the date.
        /// </summary>
        public bool IsCoinsBonusReadyToCollect => 
            GameManager.instance.GetPaidCoins().LastAccumulationCoinsDate <= DateTime.Now || 
            PlayerProgression.FirstLaunch;
        private bool IsEnergyEqualOrMoreThenCap => GameManager.instance.GetBlockEnergy().Amount >= MaxEnergyAmount;

        #endregion

        #region MonoBehaviour callbacks

        /// <summary>
        /// Configs come first because the first-launch energy grant and the view refresh compare
        /// against MaxEnergyAmount. Offline gains are added before the views read amounts, and the
        /// controller gets the stored dates before its events are wired up.
        /// </summary>
        private void Start()
        {
            InitializeGameResourcesConfigs();
            
            _offlineGameWealthEconomyController.CalculateAddedOfflineGameResources();
            InitNewUserSetup();
            InitializeFirstLaunchBlockEnergyAmount();
            UdpateResourcesView();

            TileManager.instance.TileClicked += HandleOnTileClicked;

            _economyController.Inizialize(GameManager.instance.GetPaidCoins().LastAccumulationCoinsDate,
                GameManager.instance.GetBlockEnergy().UpdateDate);
            _economyController.RewardCoins += OnCoinsRewarded;
            _economyController.RewardEnergy += OnEnergyRewarded;
            _economyController.EnergyTimerTick += OnEnergyTimerTick;
            _economyController.HarvestingTimerTick += OnHarvestingTimerTick;
            // Passes the energy update date again after the offline and first-launch steps above,
            // which may have rewritten it in GameManager.
            _economyController.SetEnergyUpdateDate(GameManager.instance.GetBlockEnergy().UpdateDate);

            _isConfigsInitialized = true;
        }

        /// <summary>
        /// Recomputes offline earnings and pushes the stored harvesting and energy dates back into
        /// the controller, so its timers resume from persisted values before the views are
        /// refreshed.
        /// </summary>
        public void SyncOfflineEconomic()
        {
            _offlineGameWealthEconomyController.CalculateAddedOfflineGameResources();
            _economyController.SetHarvestingUpdateDate(GameManager.instance.GetPaidCoins().LastAccumulationCoinsDate);
            _economyController.SetEnergyUpdateDate(GameManager.instance.GetBlockEnergy().UpdateDate);

            UdpateResourcesView();
        }

        private void UdpateResourcesView()
        {
            InitializeBlockEnergyTimer();
            InitializeCoinsPerMin();
            InitializeCoinsAmount();
        }

        /// <summary>
        /// Energy ticks only while below the cap, so the refill timer stays stopped when energy is
        /// full; harvesting always ticks. The ready-to-collect state is recomputed every frame from
        /// the stored date.
        /// </summary>
        private void Update()
        {
            if (_isConfigsInitialized)
            {
                if (!IsEnergyEqualOrMoreThenCap)
                {
                    _economyController.UpdateEnergy(Time.deltaTime);
                }

                _economyController.UpdateHarvesting(Time.deltaTime);
                
                _coinsView.SetReadyToCollect(IsCoinsBonusReadyToCollect);
            }
        }

        public void SetActive(bool value) => gameObject.SetActive(value);

        #endregion

        #region Private methods

        /// <summary>
        /// On the first run, pushes the next coin collect time HarvestingCoinsUpdateUIPeriod hours
        /// ahead and grants the starting coins through both the store and the view.
        /// </summary>
        private void InitNewUserSetup()
        {
            if (!GameManager.instance.GetGameWealth().IsFirstRun()) return;

            GameManager.instance.UpdateLastAccumulationCoinsDate(
                DateTime.Now.AddHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod));
            UpdateCoinsAmount(_gameResourcesConfig.StartCoinsForNewUsers);
        }

        /// <summary>
        /// The VIP multiplier scales both the cap and the refill rate; for example, a cap of 10
        /// with a multiplier of 2 gives 20. It is called again after VIP packs are granted, so a
        /// new subscription raises the cap.
        /// </summary>
        private void InitializeGameResourcesConfigs()
        {
            MaxEnergyAmount = _userModel.IsVIPSubscribed
                ? _gameResourcesConfig.MaxEnergyAmount * _vipSubscriptionConfig.VipEnergyPerDurationMultiplier
                : _gameResourcesConfig.MaxEnergyAmount;

            EnergyPerDuration = _userModel.IsVIPSubscribed
                ? _gameResourcesConfig.EnergyRewardPerDuration * _vipSubscriptionConfig.VipEnergyPerDurationMultiplier
                : _gameResourcesConfig.EnergyRewardPerDuration;
        }

        /// <summary>
        /// Adds the instant amount without clamping, so energy can end above the cap. The view
        /// refresh inside UpdateEnergyAmount runs against the old cap; the cap is then recomputed,
        /// and the check below uses the new one. For example, 5 stored plus 10 instant against a
        /// new cap of 20 gives 15, so the refill timer restarts for EnergyTimerPeriod hours and the
        /// controller is synced.
        /// </summary>
        public void AddVipEnergyPacksInstantly()
        {
            var updatedEnergyAmount = GameManager.instance.GetBlockEnergy().Amount + _vipSubscriptionConfig.EnergyInstantly;
            UpdateEnergyAmount(updatedEnergyAmount, BlockEnergyType.Package, "Purchase/VipPackagesInstantly");
            InitializeGameResourcesConfigs();
            if (updatedEnergyAmount >= MaxEnergyAmount)
            {
                UpdateEnergyView();
                return;
            }

            GameManager.instance.UpdateBlockEnergyTimer(DateTime.Now.AddHours(_gameResourcesConfig.EnergyTimerPeriod));
            _economyController.SetEnergyUpdateDate(GameManager.instance.GetBlockEnergy().UpdateDate);
        }

        #region Paid coins

        /// <summary>
        /// Boosting and resetting both just recompute the rate from the controller, which decides
        /// whether a boost applies.
        /// </summary>
        public void BoostCoinsPerMin()
        {
            UpdateCoinsPerTimeData();
        }

        public void ResetBoostCoinsPerMin()
        {
            UpdateCoinsPerTimeData();
        }

        private void InitializeCoinsAmount()
        {
            _coinsView.CoinAmount = GameManager.instance.GetPaidCoinsAmount();
        }

        private void InitializeCoinsPerMin()
        {
            UpdateCoinsPerTimeData();
        }
        #endregion

        #region Energy

        /// <summary>
        /// Returns whether the tile was bought by energy on every path. A VIP tile whose levels at
        /// that height are not all done, seen by a non-subscriber, only raises the VIP popup event.
        /// Otherwise a bought tile is opened without spending, and an unbought tile opens the spend
        /// popup or, when no popup is wanted, is opened with spending.
        /// </summary>
        public bool TryGoToTile(Vector2Int coords, bool shouldOpenPopup = true)
        {
            var isBoughByEnergy = _gameModel.IsTileBoughByEnergy(coords);
            var tileMapData = GameLogic.instance.GameModel.GetCurrentTileData(coords);
            var isHasSpecialLevel = !GameLogic.instance.GameModel.CurrentLevelState.AllLevelsCompleted(tileMapData.Height) &&
                                    tileMapData.IsVIP && 
                                    !_userModel.IsVIPSubscribed;

            if (isHasSpecialLevel)
            {
                VipPopupShown?.Invoke("点击特殊关卡");
                return isBoughByEnergy;
            }
            
            if (isBoughByEnergy)
            {
                AttemptAcquireTileAccess(coords, false);
            }
            else if (shouldOpenPopup)
            {
                OpenSpentEnergeForColorTilePopup(coords);
            }
            else
            {
                AttemptAcquireTileAccess(coords, true);
            }

            return isBoughByEnergy;
        }

        private void OpenSpentEnergeForColorTilePopup(Vector2Int coords)
        {
            OpenTilePopup?.Invoke(coords);
        }

        #endregion

        public void ShowCurrencyBar(bool show)
        {
            _currencyAppearance.Show(show, true);
        }

        private void BonusIsReadyToCollect()
        {
            _coinsView.SetReadyToCollect(IsCoinsBonusReadyToCollect);
            TileManager.instance.CheckHarvestingPins();
        }

        /// <summary>
        /// Only raises the event; any energy deduction is up to its subscribers.
        /// </summary>
        public void AttemptAcquireTileAccess(Vector2Int coords, bool spendEnergy)
        {
            AttemptTileAccess?.Invoke(coords, spendEnergy);
        }

        /// <summary>
        /// First launch only. Stores the starting energy without clamping, then clears the timer
        /// with DateTime.MinValue when that amount equals the cap exactly, or otherwise starts a
        /// timer of EnergyTimerPeriod hours. MinValue is also the at-cap marker that
        /// UpdateEnergyAmountView writes.
        /// </summary>
        private void InitializeFirstLaunchBlockEnergyAmount()
        {
            if (!PlayerProgression.FirstLaunch) return;

            GameManager.instance.UpdateBlockEnergyAmount(_gameResourcesConfig.StartEnergy, BlockEnergyType.Package, "Initialize First Launch Block Energy Amount", false);
            GameManager.instance.UpdateBlockEnergyTimer(GameManager.instance.GetBlockEnergy().Amount == MaxEnergyAmount
                ? DateTime.MinValue
                : DateTime.Now.AddHours(_gameResourcesConfig.EnergyTimerPeriod));
        }

        private void InitializeBlockEnergyTimer()
        {
            UpdateEnergyView();
        }

        /// <summary>
        /// Draggables that are not tiles are ignored; clicks always use the default popup path of
        /// TryGoToTile.
        /// </summary>
        private void HandleOnTileClicked(DraggbleObject worldTile)
        {
            var tileView = worldTile as TileView;

            if (tileView == null) return;

            TryGoToTile(tileView.Placement);
        }

        public void UpdateCoinsAmount(double coinsAmount)
        {
            GameManager.instance.UpdateCoinsAmount(coinsAmount);
            UpdateCoinsAmountView(coinsAmount);
        }

        public void UpdateCoinsAmountView(double coinsAmount)
        {
            _coinsView.CoinAmount = coinsAmount;
        }

        /// <summary>
        /// The view is refreshed from the stored amount rather than the argument, so it shows
        /// whatever GameManager kept.
        /// </summary>
        public void UpdateEnergyAmount(int updatedEnergyAmount, BlockEnergyType blockEnergyType, string triggeredBy)
        {
            GameManager.instance.UpdateBlockEnergyAmount(updatedEnergyAmount, blockEnergyType, triggeredBy);
            UpdateEnergyAmountView(GameManager.instance.GetBlockEnergy().Amount);
        }

        /// <summary>
        /// The cap check reads the stored energy, not the argument. At or above the cap, the timer
        /// label is replaced by a fixed text and the stored timer is cleared to MinValue.
        /// </summary>
        public void UpdateEnergyAmountView(int updatedEnergyAmount)
        {
            if (IsEnergyEqualOrMoreThenCap)
            {
                _blockBoxView.TimeValue = "已满";
                GameManager.instance.UpdateBlockEnergyTimer(DateTime.MinValue);
            }

            _blockBoxView.BlockEnergyAmount = updatedEnergyAmount;
        }

        private void UpdateEnergyView()
        {
            UpdateEnergyAmountView(GameManager.instance.GetBlockEnergy().Amount);
        }

        /// <summary>
        /// Clamps the sum to the range 0 to MaxEnergyAmount. For example, 18 plus 5 with a cap of
        /// 20 stores 20 and clears the timer; a total still below the cap restarts a full
        /// EnergyTimerPeriod.
        /// </summary>
        private void AddBlockEnergy(int energy)
        {
            GameManager.instance.UpdateBlockEnergyAmount(
                Mathf.Clamp(GameManager.instance.GetBlockEnergy().Amount + energy, 0, MaxEnergyAmount),
                BlockEnergyType.Package, "FreeEconomy/PackagesByFreeTimerReward");

            GameManager.instance.UpdateBlockEnergyTimer(
                IsEnergyEqualOrMoreThenCap
                    ? DateTime.MinValue
                    : DateTime.Now.AddHours(_gameResourcesConfig.EnergyTimerPeriod));

            UpdateEnergyView();
        }

        /// <summary>
        /// Next-world availability is refreshed before the stars view, and the coin rate is
        /// recomputed because it is taken from the controller.
        /// </summary>
        public void SetStars(int amount)
        {
            GameUIManager.instance.IsNextWorldAvailable = CheckIsNextWorldAvailable();
            _starsView.SetStars(amount);
            UpdateCoinsPerTimeData();
        }

        #region EconomyController callback handlers

        /// <summary>
        /// Stores the reward and shows the new stored total, then clears the ready state and
        /// recomputes the rate. The next collect time is set HarvestingCoinsUpdateUIPeriod hours
        /// ahead in both the store and the controller. The tick handler is called directly so the
        /// timer shows the full period at once, and then the coins on all harvesting tiles are
        /// animated.
        /// </summary>
        public void OnCoinsRewarded(double rewardCoins)
        {
            GameManager.instance.RewardCoinsAmount(rewardCoins);
            _coinsView.CoinAmount = GameManager.instance.GetPaidCoins().Amount;
            _coinsView.SetReadyToCollect(false);
            UpdateCoinsPerTimeData();

            var newCoinRewardDate = DateTime.Now.AddHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);
            GameManager.instance.UpdateLastAccumulationCoinsDate(newCoinRewardDate);
            _economyController.SetHarvestingUpdateDate(newCoinRewardDate);

            OnHarvestingTimerTick(newCoinRewardDate - DateTime.Now);
            TileManager.instance.AnimateAllHarvestingCoins();
        }

        public void OnEnergyRewarded(int energy)
        {
            AddBlockEnergy(energy);
        }

        /// <summary>
        /// Skipped at the cap so the fixed full label set in UpdateEnergyAmountView is not
        /// overwritten.
        /// </summary>
        private void OnEnergyTimerTick(TimeSpan timeToNextEnergy)
        {
            if (!IsEnergyEqualOrMoreThenCap)
            {
                _blockBoxView.UpdateNextEnergyTimer(timeToNextEnergy);
            }
        }

        /// <summary>
        /// The same controller value is shown as the per-minute rate, stored in GameManager and
        /// used as the collect amount.
        /// </summary>
        private void UpdateCoinsPerTimeData()
        {
            var coinsPerMinWithBuildings = _economyController.CalculateRewardCoinsPerPeriod();

            _coinsView.CoinPerMin = coinsPerMinWithBuildings;
            GameManager.instance.UpdateCoinsPerMin(coinsPerMinWithBuildings);
            _coinsView.SetReadyToCollectValue(coinsPerMinWithBuildings);
        }

        /// <summary>
        /// A negative remaining time is logged and ignored. While the bonus is ready, the timer
        /// view is left as it is.
        /// </summary>
        private void OnHarvestingTimerTick(TimeSpan timeToCollectCoins)
        {
            if (timeToCollectCoins.TotalSeconds < 0)
            {
                Debug.LogError("UpdateHarvestingTickTimer : " + TimeSpanUtil.GetFormattedTime(timeToCollectCoins));
                return;
            }

            if (IsCoinsBonusReadyToCollect) return;

            _coinsView.UpdateTimerView(timeToCollectCoins);
        }
        #endregion

        /// <summary>
        /// Shows the unlock animation once: only for a map not yet unlocked, outside the gallery,
        /// with the world's required stars not above those collected. It then marks the map
        /// unlocked, saves it and sends the analytics event, so later calls return false. The popup
        /// text uses the requiredStars argument, not worldState.RequiredStars.
        /// </summary>
        private bool TryToShowUnlockMapAnimation(int availableStars, int requiredStars)
        {
            var worldState = GameLogic.instance.GameModel.GetWorldState(GameLogic.instance.GameModel.CurrentMapDescription);

            if (worldState.IsMapUnlocked || _worldNavigationBarView.IsGallery || worldState.RequiredStars > availableStars)
            {
                return false;
            }

            OpenMapUnlockAnimationPopup?.Invoke(requiredStars.ToString());
            worldState.IsMapUnlocked = true;
            _gameModel.SaveWorldState(worldState);
            AnalyticsManager.SendMapUnlockEvent(worldState.MapId);
            return true;
        }

        /// <summary>
        /// Both views are hidden first so that switching in or out of the gallery never leaves the
        /// other one visible.
        /// </summary>
        private void ShowLockMapView(int availableStars, int requiredStars)
        {
            HideLockMapViews();
            var lockMapView = _worldNavigationBarView.IsGallery ? _galleryLockMapView : _lockMapView;
            lockMapView.SetStarsAmount(availableStars, requiredStars);
            lockMapView.SetActive(true);
        }

        private void HideLockMapViews()
        {
            _lockMapView.SetActive(false);
            _galleryLockMapView.SetActive(false);
        }

        /// <summary>
        /// For example, with 30 stars required and 25 collected, no animation plays and the lock
        /// view shows 25 of 30. Once enough stars exist, the animation plays or the map is already
        /// unlocked, so the lock views are hidden and next-world availability is refreshed.
        /// </summary>
        public void HandleLockedMap()
        {
            var isAnimationSHown = TryToShowUnlockMapAnimation(GameManager.instance.StarsCollected, GameLogic.instance.GameModel.CurrentMapData.RequiredStarsAmount);

            if (GameLogic.instance.GameModel.CurrentMapData.RequiredStarsAmount > GameManager.instance.StarsCollected && !isAnimationSHown)
            {
                ShowLockMapView(GameManager.instance.StarsCollected, GameLogic.instance.GameModel.CurrentMapData.RequiredStarsAmount);
            }
            else
            {
                GameUIManager.instance.IsNextWorldAvailable = CheckIsNextWorldAvailable();
                HideLockMapViews();
            }
        }

        /// <summary>
        /// Counts worlds that are still locked and need no more stars than collected; the first in
        /// list order becomes NextUnlockWorld.
        /// </summary>
        private bool CheckIsNextWorldAvailable()
        {
            var starsCollected = GameManager.instance.StarsCollected;
            var worlds = GameLogic.instance.GameModel.GetWorldStates().FindAll(worldState =>
                !worldState.IsMapUnlocked && !(worldState.RequiredStars > starsCollected));
            NextUnlockWorld = worlds.FirstOrDefault();
            return worlds.Count > 0;
        }

        public int GetShareButtonReward()
        {
            return _gameResourcesConfig.SharePrizeAmount;
        }

        /// <summary>
        /// The segment is projected with the main camera. Motion data stays null when no preset is
        /// assigned. The same object that is returned is also passed to TestAnimation subscribers.
        /// </summary>
        public AtoBDataExtended PrepareDataToAnimate(GameObject rewardPrefub, int count, ColorGarden.RewardType type)
        {
            AtoBDataExtended result = new AtoBDataExtended();
            result.segment = AtoBUtiles.CalculateSegment(_startAnimationPoint,
                type == ColorGarden.RewardType.Coins ? _finishCoinAnimationPoint : _finishEnergyAnimationPoint, Camera.main);
            result.count = count;
            result.movingObject = rewardPrefub;
            result.motionData = _flyingMotionPreset == null ? null : _flyingMotionPreset.Data;
            TestAnimation?.Invoke(result);
            return result;
        } 
        #endregion

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }
    }
}
