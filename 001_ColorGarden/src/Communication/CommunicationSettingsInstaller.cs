using UnityEngine;
using Zenject;

namespace ColorGarden.Communication
{
    /// <summary>
    /// The game's communication settings: the game server on this machine, communication on. The
    /// host sets the port of the server it started.
    /// </summary>
    [CreateAssetMenu(fileName = "CommunicationSettingsInstaller", menuName = "Installers/CommunicationSettingsInstaller")]
    public class CommunicationSettingsInstaller : ScriptableObjectInstaller<CommunicationSettingsInstaller>
    {
        public const string DefaultUrlBase = "http://127.0.0.1:8085/";

        [SerializeField] public CommunicationSettings _communicationSettings = new CommunicationSettings
        {
            ProdUrlBase = DefaultUrlBase,
            PreprodUrlBase = DefaultUrlBase,
            RegistrationService = "auth/",
            LoginService = "auth/",
            UserDataService = "user/",
            EnableServerCommunication = true
        };

        public override void InstallBindings()
        {
            Container.BindInstance(_communicationSettings);
        }
    }
}
