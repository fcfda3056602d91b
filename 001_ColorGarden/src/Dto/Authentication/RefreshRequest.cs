// ReSharper disable InconsistentNaming
namespace ColorGarden.Dto.Authentication
{
    /// <summary>
    /// Refresh request carrying the refresh token plus the client type, version and time zone.
    /// </summary>
    public class RefreshRequest
    {
        public string refreshToken;
        public string clientType;
        public string clientVersion;
        public string timeZone;
    }
}
