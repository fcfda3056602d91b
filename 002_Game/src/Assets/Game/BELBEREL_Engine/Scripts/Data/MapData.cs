/*
 * Describes a map as a Width x Depth grid of tiles, each holding TileBlockWidth x TileBlockDepth x
 * TileBlockHeight blocks, plus prices, a star requirement and coin settings. Integer division
 * turns a global block coordinate into the tile that holds it. TileRenderer.GenerateMapTexture
 * reads the same sizes to lay the tiles out.
 */
using System;
using Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts;
using ColorGarden;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Game.RVSystem;
using Newtonsoft.Json;

namespace Assets.Game.BELBEREL_Engine.Scripts.Data
{
    [Serializable]
    public class MapData
    {
        public string Name;

        public int Width;
        public int Depth;

        public int TileBlockWidth;
        public int TileBlockDepth;
        public int TileBlockHeight;

        /// <summary>
        /// Map size in blocks; for example, 3 tiles of 4 blocks give 12.
        /// </summary>
        public int TotalBlockWidth => Width * TileBlockWidth;
        public int TotalBlockDepth => Depth * TileBlockDepth;

        /// <summary>
        /// Indexed [x, z]: the first index runs over Width and the second over Depth.
        /// </summary>
        [JsonProperty]
        public TileMapData[,] _tiles;

        /// <summary>
        /// The second argument is the depth index. Out-of-range indices throw from the array
        /// access.
        /// </summary>
        public TileMapData GetTile(int x, int y)
        {
            return _tiles[x, y];
        }

        public ProductPair[] ProductPrices;

        public int RequiredStarsAmount;
        public CoinsRVSystem CoinsRvSystem;

        /// <summary>
        /// Every cell gets its own tile generated with the same block sizes and default tile value.
        /// </summary>
        public static MapData GenerateNewMap(string name, int width, int depth, int tileWidth, int tileDepth, int tileHeight, int defaultTile = 1)
        {
            var map = new MapData
            {
                Name = name,
                Depth = depth,
                Width = width,
                TileBlockWidth = tileWidth,
                TileBlockHeight = tileHeight,
                TileBlockDepth = tileDepth,
                _tiles = new TileMapData[width, depth],
            };

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < depth; y++)
                {
                    map._tiles[x, y] = TileMapData.GenerateNewTile(tileWidth, tileDepth, tileHeight, defaultTile);
                }
            }

            return map;
        }

        /// <summary>
        /// accepts horizontal block coordinate, vertical coordinate
        /// returns tile, in which this block is located
        /// </summary>
        /// <param name="blockCoordinateX"> horizontal block coordinate</param>
        /// <param name="blockCoordinateY">vertical block coordinate</param>
        /// <returns>tile, which this block is located</returns>
        public TileMapData GetTileByBlockCoordinate(int blockCoordinateX, int blockCoordinateY)
        {
            // Example: with tiles 4 blocks wide and deep, block (9, 2) falls in tile (2, 0). C#
            // division truncates toward zero, so -1 also gives tile 0, and a tile size of 0 throws
            // DivideByZeroException.
            return GetTile(blockCoordinateX / TileBlockWidth, blockCoordinateY / TileBlockDepth);
        }
    }
}
