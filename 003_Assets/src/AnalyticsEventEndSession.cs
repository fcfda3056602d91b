/*
 * Builds the session-end event, whose payload adds the session length and two per-map inventories
 * taken from saved tile progress. Reading Data first calls SetTileInventory, which walks each map
 * id given to the constructor and picks that map's tile states. From them it fills TileInventory's
 * dictionaries with what the player has reached and what is still left. TileInventory then renders
 * both the reached view and the necessary view as payload fields.
 */
using System.Collections.Generic;
using System.Linq;
using ColorGarden;

public class AnalyticsEventEndSession : AnalyticsEventBase
{
    private const int MaxEarnedStars = 3;
    private readonly List<string> _idMaps;
    public TileInventory TileInventory;

    public int SessionLength { get; set; }
    public override string EventName => "Session_End";

    public override Dictionary<string, object> Data
    {
        get
        {
            // Every read of Data adds entries for each map id into the same TileInventory again,
            // so Data should be read once per event instance.
            SetTileInventory();

            return new Dictionary<string, object>(base.Data)
            {
                { "SessionLength", SessionLength },
                { "TileInventory", TileInventory.GetTileInventoryAnalyticField(false) },
                { "NecessaryTileInventory", TileInventory.GetTileInventoryAnalyticField(true) },
            };
        }
    }

    public AnalyticsEventEndSession(List<string> idMaps)
    {
        _idMaps = idMaps;
        TileInventory = new TileInventory();
    }

    private void SetTileInventory()
    {
        var tilePersistency = PlayerProgression.GetPlayerProgress().TilesPersistency;

        foreach (var idMap in _idMaps)
        {
            // Each map id scans every saved tile, so the work grows with the number of maps times
            // the number of tiles.
            var tileStates = tilePersistency.TileDictionary.Values.Where(x => x.MapId == idMap).ToList();

            GetReachedStars(idMap, tileStates);
            GetNecessaryStars(idMap, tileStates);
            GetDrawnDecorations(idMap, tileStates);
            GetNecessaryDecorations(idMap, tileStates);
            GetCoinsSpent(idMap, tileStates);
            GetNecessaryCoins(idMap, tileStates);
        }
    }

    private void GetReachedStars(string mapId, List<TileState> tileStates)
    {
        // Maps with no saved tiles get no star entry here or in GetNecessaryStars, while the
        // decoration and coin methods below still record 0 for them.
        if (tileStates.Count > 0)
        {
            TileInventory.ReachedStarsDictionary.Add(mapId, tileStates.Select(t => t.EarnedStars).ToList());
        }
    }

    private void GetNecessaryStars(string mapId, List<TileState> tileStates)
    {
        if (tileStates.Count > 0)
        {
            // Counts the stars still missing on each tile: with MaxEarnedStars at 3, a tile with 1
            // earned star reports 2.
            TileInventory.NecessaryStarsDictionary.Add(mapId, tileStates.Select(t => MaxEarnedStars - t.EarnedStars).ToList());
        }
    }

    private void GetDrawnDecorations(string mapId, List<TileState> tileStates)
    {
        var decorationAmount = 0;
        foreach (var tileState in tileStates)
        {
            // Adds up the decorations already drawn on every tile of the map into one count for
            // that map.
            decorationAmount += tileState.GetDecorationsAlreadyDrawn().Count;
        }
        TileInventory.DrawnDecorationsDictionary.Add(mapId, decorationAmount);
    }

    private void GetNecessaryDecorations(string mapId, List<TileState> tileStates)
    {
        var decorationAmount = 0;
        foreach (var tileState in tileStates)
        {
            decorationAmount += tileState.GetNecessaryDecorations().Count;
        }
        TileInventory.NecessaryDecorationsDictionary.Add(mapId, decorationAmount);
    }

    private void GetCoinsSpent(string mapId, List<TileState> tileStates)
    {
        double spentCoins = 0;
        foreach (var tileState in tileStates)
        {
            spentCoins += tileState.CoinsSpent;
        }
        TileInventory.CoinsSpentDictionary.Add(mapId, spentCoins);
    }

    private void GetNecessaryCoins(string mapId, List<TileState> tileStates)
    {
        double necessaryCoins = 0;
        foreach (var tileState in tileStates)
        {
            // For each tile, takes its total decoration cost minus the coins already spent, then
            // sums over the map: tiles costing 100 and 50 with 40 and 50 spent give 60 + 0 = 60.
            necessaryCoins += tileState.SumDecorationsCost - tileState.CoinsSpent;
        }
        TileInventory.NecessaryCoinsSpentDictionary.Add(mapId, necessaryCoins);
    }
}
