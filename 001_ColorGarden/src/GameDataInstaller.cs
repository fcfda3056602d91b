/*
 * Deserializes the JSON text of an inspector-assigned TextAsset into a GameData object and binds
 * that single instance in the Zenject container for injection.
 */
using Game.BELBEREL_Engine.Scripts.Data;
using JellyTools.Utils;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "GameDataInstaller", menuName = "Installers/GameDataInstaller")]
public class GameDataInstaller : ScriptableObjectInstaller<GameDataInstaller>
{
    [SerializeField] public TextAsset _gameData;

    private GameData _mapsGameData;

    public override void InstallBindings()
    {
        // Parsing must come before binding; otherwise the container would receive a null GameData.
        InitGameData();
        Container.BindInstance(_mapsGameData);
    }

    private void InitGameData()
    {
        _mapsGameData = JsonUtil.Deserialize<GameData>(_gameData.text);
    }
}
