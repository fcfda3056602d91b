/*
 * Persists per-key star lists, decoration counts and coins spent, each kept in a reached and a
 * necessary variant. It packs one variant into a container whose JSON fields are named Stars,
 * Decorations and Coins.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject]
public class TileInventory
{
    public TileInventoryContainer GetTileInventoryAnalyticField(bool isNecessary)
    {
        // The container holds references to these dictionaries, not copies, so later edits to the
        // inventory show through it. True picks the Necessary dictionaries; false picks the
        // reached, drawn and spent ones.
        return new TileInventoryContainer
        {
            StarsProperty = isNecessary ? NecessaryStarsDictionary : ReachedStarsDictionary,
            DecorationsProperty = isNecessary ? NecessaryDecorationsDictionary : DrawnDecorationsDictionary,
            CoinsSpentProperty = isNecessary ? NecessaryCoinsSpentDictionary : CoinsSpentDictionary
        };
    }

    [JsonProperty]
    public Dictionary<string, List<int>> ReachedStarsDictionary = new Dictionary<string, List<int>>();

    [JsonProperty]
    public Dictionary<string, List<int>> NecessaryStarsDictionary = new Dictionary<string, List<int>>();

    [JsonProperty]
    public Dictionary<string, int> DrawnDecorationsDictionary = new Dictionary<string, int>();

    [JsonProperty]
    public Dictionary<string, int> NecessaryDecorationsDictionary = new Dictionary<string, int>();

    [JsonProperty]
    public Dictionary<string, double> CoinsSpentDictionary = new Dictionary<string, double>();

    [JsonProperty]
    public Dictionary<string, double> NecessaryCoinsSpentDictionary = new Dictionary<string, double>();
}

[JsonObject]
public class TileInventoryContainer
{
    [JsonProperty(PropertyName = "Stars")]
    public Dictionary<string, List<int>> StarsProperty = new Dictionary<string, List<int>>();

    [JsonProperty(PropertyName = "Decorations")]
    public Dictionary<string, int> DecorationsProperty = new Dictionary<string, int>();

    [JsonProperty(PropertyName = "Coins")]
    public Dictionary<string, double> CoinsSpentProperty = new Dictionary<string, double>();
}
