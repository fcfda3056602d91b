/*
 * Builds and tracks the UI views for all blocks of one isometric tile. BuildAllBlocksForTile
 * clears the old build and makes one row object per height layer. It then walks the cells through
 * GridItOut into BuildBlock, which instantiates a view for each non-empty cell and counts, per
 * block id and layer, the blocks the tile state lacks. Gameplay lowers those counts with
 * ReduceRequirementOfType and reads them back through IsCompletedBlock and
 * CheckForCompletedRequirements. Clicks and pointer-downs are forwarded through this singleton's
 * events, except while the map is panning or pinching.
 */
using ColorGarden;
using System;
using System.Collections.Generic;
using System.Linq;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.BELBEREL_Engine.Scripts.Data.Types;
using UnityEngine;
using UnityEngine.UI;
using Game.BELBEREL_Engine.Scripts.EtoE2Migration;

namespace Assets.Scripts
{
	public class BlockManager : MonoSingleton<BlockManager>
	{
		private const int TileDrawWidth = 256;
		private const int TileDrawHeight = 296;

		[SerializeField] private DragLocker _dragLocker;
		[SerializeField] private Sprite _emptyTile;
		[SerializeField] private Sprite _empty2x2Tile;

		[SerializeField] private RectTransform _blockContainer;
		[SerializeField] private RectTransform _blockHighlightContainer;
		[SerializeField] private TileBlockView _blockPrefab;
		[SerializeField] private Vector2Int _tileSize = new Vector2Int(128, 128);

		[SerializeField] private BlocksLib _newFormatBlocks;

		public event Action<DraggbleObject> BlockClicked;
		public event Action<DraggbleObject> BlockPointerDown;
		public event Action LevelLoaded;

		public List<BlockData> BlocksMetadata => _newFormatBlocks.BlockList;

		private List<Transform> _rows = new List<Transform>();
		public List<TileBlockView> Blocks { get; } = new List<TileBlockView>();
		public Sprite EmptyTile => _emptyTile;
		public Sprite Empty2x2Tile => _empty2x2Tile;

		[Header("World")]
		[SerializeField] Vector2Int _worldTileSize = new Vector2Int(128, 128);

		/// <summary>
		/// Remaining-block counts keyed by (block id, layer). Every id listed for a layer starts at
		/// zero, and a count of zero means that id is done on that layer.
		/// </summary>
		private Dictionary<Tuple<int, int>, int> _requirements;

		public void Show(bool show)
		{
			_blockContainer.gameObject.SetActive(show);

			if (!show)
			{
				ResetBlocks();
			}
		}

		public BlockData GetBlockData(int id)
		{
			return BlocksMetadata.FirstOrDefault(block => block.Id == id);
		}

		public void BuildAllBlocksForTile(TileMapData tileData, TileState tileState)
		{
			ResetBlocks();

			// One row object per layer; the top layer (Height - 1) is named "Decorations", and layers
			// above the completed height start hidden.
			for (int i = 0; i < tileData.Height; i++)
			{
				GameObject row = new GameObject(i == (tileData.Height - 1) ? "Decorations" : $"Row {i + 1}") ;
				row.transform.SetParent(_blockContainer, false);
				row.SetActive(i <= tileState.CompletedHight);
				_rows.Add(row.transform);
			}

			// The text index is a block id's position in its layer's ordered list. Add throws if
			// one layer lists the same id twice.
			_requirements = new Dictionary<Tuple<int, int>, int>();
			var textIndexByIdAndLayer = new Dictionary<Tuple<int, int>, int>();
			for (int h = 0; h < tileData.Height; h++)
			{
				var blocksInHeight = tileData.GetTileBlocksOrdered(h);
				for (int k = 0; k < blocksInHeight.Count; k++)
				{
					textIndexByIdAndLayer.Add(Tuple.Create(blocksInHeight[k].Key,h), k);
					_requirements.Add(Tuple.Create(blocksInHeight[k].Key, h), 0);
				}
			}

			GridItOut(tileData, coord =>
				BuildBlock(coord, tileData, tileState, textIndexByIdAndLayer)
			);

			TryToAddDragLocker(Blocks, _tileSize);

			LevelLoaded?.Invoke();
		}

		/// <summary>
		/// Within each layer, visits diagonals along which x and z grow together, from x = Width-1,
		/// z = 0 to x = 0, z = Depth-1. For Width 3 and Depth 2 the 4 diagonals are (2,0);
		/// (1,0),(2,1); (0,0),(1,1); (0,1). Each diagonal shares one x - z value, and so one screen
		/// row in GetBlockPosition. Rows are visited from the top of the screen to the bottom, so
		/// later-created views draw over earlier ones.
		/// </summary>
		public void GridItOut(TileMapData tileData,Action<Vector3Int> drawBlockAction)
		{
			//In each diagonal, 2x2 blocks are built before 1x1 blocks
			for (int h = 0; h < tileData.Height; h++)
			{
				for (int k = 0; k < tileData.Width + tileData.Depth - 1; k++)
				{
					List<Vector3Int> insideTileblockBuildSequence = new List<Vector3Int>();
					// The start cell always lies inside the grid, so the do-while adds it before
					// testing bounds.
					int x = k < tileData.Width ? (tileData.Width - 1 - k) : 0;
					int z = k >= tileData.Width ? (k - (tileData.Width - 1)) : 0;

					do
					{
						insideTileblockBuildSequence.Add(new Vector3Int(x, h, z));
						x++;
						z++;
					} while (x < tileData.Width && z < tileData.Depth);

					BuildLoopBySize(tileData, insideTileblockBuildSequence, BlockSizeType.TwoByTwo, drawBlockAction);
					BuildLoopBySize(tileData, insideTileblockBuildSequence, BlockSizeType.OneByOne, drawBlockAction);
				}
			}
		}

