/*
 * Game model contract holding game data and player progress, the current level's tile state and
 * the last unlocked map. It sets and saves user data, and saves tiles and world states. Tile state
 * can be looked up by map ID with coordinates as one Vector2Int or as separate x and z values.
 */
using Game.BELBEREL_Engine.Scripts.Data;
using Assets.Core.HyperEngine.Scripts.Meta;
using Core.HyperEngine.Scripts.Engine;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using UnityEngine;
using ColorGarden;

namespace Game.Scripts.Model
{
    public interface IGameModel
    {
        GameData GameData { get; }
        PlayerProgressData UserProgression { get; }

        TileState CurrentLevelState { get; }
        MapData LastUnlockedMapData { get; }

        void SetUserData(PlayerProgressData loadedData);

        void SaveUserData();

        TileState SetCurrentLevelState(Vector2Int levelPlacement);
        void InitializeWorldsPersistence();
        TileState GetTileState(string mapId, Vector2Int coords);
        TileState GetTileState(string mapId, int xCoord, int zCoord);
        void SaveTile(TileState tileState);

        void SaveWorldState(WorldState worldState);
        bool IsTileBoughByEnergy(Vector2Int levelPlacement);
    }
}
