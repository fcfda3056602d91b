/*
 * Describes one tile play. It copies stars won, map, total stars, missing blocks, play length,
 * tile id, VIP flag, coins spent and finish state from the TilePlayedAnalytics given at
 * construction.
 */
using System.Collections.Generic;

public class AnalyticsEventTilePlayed : AnalyticsEventBase
{
    private readonly TilePlayedAnalytics _tilePlayedAnalytics;
    
    public override string EventName => "Tile_Played";

    /// <summary>
    /// Values are read from the stored object each time Data is read. MissingBlocks goes in as its
    /// inner map-tiles inventory dictionary, nested inside the payload.
    /// </summary>
    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "StarsWon", _tilePlayedAnalytics.StarsWon },
        { "MapID", _tilePlayedAnalytics.MapId },
        { "TotalStarsWon", _tilePlayedAnalytics.TotalStarsWon },
        { "MissingBlocksAmount", _tilePlayedAnalytics.MissingBlockAmount },
        { "PlayLength", _tilePlayedAnalytics.PlayLength },
        { "MissingBlocks", _tilePlayedAnalytics.MissingBlocks.MapTilesInventoryDictionary },
        { "TileID", _tilePlayedAnalytics.TileId },
        { "IsVip", _tilePlayedAnalytics.IsVip },
        { "CoinsSpend", _tilePlayedAnalytics.CoinsSpend },
        { "IsFinished", _tilePlayedAnalytics.IsFinished }
    };

    public AnalyticsEventTilePlayed(TilePlayedAnalytics tilePlayedAnalytics)
    {
        _tilePlayedAnalytics = tilePlayedAnalytics;
    }
}
