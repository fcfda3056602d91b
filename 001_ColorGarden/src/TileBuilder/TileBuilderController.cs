/*
 * Runs one tile's colouring session as a child controller that completes with a TileBuilderResult.
 * OnStart reads the tile's state and data from the game model by coordinates, builds the blocks,
 * subscribes to their clicks and creates the block selector; OnStop drops the click subscription
 * and hides the views again. Each click colours a block and saves it, and when every block group
 * of the clicked layer is done, CompleteLayer raises CompletedHight and grants a star. All
 * handlers share _state and save it through GameModel.SaveTile after each change. The back button
 * sends analytics built from the values taken at start, then completes.
 */
using System.Linq;
using Assets.Scripts;
using ColorGarden.Lobby.Controllers;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.Lobby.Views.Popups;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI;
using Game.Scripts.UI.Game;
using Game.Scripts.UI.GameTopPanel;
using Infra.AudioManager;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    /// <summary>
    /// Colouring screen of one tile: builds its blocks layer by layer, colours the highlighted
    /// blocks the player taps, saves progress, grants a star per finished layer, celebrates the
    /// finished tile and completes on the back button.
    /// </summary>
    public class TileBuilderController : ControllerWithResultBase<TileBuilderResult>
    {
        private readonly IGameLogicView _gameLogic;
        private readonly IUserModel _userModel;
        private readonly IGameUIManager _gameUIManager;
        private readonly IPanner _panner;
        private readonly ITopPanelView _topPanelView;
        private readonly ITileProgressView _tileProgressView;
        private readonly ITileBackButtonView _tileBackButton;
        private readonly IShareTileButton _shareButton;
        private readonly IPhotoshootHelper _photoshootHelper;
        private readonly IOutOfCoinsPopup _outOfCoinsPopup;
        private readonly IViewAudioManager _viewAudioManager;
        private readonly GameResourcesConfig _gameResourcesConfig;

        /// <summary>
        /// OnStart reads _data, so SetArg must have run before it; _tileData and _state are set in
        /// OnStart and read by every handler after it.
        /// </summary>
        private TileBuilderData _data;
        private TileMapData _tileData;
        private TileState _state;
        /// <summary>
        /// The start values let the exit analytics report this visit alone; e.g. 2 stars at start
        /// and 3 on exit send StarsWon 1.
        /// </summary>
        private int _startStars;
        private double _startCoinsSpent;
        private float _startTime;

        private GameModel GameModel => _gameLogic.GameModel;

        public TileBuilderController(
            IGameLogicView gameLogic,
            IUserModel userModel,
            IGameUIManager gameUIManager,
            IPanner panner,
            ITopPanelView topPanelView,
            ITileProgressView tileProgressView,
            ITileBackButtonView tileBackButton,
            IShareTileButton shareButton,
            IPhotoshootHelper photoshootHelper,
            IOutOfCoinsPopup outOfCoinsPopup,
            IViewAudioManager viewAudioManager,
            GameResourcesConfig gameResourcesConfig,
            ControllerFactory controllerFactory) : base(controllerFactory)
        {
            _gameLogic = gameLogic;
            _userModel = userModel;
            _gameUIManager = gameUIManager;
            _panner = panner;
            _topPanelView = topPanelView;
            _tileProgressView = tileProgressView;
            _tileBackButton = tileBackButton;
            _shareButton = shareButton;
            _photoshootHelper = photoshootHelper;
            _outOfCoinsPopup = outOfCoinsPopup;
            _viewAudioManager = viewAudioManager;
            _gameResourcesConfig = gameResourcesConfig;
        }

        /// <summary>
        /// Layers count from 0, so a tile of height 3 is finished when CompletedHight is 3, after
        /// layers 0, 1 and 2.
        /// </summary>
        private bool IsTileFinished => _state.CompletedHight >= _tileData.Height;

        protected override void SetArg(object arg)
        {
            // The cast throws for an argument of another type; a null argument passes here and
            // fails in OnStart.
            _data = (TileBuilderData) arg;
        }

        protected override void OnStart()
        {
            // The current level is set to these coordinates first, and the tile data is then read
            // for the same coordinates.
            _state = GameModel.SetCurrentLevelState(_data.Coords);
            _tileData = GameModel.GetCurrentTileData(_data.Coords);
            _startStars = _state.EarnedStars;
            _startCoinsSpent = _state.CoinsSpent;
            // realtimeSinceStartup ignores Time.timeScale, so PlayLength counts real seconds.
            _startTime = Time.realtimeSinceStartup;

            GameUIManager.instance.SetState(ScreenStates.Game);
            _panner.EnteredGameMode();

            // Building drops the block click listeners, so the click is subscribed after it.
            BlockManager.instance.Show(true);
            BlockManager.instance.BuildAllBlocksForTile(_tileData, _state);
            BlockManager.instance.BlockClicked += BlockManagerOnBlockClicked;

            _tileProgressView.SetActive(true);
            _tileProgressView.AddStars(_state.EarnedStars);
            _tileBackButton.ViewAudioManager = _viewAudioManager;
            _tileBackButton.SetActiveAnimated(true);

            // The selector is created before the first event below is dispatched.
            this.CreateAndAddController<BlockSelectorController, object>(new BlockSelectorData(_data.Coords));
            if (IsTileFinished)
            {
                // Nothing is left to colour, so the selector is hidden.
                DispatchEvent(new LevelCompletedEvent());
                // Every row shows at once, as no layer is left to reveal one by one.
                BlockManager.instance.DisplayAllRows();
                ShowShareButton();
            }
            else
            {
                // The current layer is the count of completed layers; e.g. with one layer done,
                // layer 1, the second, is reported.
                DispatchEvent(new TileLayoutChangedEvent(_state.CompletedHight));
            }

            // TileCost is the energy cost only when this opening spent energy, otherwise 0.
            AnalyticsManager.SendTileStartedEvent(new TileStartedEventData
            {
                MapId = GameModel.CurrentMapData.Name,
                TileCost = _data.SpendEnergy ? _tileData.EnergyCost : 0,
                TileId = _data.Coords.ToString(),
                IsVip = _tileData.IsVIP
            });
        }

        protected override void OnStop()
        {
            // The click is dropped first, so no tap can colour or pay after the session stops;
            // then the views hide and the zoom and position set for game mode are reset.
            BlockManager.instance.BlockClicked -= BlockManagerOnBlockClicked;
            BlockManager.instance.Show(false);
            _tileProgressView.SetActive(false);
            _tileBackButton.SetActive(false);
            _shareButton.SetActive(false);
            _gameUIManager.ExitGame();
            _panner.ResetZoom();
            _panner.ResetPosition();
        }

        protected override void AddEventHandlers()
        {
            // Each subscription here has its matching removal in RemoveEventHandlers.
            _tileBackButton.Clicked += TileBackButtonOnClicked;
            _shareButton.Clicked += ShareButtonOnClicked;
            _outOfCoinsPopup.AdRewardSubmitted += OutOfCoinsPopupOnAdRewardSubmitted;
        }

        protected override void RemoveEventHandlers()
        {
            _tileBackButton.Clicked -= TileBackButtonOnClicked;
            _shareButton.Clicked -= ShareButtonOnClicked;
            _outOfCoinsPopup.AdRewardSubmitted -= OutOfCoinsPopupOnAdRewardSubmitted;
        }

        /// <summary>
        /// Colours a highlighted block. A decoration block (height 2 and up) first pays the tile's
        /// DecorationCost, and with too few coins the out-of-coins popup shows instead.
        /// </summary>
        private void BlockManagerOnBlockClicked(DraggbleObject draggbleObject)
        {
            // The cast takes every clicked object of the tile to be a TileBlockView; any other
            // type throws.
            var block = (TileBlockView) draggbleObject;
            // Coloured blocks and blocks outside the selected type are ignored, so a second tap
            // neither pays nor counts twice.
            if (block.IsColored || !block.IsHighlighted)
            {
                return;
            }

            if (block.DecorationLevel >= TileMapData.DECORATION_HEIGHT)
            {
                // The coins are read from GameManager on each tap; e.g. 30 coins against a cost of
                // 50 shows the popup and colours nothing.
                var coins = GameManager.instance.GetPaidCoinsAmount();
                if (coins < _tileData.DecorationCost)
                {
                    ShowOutOfCoinsPopup();
                    return;
                }

                // With 80 coins and a cost of 50 the panel gets 30, and _state.CoinsSpent grows by
                // 50.
                _topPanelView.UpdateCoinsAmount(coins - _tileData.DecorationCost);
                _state.CoinsSpent += _tileData.DecorationCost;
            }

            block.ColorIt();
            // Each coloured block is saved at once, so leaving the tile keeps every block coloured
            // so far.
            GameManager.instance.SaveBlockState(_state, block, _state.CompletedHight);
            GameModel.SaveTile(_state);

            // A block's y coordinate is its layer.
            var layer = block.Coord.y;
            // A true result marks the block's type as done on this layer, and only then is its
            // completion dispatched.
            if (BlockManager.instance.ReduceRequirementOfType(block.Id, layer))
            {
                DispatchEvent(new BlockCompletedEvent(block.Id));
            }

            // Checked after each tap; e.g. a layer with groups 4 and 7 completes on the tap that
            // finishes the last of the two.
            if (_tileData.GetTileBlocksOrdered(layer).All(group => BlockManager.instance.IsCompletedBlock(group.Key, layer)))
            {
                CompleteLayer(block);
            }
        }

        /// <summary>
        /// A finished layer raises the tile's stars by one, celebrates and shows the next layer;
        /// after the last layer the decorations celebration plays and the share button shows.
        /// </summary>
        private async void CompleteLayer(TileBlockView lastBlock)
        {
            DispatchEvent(new LevelCompletedEvent());

            // The star flies to the slot of the current count, so it is raised before the count.
            _gameLogic.TriggerStarsPrizeReach(1, lastBlock);
            _state.EarnedStars++;
            _state.CompletedHight++;
            // The harvest amount is the reward at the new star count, clamped to the last entry;
            // e.g. rewards [0, 5, 10] give 5 at 1 star and 10 at 4 stars. Without rewards the old
            // amount stays.
            if (_tileData.HarvestingRewards != null && _tileData.HarvestingRewards.Length > 0)
            {
                _state.StarsHarvestingAmount = _tileData.HarvestingRewards[Mathf.Min(_state.EarnedStars, _tileData.HarvestingRewards.Length - 1)];
            }
            // The user's total rises by the same single star the tile got.
            _userModel.AddStars(1);
            // Tile and user data are saved before any animation, so the progress is kept even if
            // the screen closes during it.
            GameModel.SaveTile(_state);
            GameModel.SaveUserData();
            _tileProgressView.AddStars(_state.EarnedStars, true);
            _topPanelView.SetStars(_userModel.StarsCollected);

            // A finished tile skips the layer animation and the next row; the decorations
            // celebration plays instead.
            if (IsTileFinished)
            {
                _gameLogic.TriggerDecorationsComplete();
                ShowShareButton();
                return;
            }

            await _gameUIManager.ShowLevelCompleteAnimation(StopToken);
            // If the controller stopped during the animation nothing more is shown, as OnStop has
            // already hidden the blocks.
            if (StopToken.IsCancellationRequested)
            {
                return;
            }

            // The row at the new CompletedHight, the next layer, shows, and its layer is reported.
            BlockManager.instance.SetRowVisibility(_state.CompletedHight, true);
            DispatchEvent(new TileLayoutChangedEvent(_state.CompletedHight));
        }

        /// <summary>
        /// The share button shows on a finished tile, with its reward while the tile was not shared.
        /// </summary>
        private void ShowShareButton()
        {
            _shareButton.SetActiveAnimated(true);
            _shareButton.ShareReward = _state.DidShare ? 0 : _gameResourcesConfig.SharePrizeAmount;
            _shareButton.IsInteractable = true;
        }

        private void ShareButtonOnClicked()
        {
            // The photo is saved on every tap, but DidShare lets the prize reach the panel once
            // per tile.
            _photoshootHelper.SavePhotoForSharing();
            if (!_state.DidShare)
            {
                _state.DidShare = true;
                GameModel.SaveTile(_state);
                // The panel gets the current coins plus SharePrizeAmount.
                _topPanelView.UpdateCoinsAmount(GameManager.instance.GetPaidCoinsAmount() + _gameResourcesConfig.SharePrizeAmount);
                _shareButton.ShareReward = 0;
            }
        }

        private async void ShowOutOfCoinsPopup()
        {
            // The payment page opens only for a submitted popup and while the controller is still
            // running.
            var result = await this.CreateAndAddController<PopupController<IOutOfCoinsPopup>, PopupControllerResult>();
            if (result.IsCompleted && result.Result.IsSubmitted && !StopToken.IsCancellationRequested)
            {
                await this.CreateAndAddController<PaymentPageController, ControllerResultBase>("OutOfCoins/GetCoins");
            }
        }

        /// <summary>
        /// The out-of-coins popup's video has played: it pays the harvest of a period times the
        /// video multiplier, counts the map's coins video, and reaching the daily limit starts the
        /// cooldown with the counter reset.
        /// </summary>
        private async void OutOfCoinsPopupOnAdRewardSubmitted()
        {
            // The reward is one harvest period's coins times the video multiplier; e.g. 40 coins
            // per period and a multiplier of 3 give 120.
            var reward = _topPanelView.EconomyController.GetHarvestedCoinsAmountPerPeriod() * _gameResourcesConfig.CollectCoinsRVMultiplier;
            _topPanelView.UpdateCoinsAmount(GameManager.instance.GetPaidCoinsAmount() + reward);

            // The video counter belongs to the last unlocked map, not to CurrentMapData.
            var mapId = GameModel.LastUnlockedMapDescription.id;
            var counter = GameManager.instance.GetCoinsRVCounter(mapId) + 1;
            // E.g. with a limit of 3 and 2 stored, the counter reaches 3, so the next video date
            // is set RVRespawnTimeHours ahead and the 3 is not stored.
            if (counter >= _gameResourcesConfig.HarvestingCoinsRVLimitPerDay)
            {
                GameManager.instance.UpdateNextCoinsRVDate(System.DateTime.Now.AddHours(_gameResourcesConfig.RVRespawnTimeHours), mapId);
            }
            else
            {
                GameManager.instance.UpdateCoinsRVCounter(counter, mapId);
            }

            // The collect popup gets the reward as a float.
            await this.CreateAndAddController<CollectCoinsFromRVPopupController, RVPopupControllerResult>((float) reward);
        }

        private void TileBackButtonOnClicked()
        {
            // Analytics are sent before saving and completing, while the blocks are still built.
            SendTilePlayedEvent();
            GameModel.SaveUserData();
            Complete(new TileBuilderResult());
        }

        private void SendTilePlayedEvent()
        {
            var missingBlocks = new MissingBlocks();
            // Each uncoloured block adds its id to MissingBlocks, and MissingBlockAmount sums the
            // counts kept per id.
            foreach (var block in BlockManager.instance.Blocks.Where(block => !block.IsColored))
            {
                missingBlocks.AddMapTile(block.Id.ToString());
            }

            // Stars, coins and play time are differences from the values taken in OnStart.
            AnalyticsManager.SendTilePlayedEvent(new TilePlayedAnalytics
            {
                StarsWon = _state.EarnedStars - _startStars,
                MapId = GameModel.CurrentMapData.Name,
                TotalStarsWon = _userModel.StarsCollected,
                MissingBlockAmount = missingBlocks.MapTilesInventoryDictionary.Values.Sum(),
                PlayLength = Time.realtimeSinceStartup - _startTime,
                MissingBlocks = missingBlocks,
                TileId = _data.Coords.ToString(),
                IsVip = _tileData.IsVIP,
                CoinsSpend = _state.CoinsSpent - _startCoinsSpent,
                IsFinished = IsTileFinished
            });
        }
    }
}
