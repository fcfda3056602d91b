using System.Threading.Tasks;
using ColorGarden.Authentication.Api;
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
        /// Returns false without contacting the server.
        /// </summary>
        public async Task<bool> Authenticate()
        {
            return false;
        }
    }
}
