/*
 * Binds the inspector-assigned list of LocalNotificationSettings as one instance, so consumers
 * inject the whole List<LocalNotificationSettings> rather than single entries.
 */
using System.Collections.Generic;
using ColorGarden.Notification.Settings;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "LocalNotificationSettingsInstaller", menuName = "Installers/LocalNotificationSettingsInstaller")]
public class LocalNotificationSettingsInstaller : ScriptableObjectInstaller<LocalNotificationSettingsInstaller>
{
    [SerializeField] private List<LocalNotificationSettings> _settings;

    public override void InstallBindings()
    {
        Container.BindInstance(_settings);
    }
}
