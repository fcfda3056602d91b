/*
 * Stores tile states in a dictionary keyed by TileState.ToString, which is map,x,y. Only the
 * private dictionary is written to JSON; the serializer ignores both public views.
 */
using System.Collections.Generic;
using Core.HyperEngine.Scripts.Engine;
using Newtonsoft.Json;
using UnityEngine;

namespace ColorGarden
{
    [JsonObject]
    public class TilesPersistency
    {
        [JsonProperty]
        private Dictionary<string, TileState> _tileDictionary = new Dictionary<string, TileState>();

        [JsonIgnore]
        public IEnumerable<TileState> TileEnumerable
        {
            get { return _tileDictionary.Values; }
        }

        [JsonIgnore]
        public Dictionary<string, TileState> TileDictionary
        {
            get { return _tileDictionary; }
        }

        public bool ContainsTile(TileState tile)
        {
            return ContainsTile(tile.ToString());
        }

        public bool ContainsTile(string key)
        {
            return _tileDictionary.ContainsKey(key);
        }

        /// <summary>
        /// Adding a tile whose key already exists replaces the stored state, so each map position
        /// keeps exactly one state.
        /// </summary>
        public void AddTile(TileState tile)
        {
            _tileDictionary[tile.ToString()] = tile;
        }

        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public TileState GetTileState(string key)
        {
            TileState tileState;
            _tileDictionary.TryGetValue(key, out tileState);
            return tileState;
        }
    }
}
