using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using ColorGarden;
using ColorGarden.Player;
using Core.HyperEngine.Scripts.Engine;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Game.RecommendLevel;
using JellyTools.Utils;
using UnityEngine;

namespace Game.Scripts.Model
{
    /// <summary>
    /// Game data, the maps of every world, the current world and tile, and the player progress
    /// kept through PlayerProgression.
    /// </summary>
    public class GameModel : IGameModel
    {
        private readonly Dictionary<string, MapData> _maps = new Dictionary<string, MapData>();
        private readonly RecommendedStarsManager _recommendedStarsManager = new RecommendedStarsManager();
        private readonly IUserDataService _userDataService;
        private int _currentMapIndex;

        public GameModel(IUserDataService userDataService)
        {
            _userDataService = userDataService;
        }

        public GameData GameData { get; private set; }
        public PlayerProgressData UserProgression => PlayerProgression.GetPlayerProgress();
        public TileState CurrentLevelState { get; private set; }

        public MapDescription CurrentMapDescription => GameData.maps[_currentMapIndex];
        public MapData CurrentMapData => _maps[CurrentMapDescription.id];

        /// <summary>
        /// The last map in list order whose required stars the player has collected.
        /// </summary>
        public MapDescription LastUnlockedMapDescription =>
            GameData.maps.LastOrDefault(m => _maps[m.id].RequiredStarsAmount <= UserProgression.StarsCollected) ?? GameData.maps[0];
        public MapData LastUnlockedMapData => _maps[LastUnlockedMapDescription.id];

        /// <summary>
        /// Raised with the description of the world whose map became the current one.
        /// </summary>
        public event Action<MapDescription> OnMapDataIsLoaded;

        /// <summary>
        /// Reads the maps list and the map of every world in GameLogic.WorldsAccess; the current
        /// world is the one last played, or the first.
        /// </summary>
        public void Init(TextAsset gameData)
        {
            GameData = JsonUtil.Deserialize<GameData>(gameData.text);
            foreach (var world in GameLogic.instance.WorldsAccess)
            {
                _maps[world.Id] = JsonUtil.Deserialize<MapData>(world.JsonAsset.text);
            }

            _currentMapIndex = Math.Max(0, GameData.maps.FindIndex(m => m.id == UserProgression.LastMapPlayed));
        }

        public void LoadCurrentWorld()
        {
            LoadWorld(_currentMapIndex);
        }

        /// <summary>
        /// Does nothing on the first world.
        /// </summary>
        public void LoadPrevWorld()
        {
            if (_currentMapIndex > 0)
                LoadWorld(_currentMapIndex - 1);
        }

        /// <summary>
        /// Does nothing on the last world.
        /// </summary>
        public void LoadNextWorld()
        {
            if (_currentMapIndex < GameData.maps.Count - 1)
                LoadWorld(_currentMapIndex + 1);
        }

        /// <summary>
        /// Makes the world current, bakes the block images its map uses and raises
        /// OnMapDataIsLoaded.
        /// </summary>
        private void LoadWorld(int index)
        {
            _currentMapIndex = index;
            TileImageProvider.instance.EndMapRender();
            TileImageProvider.instance.StartMapRender(CurrentMapData);
            OnMapDataIsLoaded?.Invoke(CurrentMapDescription);
        }

        public TileMapData GetTileMapData(string mapId, int x, int z)
        {
            return _maps[mapId].GetTile(x, z);
        }

        public TileMapData GetCurrentTileData(int x, int z)
        {
            return CurrentMapData.GetTile(x, z);
        }

        public TileMapData GetCurrentTileData(Vector2Int coords)
        {
            return GetCurrentTileData(coords.x, coords.y);
        }

        /// <summary>
        /// A tile asked for the first time gets a new state, stored in TilesPersistency.
        /// </summary>
        public TileState GetTileState(string mapId, int xCoord, int zCoord)
        {
            var tilesPersistency = UserProgression.TilesPersistency;
            var state = tilesPersistency.GetTileState($"{mapId},{xCoord},{zCoord}");
            if (state == null)
            {
                state = new TileState { MapId = mapId, Coords = new Coords2D { x = xCoord, y = zCoord } };
                tilesPersistency.AddTile(state);
            }

            return state;
        }

