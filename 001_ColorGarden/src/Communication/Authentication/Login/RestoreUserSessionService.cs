/*
 * At startup, copies any user session saved in local storage into the game session. This makes the
 * refresh token from a previous run available when LoginService.Authenticate runs.
 */
using System.Threading;
using System.Threading.Tasks;
using ColorGarden.Player;
using Infra.Core;

namespace ColorGarden.Communication.Authentication.Login
{
    public class RestoreUserSessionService : IService
    {
        private readonly ILocalStorage _localStorage;
        private readonly GameSession _gameSession;

        public RestoreUserSessionService(
            ILocalStorage localStorage,
            GameSession gameSession)
        {
            _localStorage = localStorage;
            _gameSession = gameSession;
        }
        
        public Task Initialize(CancellationToken stopToken)
        {
            var userSession = _localStorage.GetData<UserSession>();
            // Null means no session was stored, and the game session is left untouched.
            if (userSession != null)
            {
                _gameSession.UpdateUserSession(userSession);
            }
            // No asynchronous work is done, so an already completed task is returned.
            return Task.FromResult(true);
        }
    }
}
