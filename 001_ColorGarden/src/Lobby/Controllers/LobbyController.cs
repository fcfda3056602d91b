/*
 * Runs the world screen as a controller that ends with a LobbyResult. OnStart hands the audio
 * manager to the views, shows the panels and the tile map, clears a pending subscribe flag, starts
 * the bottom panel as a child controller (and the debug panel in debug mode), and loads the world
 * last. Tile requests from the top panel or the game logic complete it with the tile's
 * coordinates, and a finished VIP purchase completes it with Reload. Popups, the store and the VIP
 * offer run as child controllers awaited in async void handlers, which check StopToken after each
 * await so a stopped lobby does nothing more. Each event added in AddEventHandlers is removed
 * again in RemoveEventHandlers.
 */
using System;
using System.Threading.Tasks;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Event;
using ColorGarden.Lobby.Views;
using ColorGarden.Lobby.Views.Popups;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using Game.Scripts.Game.CustomViews;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.AudioManager;
using Infra.Controllers.Core;
using UnityEngine;
using Zenject;

namespace ColorGarden.Lobby.Controllers
{
    /// <summary>
    /// World screen: shows the map, the bottom panel and the debug panel, opens the lobby popups,
    /// and completes with the tile to open, or with Reload after a VIP purchase.
    /// </summary>
    public class LobbyController : ControllerWithResultBase<LobbyResult>
    {
        private readonly ITopPanelView _topPanelView;
        private readonly IWorldNavigationBarView _worldNavigationBar;
        private readonly IGalleryView _galleryView;
        private readonly ICoinsView _coinsView;
        private readonly IBlockBoxView _blockBoxView;
        private readonly IGameLogicView _gameLogic;
        private readonly IGameManager _gameManager;
        private readonly ISpentEnergyForColorTilePopup _spentEnergyPopup;
        private readonly IOutOfEnergyPopup _outOfEnergyPopup;
        private readonly IMapUnlockAnimatedPopup _mapUnlockAnimatedPopup;
        private readonly IMapUnlockPopup _mapUnlockPopup;
        private readonly IMapUnlockEffect _mapUnlockEffect;
        private readonly ITileImageProvider _tileImageProvider;
        private readonly GameResourcesConfig _gameResourcesConfig;
        private readonly IViewAudioManager _viewAudioManager;
        private readonly IResetPositionButtonView _resetPositionButton;
        private readonly IPanner _panner;
        /// <summary>
        /// Every view that asks for the VIP popup: top panel, gallery, bottom panel and both stores.
        /// </summary>
        private readonly IVipPopupEvent[] _vipPopupEvents;
        /// <summary>
        /// Set by SetArg and read in OnStart, so the argument must be a LobbyData: another type
        /// fails the cast in SetArg, and null leaves this field null, so OnStart throws when it
        /// reads LobbyState.
        /// </summary>
        private LobbyData _data;

        /// <summary>
        /// Read through the game logic view on every use, so each handler sees whatever model that
        /// view holds at that moment.
        /// </summary>
        private GameModel GameModel => _gameLogic.GameModel;

