/*
 * Serializable record of one grid cell's block: its id, X and Y offsets, an optional variation,
 * and fixed free-block dimensions of 256 by 296.
 */
using System;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    [Serializable]
    public class BlockPlacementData
    {
        public const int FreeBlockWidth = 256;
        public const int FreeBlockHeight = 296;

        public int Id;
        public float XOffset;
        public float YOffset;
        public int? Variation;

        public BlockPlacementData(int id)
        {
            Id = id;
        }
    }
}
