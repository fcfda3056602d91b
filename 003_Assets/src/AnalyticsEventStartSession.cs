/*
 * Builds the session-start event. Its payload adds the stars earned on each tile, grouped by map
 * id and read from saved tile progress when Data is read.
 */
using System.Collections.Generic;
using System.Linq;
using ColorGarden;

public class AnalyticsEventStartSession : AnalyticsEventBase
{
    private readonly List<string> _idMaps;
    public TileInventory TileInventory;

    public override string EventName => "Session_Start";

    public override Dictionary<string, object> Data
    {
        get
        {
            // Each read adds every map id into the same TileInventory again, so Data should be
            // read once per instance.
            SetTileInventory();

            return new Dictionary<string, object>(base.Data)
            {
                { "TileInventory", TileInventory.ReachedStarsDictionary }
            };
        }
    }

    public AnalyticsEventStartSession(List<string> idMaps)
    {
        _idMaps = idMaps;
        TileInventory = new TileInventory();
    }

    private void SetTileInventory()
    {
        var tilePersistency = PlayerProgression.GetPlayerProgress().TilesPersistency;

        foreach (var idMap in _idMaps)
        {
            var tileStates = tilePersistency.TileDictionary.Values.Where(x => x.MapId == idMap).ToList();

            // Maps with no saved tiles are left out of the star inventory entirely.
            if (tileStates.Count > 0)
            {
                TileInventory.ReachedStarsDictionary.Add(idMap, tileStates.Select(t => t.EarnedStars).ToList());
            }
        }
    }
}