        /// <summary>
        /// Each of the five VIP sources is cast to IVipPopupEvent in the body, so a bound view that
        /// does not implement it makes construction throw InvalidCastException; the two store
        /// arguments are used only for that array.
        /// </summary>
        public LobbyController(
            ITopPanelView topPanelView,
            IWorldNavigationBarView worldNavigationBar,
            IGalleryView galleryView,
            IBottomPanelView bottomPanelView,
            ICoinsView coinsView,
            IBlockBoxView blockBoxView,
            IGameLogicView gameLogic,
            IGameManager gameManager,
            ISpentEnergyForColorTilePopup spentEnergyPopup,
            IOutOfEnergyPopup outOfEnergyPopup,
            IMapUnlockAnimatedPopup mapUnlockAnimatedPopup,
            IMapUnlockPopup mapUnlockPopup,
            IMapUnlockEffect mapUnlockEffect,
            ITileImageProvider tileImageProvider,
            GameResourcesConfig gameResourcesConfig,
            IViewAudioManager viewAudioManager,
            IResetPositionButtonView resetPositionButton,
            IPanner panner,
            [Inject(Id = "PurchaseStore")] IPurchaseStoreUI purchaseStore,
            [Inject(Id = "PurchaseVIPStore")] IPurchaseStoreUI purchaseVipStore,
            ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _topPanelView = topPanelView;
            _worldNavigationBar = worldNavigationBar;
            _galleryView = galleryView;
            _coinsView = coinsView;
            _blockBoxView = blockBoxView;
            _gameLogic = gameLogic;
            _gameManager = gameManager;
            _spentEnergyPopup = spentEnergyPopup;
            _outOfEnergyPopup = outOfEnergyPopup;
            _mapUnlockAnimatedPopup = mapUnlockAnimatedPopup;
            _mapUnlockPopup = mapUnlockPopup;
            _mapUnlockEffect = mapUnlockEffect;
            _tileImageProvider = tileImageProvider;
            _gameResourcesConfig = gameResourcesConfig;
            _viewAudioManager = viewAudioManager;
            _resetPositionButton = resetPositionButton;
            _panner = panner;
            // The views declare VipPopupShown on their classes, not on the interfaces they are
            // bound by.
            _vipPopupEvents = new[]
            {
                (IVipPopupEvent) topPanelView, (IVipPopupEvent) galleryView, (IVipPopupEvent) bottomPanelView,
                (IVipPopupEvent) purchaseStore, (IVipPopupEvent) purchaseVipStore
            };
        }

        protected override void SetArg(object arg)
        {
            _data = (LobbyData) arg;
        }

        protected override void OnStart()
        {
            // The views get the audio manager before they are shown; MapUnlockAnimatedPopup skips
            // its open sound while it has none.
            _topPanelView.ViewAudioManager = _viewAudioManager;
            _worldNavigationBar.ViewAudioManager = _viewAudioManager;
            _mapUnlockAnimatedPopup.ViewAudioManager = _viewAudioManager;
            _topPanelView.SetActive(true);
            _topPanelView.ShowCurrencyBar(true);
            _worldNavigationBar.SetActive(true);
            TileManager.instance.Show(true);
            GameUIManager.instance.SetState(ScreenStates.World);

            // The subscribe flag is cleared whenever it is found set, also after a subscription
            // bought inside a tile, where no lobby listens.
            if (_data.LobbyState == LobbyState.Reload || GameModel.UserProgression.IsSubscribeProcessing)
            {
                // Saved at once, so a later entry runs this branch again only on Reload or when
                // the flag is set anew.
                GameModel.UserProgression.IsSubscribeProcessing = false;
                GameModel.SaveUserData();
                // The coins rate is worked out again for the new VIP state: unsubscribing resets the
                // boost while the old state is still read.
                _topPanelView.SetStars(GameModel.UserProgression.StarsCollected);
            }

            this.CreateAndAddController<BottomPanelController, object>();
            // The debug panel grants coins, energy and VIP for free, so only a debug build has it.
            if (GameConfiguration.DebugMode)
            {
                this.CreateAndAddController<DebugPanelController, object>();
            }

            // The world is loaded last: on every entry the map is laid out again, so tile images,
            // stars and VIP locks show the new state, and a tile asked for while it loads (the
            // tutorial's) completes the lobby with everything already started.
            GameModel.LoadCurrentWorld();
        }

        protected override void OnStop()
        {
            // While the scene is torn down the tile manager can be gone before the lobby stops.
            if (TileManager.instance == null)
            {
                return;
            }
            // ShowGallery(false) turns the tile map back on, so the hide that follows must stay
            // after it, or the map stays visible once the lobby stops.
            ShowGallery(false);
            _worldNavigationBar.SetActive(false);
            TileManager.instance.Show(false);
        }

