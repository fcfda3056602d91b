// ReSharper disable InconsistentNaming
namespace ColorGarden.Dto.Authentication
{
    /// <summary>
    /// Registration result; LoginService passes LoginToken to StandaloneLogin to obtain the session
    /// tokens.
    /// </summary>
    public class RegistrationResponse
    {
        public string loginToken;
        public bool firstRegistration;
        public string LoginToken => loginToken;
        public bool FirstRegistration => firstRegistration;
    }
}
