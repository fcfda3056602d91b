/*
 * Provides a render texture for a tile given map ID and coordinates.
 */
using UnityEngine;

namespace ColorGarden
{
    public interface ITileImageProvider
    {
        RenderTexture GetTileImage(string mapId, Vector2Int coords);
    }
}
