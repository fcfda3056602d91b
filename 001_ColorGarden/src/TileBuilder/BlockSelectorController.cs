/*
 * Drives the block selector while a tile is being built. On start it looks up the tile at the
 * given placement and shows the selector. A layout-change event rebuilds the buttons for the new
 * layout height, a block-completed event ticks off that block's button, and a level-completed
 * event hides the selector. A click plays a sound, then either opens the VIP popup for a VIP block
 * the user is not subscribed to, or selects the block and activates and highlights its tiles
 * through BlockManager.
 */
using ColorGarden.Lobby.Controllers;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Model;
using Infra.AudioManager;
using Infra.Controllers.Core;
using UnityEngine;
using Assets.Scripts;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.TileBuilder
{
    public class BlockSelectorController : ControllerBase
    {
        private readonly IBlockSelector _blockSelector;
        private readonly IAudioManager _audioManager;
        private readonly GameModel _gameModel;
        private BlockSelectorData _data;
        private TileMapData _tileData;
        private IUserModel _userModel;

        public BlockSelectorController(ControllerFactory controllerFactory, IBlockSelector blockSelector,
            IUserModel userModel, IGameLogicView gameLogicView, IAudioManager audioManager)
            : base(controllerFactory)
        {
            _gameModel = gameLogicView.GameModel;
            _blockSelector = blockSelector;
            _userModel = userModel;
            _audioManager = audioManager;
        }

        protected override void SetArg(object arg)
        {
            // OnStart reads LevelPlacement, so the argument must be a BlockSelectorData; with any
            // other type, the as cast leaves _data null.
            _data = arg as BlockSelectorData;
        }

        protected override void OnStart()
        {
            // _tileData is set here and read later by SetBlockButtons whenever a layout change
            // event arrives.
            _tileData = _gameModel.GetCurrentTileData(_data.LevelPlacement.x, _data.LevelPlacement.y);
            _blockSelector.SetActiveAnimated(true);
        }

        protected override void OnStop()
        {
            _blockSelector.SetActiveAnimated(false);
            _blockSelector.Clean();
            base.OnStop();
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            _blockSelector.BlockButtonClicked += BlockSelectorOnBlockButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _blockSelector.BlockButtonClicked -= BlockSelectorOnBlockButtonClicked;
            base.RemoveEventHandlers();
        }

        /// <summary>
        /// Each of the three handled events returns false after acting; any other event goes to the
        /// base handler.
        /// </summary>
        protected override bool HandleEvent(object e)
        {
            if (e is LevelCompletedEvent)
            {
                _blockSelector.SetActiveAnimated(false);
                return false;
            }

            if (e is TileLayoutChangedEvent layoutChangedEvent)
            {
                // Buttons are built only here, not in OnStart, so the selector shown on start
                // stays empty until the first layout change event.
                SetBlockButtons(layoutChangedEvent.LayoutHeight);
                _blockSelector.SetActiveAnimated(true);
                return false;
            }

            if (e is BlockCompletedEvent blockCompletedEvent)
            {
                _blockSelector.MarkCompleted(blockCompletedEvent.BlockId);
                return false;
            }

            return base.HandleEvent(e);
        }

        private async void BlockSelectorOnBlockButtonClicked(int blockId)
        {
            _audioManager.PlaySound("ButtonClicked", "TileBuilder");
            var blockData = BlockManager.instance.GetBlockData(blockId);
            // A VIP block without a subscription opens the VIP popup and returns before selecting,
            // so the current selection and highlighted tiles stay unchanged.
            if (blockData.IsVIP && !_userModel.IsVIPSubscribed)
            {
                await this.CreateAndAddController<VipPopupController, ControllerResultBase>("Pressed premium decoration");
                return;
            }
            // The view marks only the button with this id as selected and clears every other
            // button.
            _blockSelector.SelectButton(blockId);
            BlockManager.instance.ActivateTilesByType(blockData.Id);
            BlockManager.instance.HighlightTilesByType(blockData.Id);
        }

        private void SetBlockButtons(int height)
        {
            var blockButtonInfos = new System.Collections.Generic.List<BlockButtonInfo>();
            foreach (var group in _tileData.GetTileBlocksOrdered(height))
            {
                var blockData = BlockManager.instance.GetBlockData(group.Key);
                
                var isCompleted = BlockManager.instance.IsCompletedBlock(blockData.Id, height);
                
                // Layers at or above DECORATION_HEIGHT give each block the tile's DecorationCost;
                // lower layers get 0, and the view hides the price label for a price of 0.
                var price = height >= TileMapData.DECORATION_HEIGHT ? _tileData.DecorationCost : 0;
                blockButtonInfos.Add(
                    new BlockButtonInfo()
                    {
                        BlockData = blockData,
                        IsCompleted = isCompleted,
                        Price = price
                    }
                );
            }
            // SetButtons replaces the whole strip, so completion is re-read from BlockManager on
            // each layout change, and any earlier selection is dropped.
            _blockSelector.SetButtons(blockButtonInfos);
        }
    }
}
