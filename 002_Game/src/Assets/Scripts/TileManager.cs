/*
 * Builds the world map as one TileView per map cell under a UI container and positions the views
 * in an isometric layout. Each view gets a pre-rendered tile image, VIP lock state and harvest pin
 * state. LoadMap is a coroutine that reuses views per cell and then raises MapLoaded. Pointer-down
 * and click events from views are forwarded only when the map is not being panned or pinched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.UI.GameTopPanel;
using ColorGarden;
using Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts;
using Zenject;
using Game.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts
{
    public class TileManager : Common.MonoSingleton<TileManager>, ITileManager
    {
  
        /// <summary>
        /// Views persist across LoadMap calls; a cell already present is reused and only re-set up,
        /// so handlers are attached once per view; cells outside a smaller map are removed.
        /// </summary>
        private Dictionary<Vector2Int, TileView> _worldTilesDic = new Dictionary<Vector2Int, TileView>();

        public event System.Action<DraggbleObject> TileClicked;

        public event System.Action<DraggbleObject> TilePointerDown;
        public event System.Action MapLoaded;

        [Inject]
        private IUserModel _userModel;

        // size of 1 tile prefab in pixels
        private const int TILE_PIXELS_WIDE = 614;
        private const int TILE_PIXELS_HIGH = 356;
        /// <summary>
        /// Layers from this index upward are scanned for decorations.
        /// </summary>
        private const int DecorationLevelHeight = 2;

        [SerializeField] private RectTransform _tileContainer;
        [SerializeField] private TileView _tilePrefab;

        public void Show(bool visible)
        {
            _tileContainer.gameObject.SetActive(visible);
        }

        public IEnumerator LoadMap(MapData map, bool tilePerFrame = false)
        {
            // Half a tile prefab per grid step: 307 by 178 px.
            float deltaX = TILE_PIXELS_WIDE * 0.5f;
            float deltaY = TILE_PIXELS_HIGH * 0.5f;
            // Centres the map horizontally. Example: Width 4 gives 2 * 307 = 614.
            float xOffset = map.Width / 2f * deltaX;

            // Views of cells that this map lacks, left from a larger map, are removed.
            foreach (var cell in _worldTilesDic.Keys.Where(c => c.x >= map.Width || c.y >= map.Depth).ToList())
            {
                Destroy(_worldTilesDic[cell].gameObject);
                _worldTilesDic.Remove(cell);
            }

            // New views are appended as last children in this order, x descending and z ascending;
            // reused views keep their existing position among the siblings.
            for (int x = map.Width - 1; x >= 0; x--)
            {
                for (int z = 0; z < map.Depth; z++)
                {
                    TileView tile;
                    if (!_worldTilesDic.TryGetValue(new Vector2Int(x, z), out tile))
                    {
                        tile = Instantiate(_tilePrefab, _tileContainer.transform);
                        tile.transform.localScale = Vector3.one;
                        tile.Clicked += OnClicked;
                        tile.PointerDown += OnPointerDown;
                        tile.name = $"WorldTile[{x},{z}]";
                        _worldTilesDic.Add(new Vector2Int(x, z), tile);
                    }

                    // With tilePerFrame, the coroutine waits a frame before setting up each tile,
                    // which spreads the work over frames.
                    if (tilePerFrame)
                        yield return null;

                    SetUpOneTile(map, x, z, deltaX, xOffset, deltaY, tile);

                }
            }
            // Runs after every cell is set up.
            MapLoaded?.Invoke();

            TopPanelView.instance.HandleLockedMap();
            Resources.UnloadUnusedAssets();
        }

        public void SetUpOneTile(MapData map, int x, int z, float deltaX, float xOffset, float deltaY, TileView tile)
        {
            var tileData = GameLogic.instance.GameModel.GetTileMapData(map.Name, x, z);

            tile.SetPlacement(x, z);
            // Example with Width 4: cell (0, 0) sits at (-614, 0), cell (1, 0) at (-307, 178) and
            // cell (0, 1) at (-307, -178).
            tile.transform.localPosition = new Vector3(x * deltaX + z * deltaX - xOffset, x * deltaY - z * deltaY);
            var tileImage = TileImageProvider.instance.GetTileImage(map.Name, x, z);
            // A RenderTexture left from an earlier setup is released before it is replaced,
            // freeing its GPU memory.
            if (tile.tileTexture.texture as RenderTexture != null)
            {
                // ReSharper disable once PossibleNullReferenceException
                (tile.tileTexture.texture as RenderTexture).Release();
            }
            tile.tileTexture.texture = tileImage;
            // The VIP lock appears only on a VIP tile when the user has no VIP subscription.
            tile.SetVIPState(tileData.IsVIP && !_userModel.IsVIPSubscribed);

            var tileState = GameLogic.instance.GameModel.GetTileState(map.Name, x, z);
            PopulateDecorationsFields(tileState, tileData);
            // The pin shows only when the tile has earned stars and the top panel's coin bonus is
            // ready.
            tile.SetHarvestingPinInfoVisible(tileState.EarnedStars > 0 && TopPanelView.instance.IsCoinsBonusReadyToCollect);
        }

        private void PopulateDecorationsFields(TileState tileState, TileMapData levelData)
        {
            // Runs only while the state has no decorations. Repeat loads therefore add no
            // duplicates, but a tile with none is rescanned on each load.
            if (tileState.Decorations.Count > 0)
                return;

            for (int y = DecorationLevelHeight; y < levelData.Height; y++)
            {
                for (int x = 0; x < levelData.Width; x++)
                {
                    for (int z = 0; z < levelData.Depth; z++)
                    {
                        var block = levelData._blocks[x, y, z];
                        // Records only blocks whose id BlockManager knows; cost is summed after
                        // the scan.
                        if (BlockManager.instance.GetBlockData(block.Id) == null)
                            continue;

                        tileState.AddDecoration(new Vector3Int(x, y, z));
                    }
                }
            }

            tileState.CalculateSumDecorationsCost(levelData.DecorationCost);
        }

        public void CheckHarvestingPins()
        {
            foreach (var worldTilePair in _worldTilesDic)
            {
                var tileView = worldTilePair.Value;
                // Looks up the state by the view's (x, z) key in the current map.
                var tileState = GameLogic.instance.GameModel.GetTileStateInCurrentMap(worldTilePair.Key);
                tileView.SetHarvestingPinInfoVisible(tileState.EarnedStars > 0 && TopPanelView.instance.IsCoinsBonusReadyToCollect);
            }
        }

        public void AnimateAllHarvestingCoins()
        {
            foreach (var worldTilePair in _worldTilesDic)
            {
                var tileView = worldTilePair.Value;
                var tileState = GameLogic.instance.GameModel.GetTileStateInCurrentMap(worldTilePair.Key);
                // Applies the same pin rule as SetUpOneTile.
                tileView.SetHarvestingPinInfoVisible(tileState.EarnedStars > 0 && TopPanelView.instance.IsCoinsBonusReadyToCollect);
            }
        }

        private void OnPointerDown(DraggbleObject tile)
        {
            // Events are suppressed during panning or pinch zoom, so a drag or a zoom is not taken
            // as a tap.
            if (!Panner.IsPanning && !PinchZoom.IsPinching)
                TilePointerDown?.SafeInvoke(tile, true);
        }

        private void OnClicked(DraggbleObject tile)
        {
            if (!Panner.IsPanning && !PinchZoom.IsPinching)
                TileClicked?.SafeInvoke(tile, true);
        }

        protected override void InternalInit()
        {
        }

        /// <summary>
        /// Drops external subscribers, then destroys every view and empties the dictionary.
        /// </summary>
        protected override void InternalOnDestroy()
        {
            ClearTileListeners();
            ClearWorldTiles();
        }

        private void ClearTileListeners()
        {
            TileClicked = null;
            TilePointerDown = null;
        }

        private void ClearWorldTiles()
        {
            foreach (var tilePair in _worldTilesDic)
            {
                // Views already destroyed compare equal to null in Unity and are skipped.
                if (tilePair.Value != null)
                {
                    Destroy(tilePair.Value.gameObject);
                }
            }
            _worldTilesDic.Clear();
        }

    }
}
