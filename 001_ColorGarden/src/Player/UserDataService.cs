using System.Threading;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden.Api;
using ColorGarden.Dto.PlayerData;
using Infra.Communication.Strategy;

namespace ColorGarden.Player
{
    /// <summary>
    /// The player progress kept on the game server under the device's account. A request refused
    /// with an auth error is tried again after logging in; when it still fails the answer is null.
    /// </summary>
    public class UserDataService : IUserDataService
    {
        private readonly IPlayerDataApi _playerDataApi;
        private readonly IExecutionStrategies _executionStrategies;
        private readonly GameSession _gameSession;

        public UserDataService(IPlayerDataApi playerDataApi, IExecutionStrategies executionStrategies, GameSession gameSession)
        {
            _playerDataApi = playerDataApi;
            _executionStrategies = executionStrategies;
            _gameSession = gameSession;
        }

        /// <summary>
        /// Saves only while logged in: the startup load logs in and takes the server's copy first.
        /// </summary>
        public Task<SetPlayerDataResponse> SaveUserData(PlayerProgressData data, CancellationToken stopToken)
        {
            if (_gameSession.UserSession == null)
            {
                return Task.FromResult<SetPlayerDataResponse>(null);
            }

            return _executionStrategies.RetryOnAuthException<SetPlayerDataResponse, ApiResponseException>(
                () => _playerDataApi.SetData(data), null, stopToken);
        }

        public Task<PlayerDataResponse> GetUserData(CancellationToken stopToken)
        {
            return _executionStrategies.RetryOnAuthException<PlayerDataResponse, ApiResponseException>(
                () => _playerDataApi.GetData(), null, stopToken);
        }
    }
}
