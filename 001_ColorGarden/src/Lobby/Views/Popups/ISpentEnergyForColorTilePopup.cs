/*
 * Popup that shows the energy cost, a render texture preview and the grid coordinate of the tile
 * to color.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ISpentEnergyForColorTilePopup : IPopup
    {
        void SetEnergyCount(int count);
        void SetPreviewTileImage(RenderTexture texture);
        void SetTileCoord(Vector2Int coord);
    }
}
