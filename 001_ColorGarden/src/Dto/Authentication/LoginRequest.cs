// ReSharper disable InconsistentNaming
namespace ColorGarden.Dto.Authentication
{
    /// <summary>
    /// Login request carrying a login token plus the client type, version and time zone.
    /// </summary>
    public class LoginRequest
    {
        public string loginToken;
        public string clientType;
        public string clientVersion;
        public string timeZone;
    }
}
