/*
 * Serializable 3D grid of block placements indexed x, y, z, with width, height and depth. It also
 * carries map settings such as a VIP flag, an energy cost, a decoration cost and harvesting
 * rewards. GenerateNewTile fills every cell with an id-0 placement, and GetTileBlocksOrdered skips
 * id 0 as an empty cell. The getters and setters index _blocks directly, so coordinates out of
 * range throw.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Game.BELBEREL_Engine.Scripts.Data.Types;
using Newtonsoft.Json;
using UnityEngine;
using System.Linq;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    [Serializable]
    public class TileMapData
    {
        public int Order = 0;
        public int Width;
        public int Depth;
        public int Height;

        [JsonProperty]
        public BlockPlacementData[,,] _blocks;
        public const int DECORATION_HEIGHT = 2;
        public bool IsVIP;
        public int EnergyCost;
        public long DecorationCost;
        public int[] HarvestingRewards;

        public int GetBlockId(Vector3Int coordinate)
        {
            return GetBlockId(coordinate.x, coordinate.y, coordinate.z);
        }

        /// <summary>
        /// Collects block data for every non-empty cell on layer yHeight. It sorts non-decoration
        /// blocks before decoration, then non-VIP before VIP, then by id, and groups equal ids.
        /// Groups keep that sorted order, and each group's size is how many cells use that block.
        /// Example: cells with ids 3, 3, a VIP 2 and a decoration 5 give groups 3 (two items), then
        /// 2, then 5.
        /// </summary>
        public List<IGrouping<int, BlockData>> GetTileBlocksOrdered(int yHeight)
        {
            var blocks = new List<BlockData>();
            
            for (var i = 0; i < Width; i++) 
            {
                for (var j = 0; j < Depth; j++)
                {
                    var block = this._blocks[i, yHeight, j];
                    if (block.Id == 0)
                        continue;
                    // An id with no metadata entry counts as block 1, as BlockManager builds it.
                    var blockData = BlockManager.instance.GetBlockData(block.Id) ?? BlockManager.instance.GetBlockData(1);
                    blocks.Add(blockData);
                }
            }

            return blocks.OrderBy(b => b.IsDecoration).ThenBy(b => b.IsVIP).ThenBy(b => b.Id)
                .GroupBy(b => b.Id).ToList();
        }

        public BlockPlacementData GetBlock(Vector3Int coords)
        {
            return _blocks[coords.x, coords.y, coords.z];
        }

        public BlockPlacementData GetBlock(int x, int y, int z)
        {
            return _blocks[x, y, z];
        }

        public int GetBlockId(int x, int y, int z)
        {
            return _blocks[x, y, z].Id;
        }

        public void SetBlockId(int id, Vector3Int coordinate)
        {
            SetBlockId(id, coordinate.x, coordinate.y, coordinate.z);
        }

        /// <summary>
        /// The parameters fill the array in the order x, y, z.
        /// </summary>
        public void SetBlockId(int id, int x, int y, int z)
        {
            if (this._blocks[x, y, z] == null)
            {
                this._blocks[x, y, z] = new BlockPlacementData(z);
            }

            this._blocks[x, y, z].Id = id;
        }

        public static TileMapData GenerateNewTile(int width, int depth, int height, int defaultBlock = 1)
        {
            var data = new TileMapData()
            {
                Depth = depth,
                Height = height,
                Width = width,
                _blocks = new BlockPlacementData[width, height, depth]
            };

            // Any failure is written to the console and rethrown, so callers still see it.
            try
            {
                // The bounds follow the array's dimension order of width, height, depth.
                for (var xID = 0; xID < width; xID++)
                {
                    for (var yID = 0; yID < height; yID++)
                    {
                        for (var zID = 0; zID < depth; zID++)
                        {
                            // Id 0 marks an empty cell, so a fresh map yields no groups from
                            // GetTileBlocksOrdered. For example, width 2, height 1 and depth 3
                            // give six empty cells.
                            data._blocks[xID, yID, zID] = new BlockPlacementData(0) {Id = 0};
                        }
                    }
                }
            }
            catch(Exception exp)
            {
                Console.WriteLine(exp);
                throw;
            }
            return data;
        }
    }
}
