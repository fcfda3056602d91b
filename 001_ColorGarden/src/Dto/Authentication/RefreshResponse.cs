/*
 * Login response with read-only PascalCase accessors over the same two token fields.
 */
namespace ColorGarden.Dto.Authentication
{
    public class RefreshResponse : LoginResponse
    {
        public string SessionToken => sessionToken;
        public string RefreshToken => refreshToken;
    }
}
