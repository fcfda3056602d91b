/*
 * Holds a map as a Width by Depth grid of tiles, and writes the grid and its sizes to JSON. Each
 * tile is built from TileBlockWidth by TileBlockDepth by TileBlockHeight blocks. GenerateNewMap
 * builds the grid and fills every cell with a new tile. GetTileByBlockCoordinate maps a map-wide
 * block position to the tile that holds it.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class MapData
    {
        [JsonProperty]
        private TileData[,] _tiles;
        [JsonProperty]
        public string Name { get; private set; }
        [JsonProperty]
        public int Width { get; private set; } // in tiles
        [JsonProperty]
        public int Depth { get; private set; } // in tiles
        [JsonProperty]
        public int TileBlockWidth { get; private set; }
        [JsonProperty]
        public int TileBlockDepth { get; private set; }
        [JsonProperty]
        public int TileBlockHeight { get; private set; }

        public int TotalBlockWidth => Width * TileBlockWidth;
        public int TotalBlockDepth => Depth * TileBlockDepth;

        [JsonConstructor]
        private MapData()
        {
        }

        public TileData GetTile(int x, int y)
        {
            return _tiles[x, y];
        }

        /// <summary>
        /// The height argument becomes Depth, the second grid axis, and defaultTile is passed to
        /// each tile as its default block.
        /// </summary>
        public static MapData GenerateNewMap(string name, int width, int height, int tileWidth, int tileDepth, int tileHeight, int defaultTile = 1)
        {
            MapData map = new MapData
            {
                Name = name,
                Depth = height,
                Width = width,
                TileBlockWidth = tileWidth,
                TileBlockHeight = tileHeight,
                TileBlockDepth = tileDepth,
                _tiles = new TileData[width, height]
            };

            for (int i = 0; i < width; i++)
                for (int j = 0; j < height; j++)
                    map._tiles[i, j] = TileData.GenerateNewTile(tileWidth, tileDepth, tileHeight, defaultTile);    

            return map;
        }

        public TileData GetTileByBlockCoordinate(int blockCoordinateX, int blockCoordinateY)
        {
            // Integer division picks the tile: with TileBlockWidth 4, block x 9 gives tile column
            // 2. Positions past the grid throw from the array index.
            return GetTile(blockCoordinateX / TileBlockWidth, blockCoordinateY / TileBlockDepth);
        }
    }
}