        protected override void AddEventHandlers()
        {
            // A handler added here without a matching removal below would keep being called on
            // this lobby after it stops.
            _topPanelView.AttemptTileAccess += TopPanelViewOnAttemptTileAccess;
            _topPanelView.OpenTilePopup += TopPanelViewOnOpenTilePopup;
            _topPanelView.OpenMapUnlockAnimationPopup += TopPanelViewOnOpenMapUnlockAnimationPopup;
            _worldNavigationBar.NavigationButtonClicked += WorldNavigationBarOnNavigationButtonClicked;
            // The panner's method is subscribed directly, and the removal matches it because both
            // use the same _panner instance and the same method.
            _resetPositionButton.Clicked += _panner.ResetPosition;
            _galleryView.Closed += GalleryViewOnClosed;
            _gameLogic.LoadTileRequest += GameLogicOnLoadTileRequest;
            _gameManager.VipPurchaseCompleted += GameManagerOnVipPurchaseCompleted;
            _coinsView.CollectHarvestedCoinsClicked += CoinsViewOnCollectHarvestedCoinsClicked;
            _coinsView.AddMoreCoinsClicked += CoinsViewOnAddMoreCoinsClicked;
            _blockBoxView.AddMoreClicked += BlockBoxViewOnAddMoreClicked;
            _outOfEnergyPopup.AdRewardSubmitted += OutOfEnergyPopupOnAdRewardSubmitted;
            _mapUnlockAnimatedPopup.AnimationStarted += MapUnlockAnimatedPopupOnAnimationStarted;
            // One handler serves all five sources; the string each one raises becomes the VIP
            // popup's trigger.
            foreach (var vipPopupEvent in _vipPopupEvents)
            {
                vipPopupEvent.VipPopupShown += OnVipPopupShown;
            }
        }

        protected override void RemoveEventHandlers()
        {
            _topPanelView.AttemptTileAccess -= TopPanelViewOnAttemptTileAccess;
            _topPanelView.OpenTilePopup -= TopPanelViewOnOpenTilePopup;
            _topPanelView.OpenMapUnlockAnimationPopup -= TopPanelViewOnOpenMapUnlockAnimationPopup;
            _worldNavigationBar.NavigationButtonClicked -= WorldNavigationBarOnNavigationButtonClicked;
            _resetPositionButton.Clicked -= _panner.ResetPosition;
            _galleryView.Closed -= GalleryViewOnClosed;
            _gameLogic.LoadTileRequest -= GameLogicOnLoadTileRequest;
            _gameManager.VipPurchaseCompleted -= GameManagerOnVipPurchaseCompleted;
            _coinsView.CollectHarvestedCoinsClicked -= CoinsViewOnCollectHarvestedCoinsClicked;
            _coinsView.AddMoreCoinsClicked -= CoinsViewOnAddMoreCoinsClicked;
            _blockBoxView.AddMoreClicked -= BlockBoxViewOnAddMoreClicked;
            _outOfEnergyPopup.AdRewardSubmitted -= OutOfEnergyPopupOnAdRewardSubmitted;
            _mapUnlockAnimatedPopup.AnimationStarted -= MapUnlockAnimatedPopupOnAnimationStarted;
            foreach (var vipPopupEvent in _vipPopupEvents)
            {
                vipPopupEvent.VipPopupShown -= OnVipPopupShown;
            }
        }

        /// <summary>
        /// ShowGalleryEvent is consumed here and reported as handled; any other event goes on to
        /// the base handler.
        /// </summary>
        protected override bool HandleEvent(object e)
        {
            if (e is ShowGalleryEvent showGalleryEvent)
            {
                ShowGallery(showGalleryEvent.Visible);
                return true;
            }

            return base.HandleEvent(e);
        }

