/*
 * Sizes its image's RectTransform to the bounding box of the given tiles' local positions, plus
 * one tile and a _lockArea margin.
 */
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image), typeof(RectTransform))]
public class DragLocker : MonoBehaviour
{
    [SerializeField]
    private float _lockArea;
    void Start()
    {
        GetComponent<Image>().alphaHitTestMinimumThreshold = 0.01f;
    }

    public void calculateSizeOfLockArea(List<TileBlockView> tiles, Vector2Int tileSize)
    {
        // The bounds start at zero, so the box always spans the origin. An empty list yields only
        // the tile size plus the margin.
        float minX = 0;
        float maxX = 0;
        float minY = 0;
        float maxY = 0;
        foreach (var tile in tiles)
        {
            if(tile.transform.localPosition.x < minX)
                minX = tile.transform.localPosition.x;
            if(tile.transform.localPosition.x > maxX)
                maxX = tile.transform.localPosition.x;
            
            if(tile.transform.localPosition.y < minY)
                minY = tile.transform.localPosition.y;
            if(tile.transform.localPosition.y > maxY)
                maxY = tile.transform.localPosition.y;
        }

        // With tiles at x -100 and 200, a tile width of 100 and a margin of 20, the width is 300 +
        // 100 + 20 = 420. The height adds half a tile, by integer division.
        GetComponent<RectTransform>().sizeDelta = new Vector2(maxX-minX + tileSize.x + _lockArea, maxY-minY + tileSize.y/2 + _lockArea);
    }
}
