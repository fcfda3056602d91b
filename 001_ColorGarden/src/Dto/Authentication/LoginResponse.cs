/*
 * Session and refresh tokens returned by login, which LoginService stores as the user session.
 */
namespace ColorGarden.Dto.Authentication
{
    public class LoginResponse
    {
        public string sessionToken;
        public string refreshToken;
    }
}
