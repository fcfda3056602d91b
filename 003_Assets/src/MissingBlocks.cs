/*
 * Serializable per-key counter: the first AddMapTile for a key stores 1, and each later call adds
 * 1.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject]
public class MissingBlocks
{
	[JsonProperty]
	public Dictionary<string, int> MapTilesInventoryDictionary = new Dictionary<string, int>();

	public void AddMapTile(string key)
	{
		if(MapTilesInventoryDictionary.ContainsKey(key))
			MapTilesInventoryDictionary[key]++;
		else
		{
			MapTilesInventoryDictionary.Add(key, 1);
		}
	}
}
