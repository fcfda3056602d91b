using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Data
{
    /// <summary>
    /// Blocks are indexed [x, height, depth], so the middle index is the vertical level.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TileData
    {
        // All blocks placed or blocking spaces in the tile
        // Structured in three-dimensional array that represents each block in tile.
        // x,y,z where y = 0 represents bottom row of blocks.
        [JsonProperty]
        private BlockPlacementData[,,] _blocks;
        [JsonProperty]
        public int Width { get; private set; }
        [JsonProperty]
        public int Depth { get; private set; }
        [JsonProperty]
        public int Height { get; private set; }

        /// <summary>
        /// Used for editor only
        /// Represent position of selection block cell, can be null if no selection is happening in editor at given time
        /// </summary>
        public Vector3Int? SelectionBlock;

        /// <summary>
        /// Only for deserialization; new tiles come from GenerateNewTile so the block array is
        /// filled.
        /// </summary>
        [JsonConstructor]
        private TileData()
        {
        }

        public int GetBlockId(Vector3Int coordinate)
        {
            return GetBlockId(coordinate.x, coordinate.y, coordinate.z);
        }

        public int GetBlockId(int x, int y, int z)
        {
            // The index order is x, vertical level, depth; out-of-range coordinates throw.
            return _blocks[x, y, z].Id;
        }
        public BlockPlacementData GetBlock(int x, int y, int z)
        {
            return _blocks[x, y, z];
        }

        public void SetBlockId(int id, Vector3Int coordinate)
        {
            SetBlockId(id, coordinate.x, coordinate.y, coordinate.z);
        }

        public void SetBlockId(int id, int x, int y, int z)
        {
            _blocks[x, y, z].Id = id;
        }

        /// <summary>
        /// Block ID 0 marks an empty cell.
        /// </summary>
        public static TileData GenerateNewTile(int width, int depth, int height, int defaultBlock = 1)
        {
            TileData tile = new TileData()
            {
                Depth = depth,
                Height = height,
                Width = width,
                _blocks = new BlockPlacementData[width, height, depth]
            };

            // Create default non-null blocks (ie. void blocks)
            for (int i = 0; i < tile._blocks.GetLength(0); i++)
                for (int j = 0; j < tile._blocks.GetLength(1); j++)
                    for (int h = 0; h < tile._blocks.GetLength(2); h++)
                        tile._blocks[i, j, h] = new BlockPlacementData();

            // Fill xy plane in bottom row
            for (int x = 0; x < width; x++)
                for (int y = 0; y < depth; y++)
                    for (int z = 0; z < height; z++)
                        tile.SetBlockId(z == 0 ? defaultBlock : 0, x, z, y);

            // The returned tile has defaultBlock on its bottom layer and 0 on every layer above
            // it.
            return tile;
        }
    }
}
