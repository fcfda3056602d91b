using System;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using ColorGarden.Authentication.Api;
using ColorGarden.Dto.Authentication;
using ColorGarden.Player;
using Infra.Communication;
using Infra.Core;
using XLog;

namespace ColorGarden.Communication.Authentication.Login
{
    /// <summary>
    /// Login executor used by the session token pipeline step.
    /// </summary>
    public class LoginService : ILoginService
    {
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(LoginService));
        private readonly GameSession _gameSession;
        private readonly ILocalStorage _localStorage;
        private readonly IAuthenticationApi _authenticationApi;

        public LoginService(GameSession gameSession, ILocalStorage localStorage, IAuthenticationApi authenticationApi)
        {
            _gameSession = gameSession;
            _localStorage = localStorage;
            _authenticationApi = authenticationApi;
        }
        
        /// <summary>
        /// Refreshes with the stored refresh token; when there is none, or it has expired,
        /// registers and logs in with the login token. The new user session is kept in local
        /// storage and in the game session. Returns false when the server cannot be reached or
        /// refuses.
        /// </summary>
        public async Task<bool> Authenticate()
        {
            try
            {
                LoginResponse tokens = null;
                var refreshToken = _gameSession.UserSession?.RefreshToken;
                if (!string.IsNullOrEmpty(refreshToken))
                {
                    try
                    {
                        tokens = await _authenticationApi.Refresh(refreshToken);
                    }
                    catch (ApiResponseException e) when (e.ErrorCode == ResponseErrorCode.RefreshTokenExpired)
                    {
                    }
                }

                if (tokens == null)
                {
                    var registration = await _authenticationApi.StandaloneRegister();
                    tokens = await _authenticationApi.StandaloneLogin(registration.LoginToken);
                }

                var userSession = new UserSession
                {
                    SessionToken = tokens.sessionToken,
                    RefreshToken = tokens.refreshToken
                };
                _localStorage.SetData(userSession);
                _gameSession.UpdateUserSession(userSession);
                return true;
            }
            catch (Exception e)
            {
                Log.Error($"Authentication failed: {e.Message}");
                return false;
            }
        }
    }
}
