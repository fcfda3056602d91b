/*
 * Data for one tile start, passed to SendTileStartedEvent.
 */
using UnityEngine;

public class TileStartedEventData
{
	public string MapId { get; set; }
	public double TileCost { get; set; }
	public string TileId { get; set; }
	public bool IsVip { get; set; }
}