		/// <summary>
		/// Draws only the non-empty cells whose block size matches sizeType. An unknown id is sized
		/// as block id 1, the same fallback BuildBlock uses.
		/// </summary>
		private void BuildLoopBySize(TileMapData tileData, List<Vector3Int> blockBuildSequence,
			BlockSizeType sizeType,Action<Vector3Int> drawBlockAction)
		{
			foreach (var coord in blockBuildSequence)
			{
				var data = tileData._blocks[coord.x, coord.y, coord.z];

				if (data.Id == 0)
				{
					//no block here
					continue;
				}
				var blockData = _newFormatBlocks.BlockList.FirstOrDefault(block => block.Id == data.Id);

				if (blockData == null)
				{
					Debug.LogError("Could not find block " + data.Id);
					blockData = _newFormatBlocks.BlockList.FirstOrDefault(block => block.Id == 1);
				}

				if (blockData.Size == sizeType)
				{
					drawBlockAction.Invoke(coord);
				}
			}
		}

		private void BuildBlock(Vector3Int coord, TileMapData tileData, TileState tileState,Dictionary<Tuple<int, int>, int> textIndexByIdAndLayer)
		{
			var data = tileData._blocks[coord.x, coord.y, coord.z];
			if (data.Id == 0)
			{
				//no block here
				return;
			}

			var blockData = _newFormatBlocks.BlockList.FirstOrDefault(block => block.Id == data.Id);

			if (blockData == null)
			{
				Debug.LogError("Could not find block of " + data.Id);
				blockData = _newFormatBlocks.BlockList.FirstOrDefault(block => block.Id == 1);
			}

			var rowTransform = _rows[coord.y];

			var newBlock = Instantiate(_blockPrefab, rowTransform.transform);
			newBlock.Coord = coord;

			// A block is done when the tile state contains its coordinate, and a null tileState
			// leaves every block undone. The flag is passed to Init as completed.
			bool isActive = false;
			if (tileState?.ContainsBlock(newBlock.Coord) == true)
			{
				isActive = true;
			}

			if (coord.y >= TileMapData.DECORATION_HEIGHT)
				newBlock.IsActive = isActive;
			newBlock.name = $"Block:[{coord.x},{coord.y},{coord.z}]";

			// Undone blocks sit at the bare grid position, with 2x2 ones shifted left by half a
			// tile width (128), while their offset position goes to SetColorPosition. Done blocks
			// use the offset position directly.
			var position = GetBlockPosition(tileData, newBlock.Coord,!isActive);

			if (!isActive && blockData.Size == BlockSizeType.TwoByTwo)
			{
				position.x -= TileDrawWidth / 2;
			}

			var graphic = GetBlockGraphic(blockData, data);

			if (!isActive)
			{
				newBlock.SetColorPosition(GetBlockPosition(tileData, newBlock.Coord));
			}
			
			newBlock.Init(textIndexByIdAndLayer[Tuple.Create(blockData.Id,coord.y)], position, blockData, graphic, completed: isActive);
			newBlock.Clicked += OnClicked;
			newBlock.PointerDown += OnPointerDown;
			
			Blocks.Add(newBlock);

			// Each undone block adds one to its (id, layer) count.
			if (!isActive)
			{
				_requirements[Tuple.Create(blockData.Id, coord.y)]++;
			}
		}

		/// <summary>
		/// Destroying a row also destroys the block views parented to it. ClearTileListeners also
		/// drops every outside subscriber to BlockClicked and BlockPointerDown, so they must
		/// subscribe again after each reset.
		/// </summary>
		private void ResetBlocks()
		{
			foreach (TileBlockView tile in Blocks)
			{
				tile.Clicked -= OnClicked;
				tile.PointerDown -= OnPointerDown;
			}

			foreach (var row in _rows)
			{
				Destroy(row.gameObject);
			}

			Blocks.Clear();
			_rows.Clear();
			ClearTileListeners();
		}