        /// <summary>
        /// With spendEnergy the tile's energy cost is paid and the tile marked as bought; short of
        /// energy the out-of-energy popup opens instead and nothing is spent.
        /// </summary>
        private void TopPanelViewOnAttemptTileAccess(Vector2Int coords, bool spendEnergy)
        {
            if (spendEnergy)
            {
                // Only the spending path reads the cost; with spendEnergy false the tile opens
                // with no energy check at all.
                var cost = GameModel.GetCurrentTileData(coords).EnergyCost;
                var energy = GameManager.instance.GetBlockEnergy().Amount;
                // With 3 energy and a cost of 5, the out-of-energy popup opens and the method
                // returns without completing, so the lobby keeps running.
                if (energy < cost)
                {
                    ShowOutOfEnergyPopup();
                    return;
                }

                // With 10 energy and a cost of 4, 6 is stored and the top panel shows 6; both use
                // the amount read before the update.
                GameManager.instance.UpdateBlockEnergyAmount(energy - cost, BlockEnergyType.Package,
                    TriggeredByBlockEnergy.AcquireTileAccessTrigger, true);
                _topPanelView.UpdateEnergyAmountView(energy - cost);

                // The tile is marked as bought by energy and saved before completing, so the
                // purchase is recorded even though the lobby ends right after.
                TileState state = GameModel.GetTileState(GameModel.CurrentMapData.Name, coords);
                state.IsBoughtByEnergy = true;
                GameModel.SaveTile(state);
            }

            // Reached on the free path and after a successful payment; SpendEnergy tells the
            // receiver which of the two it was.
            Complete(new LobbyResult { Coords = coords, SpendEnergy = spendEnergy });
        }

        private void GameLogicOnLoadTileRequest(Vector2Int coords, bool spendEnergy)
        {
            // Completes like a tile access from the top panel, but without checking or spending
            // energy; the flag is passed on as given.
            Complete(new LobbyResult { Coords = coords, SpendEnergy = spendEnergy });
        }

        private void GameManagerOnVipPurchaseCompleted()
        {
            // Coords keep their default and SpendEnergy stays false, so only Reload carries
            // meaning in this result.
            Complete(new LobbyResult { Reload = true });
        }

        private async void TopPanelViewOnOpenTilePopup(Vector2Int coords)
        {
            // Cost, preview image and coordinates are filled in before the popup's controller
            // starts, so the popup opens showing this tile.
            _spentEnergyPopup.SetEnergyCount(GameModel.GetCurrentTileData(coords).EnergyCost);
            _spentEnergyPopup.SetPreviewTileImage(_tileImageProvider.GetTileImage(GameModel.CurrentMapData.Name, coords));
            _spentEnergyPopup.SetTileCoord(coords);

            var result = await this.CreateAndAddController<PopupController<ISpentEnergyForColorTilePopup>, PopupControllerResult>(null);
            // Only a submit while the lobby still runs goes on, handing the access back to the top
            // panel with spending on; a close, an incomplete result or a stopped lobby ends here
            // with nothing spent.
            if (result.IsCompleted && result.Result.IsSubmitted && !StopToken.IsCancellationRequested)
            {
                _topPanelView.AttemptAcquireTileAccess(coords, true);
            }
        }

        private async void ShowOutOfEnergyPopup()
        {
            // Submitting opens the store with the out-of-energy trigger; closing just ends.
            var result = await this.CreateAndAddController<PopupController<IOutOfEnergyPopup>, PopupControllerResult>(null);
            if (result.IsCompleted && result.Result.IsSubmitted && !StopToken.IsCancellationRequested)
            {
                OpenStore("OutOfEnergy/Refill");
            }
        }