        public TileState GetTileState(string mapId, Vector2Int coords)
        {
            return GetTileState(mapId, coords.x, coords.y);
        }

        public TileState GetTileStateInCurrentMap(Vector2Int coords)
        {
            return GetTileState(CurrentMapDescription.id, coords);
        }

        public TileState SetCurrentLevelState(Vector2Int levelPlacement)
        {
            CurrentLevelState = GetTileStateInCurrentMap(levelPlacement);
            return CurrentLevelState;
        }

        /// <summary>
        /// Also makes the tile the current level, as its access is being asked for.
        /// </summary>
        public bool IsTileBoughByEnergy(Vector2Int levelPlacement)
        {
            return SetCurrentLevelState(levelPlacement).IsBoughtByEnergy;
        }

        public void SaveTile(TileState tileState)
        {
            UserProgression.TilesPersistency.AddTile(tileState);
            SaveUserData();
        }

        /// <summary>
        /// Adds a state for every world not yet kept, with the stars its map requires; a world
        /// that requires no stars starts unlocked.
        /// </summary>
        public void InitializeWorldsPersistence()
        {
            var worldsPersistence = UserProgression.WorldsPersistence;
            foreach (var map in GameData.maps.Where(m => !worldsPersistence.ContainsWorld(m.id)))
            {
                var requiredStars = _maps[map.id].RequiredStarsAmount;
                worldsPersistence.AddWorld(new WorldState { MapId = map.id, MapName = map.name, RequiredStars = requiredStars, IsMapUnlocked = requiredStars == 0 });
            }

            SaveUserData();
        }

        public WorldState GetWorldState(MapDescription map)
        {
            return UserProgression.WorldsPersistence.GetWorldState(map.id);
        }

        public List<WorldState> GetWorldStates()
        {
            return UserProgression.WorldsPersistence.GetAllWorldStates();
        }

        public void SaveWorldState(WorldState worldState)
        {
            UserProgression.WorldsPersistence.AddWorld(worldState);
            SaveUserData();
        }

        /// <summary>
        /// Until the free layers are done the second-star way is used, then the full way; both
        /// weigh the paid coins against the decoration blocks not yet drawn.
        /// </summary>
        public int GetRecommendedStarsAmountForLevel(TileMapData tileData, TileState state)
        {
            var remainingBlocks = 0;
            for (var x = 0; x < tileData.Width; x++)
                for (var y = TileMapData.DECORATION_HEIGHT; y < tileData.Height; y++)
                    for (var z = 0; z < tileData.Depth; z++)
                        if (tileData.GetBlockId(x, y, z) != 0 && !state.ContainsBlock(new Vector3Int(x, y, z)))
                            remainingBlocks++;

            var coins = UserProgression.GameWealth.PaidCoins.Amount;
            _recommendedStarsManager.RecommendStarsWay = state.CompletedHight < TileMapData.DECORATION_HEIGHT
                ? (IRecommendWay)new SecondRecommendedStar(coins, tileData.DecorationCost)
                : new FullRecommendedStars(coins, tileData.DecorationCost);
            _recommendedStarsManager.ExecuteRecommendWay(remainingBlocks);
            return _recommendedStarsManager.RecommendedStarsAmount;
        }

        /// <summary>
        /// Replaces the progress (e.g. with the one loaded from the server) and keeps it locally.
        /// </summary>
        public void SetUserData(PlayerProgressData loadedData)
        {
            PlayerProgression.SetPlayerProgressData(loadedData);
            SaveUserData();
        }

        /// <summary>
        /// Keeps the progress locally and sends it to the game server without waiting.
        /// </summary>
        public void SaveUserData()
        {
            PlayerProgression.SavePlayerProgress();
            _userDataService.SaveUserData(UserProgression, CancellationToken.None);
        }
    }
}
