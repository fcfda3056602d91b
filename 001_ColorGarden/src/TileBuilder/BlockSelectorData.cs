/*
 * Holds the grid position of the tile whose blocks the selector lists; BlockSelectorController
 * reads it on start.
 */
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    public class BlockSelectorData
    {
        public Vector2Int LevelPlacement { get; set; }

        public BlockSelectorData(Vector2Int levelPlacement)
        {
            LevelPlacement = levelPlacement;
        }
    }
}
