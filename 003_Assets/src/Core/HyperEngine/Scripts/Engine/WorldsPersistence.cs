/*
 * Keeps world states keyed by MapId in a private dictionary that Json.NET serializes. AddWorld
 * replaces any entry with the same ID, GetWorldState returns null for an unknown ID, and
 * GetAllWorldStates returns a new list on each call.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Core.HyperEngine.Scripts.Engine
{
    [JsonObject]
    public class WorldsPersistence
    {
        [JsonProperty]
        private Dictionary<string, WorldState> _worldStates = new Dictionary<string, WorldState>();

        public void AddWorld(WorldState world)
        {
            // world.MapId must not be null, because a null dictionary key throws.
            _worldStates[world.MapId] = world;
        }

        public void ClearWorlds()
        {
            _worldStates.Clear();
        }

        public bool ContainsWorld(string mapId)
        {
            return _worldStates.ContainsKey(mapId);
        }

        public WorldState GetWorldState(string mapId)
        {
            WorldState worldState;
            _worldStates.TryGetValue(mapId, out worldState);

            return worldState;
        }

        public List<WorldState> GetAllWorldStates()
        {
            return _worldStates.Values.ToList();
        }
    }

    [JsonObject]
    public class WorldState
    {
        public string MapId;
        public string MapName;
        public bool IsMapUnlocked;
        public int RequiredStars;
    }
}
