/*
 * Serializable settings for server communication: base URLs, per-service path segments, and a
 * switch that turns all server requests on or off.
 */
namespace ColorGarden.Communication
{
    [System.Serializable]
    public class CommunicationSettings
    {   
        public string ProdUrlBase;
        public string PreprodUrlBase;
        public string RegistrationService;
        public string LoginService;
        public string UserDataService;
        public bool EnableServerCommunication;
    }
}
