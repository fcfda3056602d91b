/*
 * Describes the start of a tile: the shared base fields plus map id, tile cost, tile id and VIP
 * flag. These are read from the TileStartedEventData passed to the constructor whenever Data is
 * read.
 */
using System.Collections.Generic;

public class AnalyticsEventTileStarted : AnalyticsEventBase
{
    private readonly TileStartedEventData _tileStartedEventData;
    
    public override string EventName => "Tile_Started";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "MapID", _tileStartedEventData.MapId },
        { "TileCost", _tileStartedEventData.TileCost },
        { "TileID", _tileStartedEventData.TileId },
        { "IsVIP", _tileStartedEventData.IsVip }
    };

    public AnalyticsEventTileStarted(TileStartedEventData tileStartedEventData)
    {
        _tileStartedEventData = tileStartedEventData;
    }
}