		/// <summary>
		/// For Width 3 and block (1,0,0) without offsets: x = -(3-1-1)*128 + 0*128 = -128 and y =
		/// 1*74 - 0*74 + 0*148 = 74. Each x or z step moves half a tile width sideways and a
		/// quarter tile height vertically, and each layer adds half a tile height.
		/// </summary>
		public Vector3 GetBlockPosition(TileMapData tileData, Vector3Int blockCoordinates, bool ignoreOffset = false)
		{
			float y = 0;
			var block = tileData._blocks[blockCoordinates.x, blockCoordinates.y, blockCoordinates.z];
			float x =
				(-(tileData.Width - 1 - blockCoordinates.x) * TileDrawWidth / 2f) + //starting position based on x line (each x line moves one step to the left)
				blockCoordinates.z * TileDrawWidth / 2f +   //forward progress based on z
				(ignoreOffset ? 0 : block.XOffset);											   //extra offset based on current block

			y += blockCoordinates.x * TileDrawHeight / 4f;
			y -= blockCoordinates.z * TileDrawHeight / 4f;
			y += blockCoordinates.y * TileDrawHeight / 2f;     //normal block height

			y += ignoreOffset ? 0 : block.YOffset;                                         //extra offset based block
			return new Vector3(x, y);
		}

		public Sprite GetBlockGraphic(BlockData blockData, BlockPlacementData blockPlacement)
		{
			if (blockData.ImageFileNamesJSON.Count == 0)
			{
				Debug.LogError("Block does not have a graphic " + blockData.Id);
				return null;
			}

			// A stored variation is used only if it indexes an existing image; otherwise a random
			// sprite is chosen.
			if(blockPlacement.Variation != null && blockData.ImageFileNamesJSON.Count > blockPlacement.Variation)
				return blockData.GetSpriteAt(blockPlacement.Variation.Value);

			return blockData.GetRandomSprite();
		}

		private void TryToAddDragLocker(List<TileBlockView> tiles,Vector2Int tileSize)
		{
			if (_dragLocker != null)
			{
				_dragLocker.calculateSizeOfLockArea(tiles, tileSize);
			}
		}

		/// <summary>
		/// True only if the pair exists with a count of zero; an id not listed for that layer gives
		/// false.
		/// </summary>
		public bool IsCompletedBlock(int blockId, int height)
		{
			foreach (var pair in _requirements)
			{
				if (pair.Key.Item1== blockId && pair.Key.Item2==height && pair.Value == 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Includes ids whose blocks were all done when the tile was built, since their counts
		/// never left zero.
		/// </summary>
		public List<Tuple<int, int>> CheckForCompletedRequirements()
		{
			var blocks = new List<Tuple<int, int>>();
			foreach (var pair in _requirements)
			{
				if (pair.Value == 0)
				{
					blocks.Add(new Tuple<int, int>(pair.Key.Item1, pair.Key.Item2));
				}
			}

			return blocks;
		}

		/// <summary>
		/// Returns true only on the call that brings the count to exactly zero; further calls go
		/// negative and return false. Throws KeyNotFoundException for a pair the current tile does
		/// not list.
		/// </summary>
		public bool ReduceRequirementOfType(int blockId, int yCoord)
		{
			_requirements[Tuple.Create(blockId, yCoord)]--;
			return _requirements[Tuple.Create(blockId, yCoord)] == 0;
		}

		private void OnPointerDown(DraggbleObject block)
		{
			if (!Panner.IsPanning && !PinchZoom.IsPinching)
			{
				BlockPointerDown.SafeInvoke(block);
			}
		}

		private void OnClicked(DraggbleObject block)
		{
			if (!Panner.IsPanning && !PinchZoom.IsPinching)
			{
				BlockClicked.SafeInvoke(block);
			}
		}

		public void HighlightTilesByType(int id)
		{
			foreach (var blockView in Blocks)
			{
				bool isCorrectBlock = (blockView.Id == id);
				blockView.SetHighlight(isCorrectBlock);
			}
		}

		/// <summary>
		/// Only decoration-layer blocks change. Each is active if it has the given id or is already
		/// colored, so colored blocks stay active whatever type is selected.
		/// </summary>
		public void ActivateTilesByType(int id)
		{
			foreach (var block in Blocks)
			{
				if (block.DecorationLevel >= TileMapData.DECORATION_HEIGHT)
				{
					block.IsActive = block.Id == id || block.IsColored ;
				}
			}
		}

		public void DisplayAllRows()
		{
			foreach (var row in _rows)
			{
				row.gameObject.SetActive(true);
			}
		}

		public void SetRowVisibility(int rowIndex, bool isVisible)
		{
			Debug.Log("SetRowVisibility + " +rowIndex);
			if (_rows.Count - 1 >= rowIndex)
			{
				_rows[rowIndex].gameObject.SetActive(isVisible);
			}
		}

		/// <summary>
		/// An out-of-range index hides every row.
		/// </summary>
		public void DisplaySingleRow(int rowIndex)
		{
			Debug.Log("DisplaySingleRow + " + rowIndex);
			for (int i = 0; i < _rows.Count; i++)
			{
				_rows[i].gameObject.SetActive(i == rowIndex);
			}
		}

		protected override void InternalInit()
		{
		}

		protected override void InternalOnDestroy()
		{
			ClearTileListeners();
		}

		private void ClearTileListeners()
		{
			BlockClicked = null;
			BlockPointerDown = null;
		}

		public List<TileBlockView> GetHighlightedTiles()
		{
			return Blocks.FindAll(c => c.IsHighlighted);
		}
	}
}
