/*
 * Binds four inspector-assigned config assets as single instances in the Zenject container, so
 * each can be injected by its own type.
 */
using ColorGarden;
using Game.Scripts.Data;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "GameSettingsInstaller", menuName = "Installers/GameSettingsInstaller")]
public class GameSettingsInstaller : ScriptableObjectInstaller<GameSettingsInstaller>
{
    [SerializeField] private GameResourcesConfig _gameResourcesConfig;
    [SerializeField] private EndDragEventConfig _endDragEventConfig;
    [SerializeField] private VipSubscriptionConfig _vipSubscriptionConfig;
    [SerializeField] private PurchaseStoreConfig _purchaseStoreConfig;

    public override void InstallBindings()
    {
        // Binding goes by each field's concrete type, so consumers ask for GameResourcesConfig,
        // EndDragEventConfig and the others directly.
        Container.BindInstance(_gameResourcesConfig);
        Container.BindInstance(_endDragEventConfig);
        Container.BindInstance(_vipSubscriptionConfig);
        Container.BindInstance(_purchaseStoreConfig);
    }
}
