using UnityEngine;

namespace ColorGarden.TileBuilder
{
    /// <summary>
    /// The tile to open and whether energy was spent on it.
    /// </summary>
    public class TileBuilderData
    {
        public Vector2Int Coords { get; }

        public bool SpendEnergy { get; }

        public TileBuilderData(Vector2Int coords, bool spendEnergy)
        {
            Coords = coords;
            SpendEnergy = spendEnergy;
        }
    }
}