        /// <summary>
        /// The out-of-energy popup's video has played: energy is granted, the map's video counter
        /// counts it, and reaching the daily limit starts the cooldown with the counter reset.
        /// </summary>
        private async void OutOfEnergyPopupOnAdRewardSubmitted()
        {
            // The reward is added to the energy read at this moment and reported as a video
            // reward.
            var reward = _gameResourcesConfig.AddEnergyPerRV;
            _topPanelView.UpdateEnergyAmount(GameManager.instance.GetBlockEnergy().Amount + reward,
                BlockEnergyType.Package, TriggeredByBlockEnergy.RVEnergyTrigger);

            // The video counter and cooldown are kept per map, keyed by the last unlocked map's
            // id.
            var mapId = GameModel.LastUnlockedMapDescription.id;
            var counter = GameManager.instance.GetEnergyRVCounter(mapId) + 1;
            // With a limit of 3 and a stored count of 2, the count becomes 3, so the counter is
            // reset to 0 and the next video is allowed RVRespawnTimeHours from now; with a stored
            // 0, the value 1 is saved instead.
            if (counter >= _gameResourcesConfig.EnergyRVLimitPerDay)
            {
                GameManager.instance.UpdateEnergyRVCounter(0, mapId);
                GameManager.instance.UpdateNextEnergyRVDate(DateTime.Now.AddHours(_gameResourcesConfig.RVRespawnTimeHours), mapId);
            }
            else
            {
                GameManager.instance.UpdateEnergyRVCounter(counter, mapId);
            }

            // The reward popup opens after energy and counter are already updated; its result is
            // not used.
            await this.CreateAndAddController<CollectEnergyFromRVPopupController, RVPopupControllerResult>(reward);
        }

        private async void TopPanelViewOnOpenMapUnlockAnimationPopup(string starsAmount)
        {
            _mapUnlockAnimatedPopup.StarsAmount = starsAmount;
            // The controller is requested before PlayOpenAnimation runs and awaited only after it;
            // the animation raises AnimationStarted, which turns the unlock effect on.
            var animatedTask = this.CreateAndAddController<PopupController<IMapUnlockAnimatedPopup>, PopupControllerResult>(null);
            _mapUnlockAnimatedPopup.PlayOpenAnimation();
            var animatedResult = await animatedTask;
            // The effect goes off however the animated popup ended, before the completion and stop
            // check.
            _mapUnlockEffect.SetEffectActive(false);
            if (!animatedResult.IsCompleted || StopToken.IsCancellationRequested)
            {
                return;
            }

            _mapUnlockPopup.WorldNameLabel = GameUIManager.instance.WorldNavBarTitel;
            // Submit and close lead to the same step, so this popup's result is not read;
            // HandleLockedMap runs only while the lobby is still running.
            await this.CreateAndAddController<PopupController<IMapUnlockPopup>, PopupControllerResult>(null);
            if (!StopToken.IsCancellationRequested)
            {
                _topPanelView.HandleLockedMap();
            }
        }

        private void MapUnlockAnimatedPopupOnAnimationStarted()
        {
            _mapUnlockEffect.SetEffectActive(true);
        }

        private void WorldNavigationBarOnNavigationButtonClicked(NavigationButtonSign direction)
        {
            _gameLogic.NavigateWorld(direction);
        }

        private void GalleryViewOnClosed()
        {
            ShowGallery(false);
        }

        /// <summary>
        /// The gallery and the tile map are not shown together: showing one hides the other, and
        /// the gallery is refreshed only when it is shown.
        /// </summary>
        private void ShowGallery(bool isVisible)
        {
            _worldNavigationBar.IsGallery = isVisible;
            _galleryView.SetActive(isVisible);
            TileManager.instance.Show(!isVisible);
            if (isVisible)
            {
                _galleryView.UpdateGallery();
            }
        }

        private async void OnVipPopupShown(string triggeredBy)
        {
            // The trigger string becomes the VIP popup controller's argument, which it sends with
            // its open analytics.
            await this.CreateAndAddController<VipPopupController, ControllerResultBase>(triggeredBy);
        }

        private async void CoinsViewOnCollectHarvestedCoinsClicked()
        {
            await this.CreateAndAddController<CollectHarvestingPopupController, ControllerResultBase>(null);
        }

        private void CoinsViewOnAddMoreCoinsClicked()
        {
            OpenStore("TopPanel/AddCoinsClicked");
        }

        private void BlockBoxViewOnAddMoreClicked()
        {
            OpenStore("TopPanel/AddPacksClicked");
        }

        private async void OpenStore(string triggeredBy)
        {
            // The payment page picks the regular or VIP store itself and completes when that store
            // closes, so this await ends with the store.
            await this.CreateAndAddController<PaymentPageController, ControllerResultBase>(triggeredBy);
        }
    }
}
