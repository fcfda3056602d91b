/*
 * Calls the user-data server endpoints to read and store player progress. Each request sends the
 * current session token as a header and is handed to the injected conveyor, which serializes it
 * with Newtonsoft JSON.
 */
using System.Threading.Tasks;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Network;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden.Communication.Communicators;
using ColorGarden.Dto.PlayerData;
using ColorGarden.Player;
using Core.Http;
using Infra.Communication;
using Newtonsoft.Json;

namespace ColorGarden.Api
{
    public class PlayerDataApi : IPlayerDataApi
    {
        private readonly IRequestConveyor _conveyor;
        private readonly GameSession _gameSession;

        public PlayerDataApi(GameSession gameSession, IRequestConveyor conveyor)
        {
            _gameSession = gameSession;
            _conveyor = conveyor;
        }

        public Task<PlayerDataResponse> GetData()
        {
            // The token is read on every call, so a newer session is picked up. With no session
            // the header is still added, with a null value.
            var sessionToken = _gameSession.UserSession?.SessionToken;
            var rpc = new RpcAddress(ServerCommunicator.UserData, "get-user-data", placement: RequestPlacement.Url,
                headers: new()
                {
                    { "sessionToken", sessionToken }
                }).WithExpectNonSuccessStatusCode();
            // Reads send no fields of their own: the body factory returns the fields of an empty
            // UniformRequest.
            return _conveyor.MakeRequest<PlayerDataResponse>(rpc, () => new UniformRequest().Fields,
                new RequestExecutionParams(false), JsonConvert.SerializeObject);
        }

        public Task<SetPlayerDataResponse> SetData(PlayerProgressData data)
        {
            var sessionToken = _gameSession.UserSession?.SessionToken;
            var rpc = new RpcAddress(ServerCommunicator.UserData, "set-user-data", placement: RequestPlacement.Body,
                    method: HttpMethod.Post,
                    headers: new()
                    {
                        { "sessionToken", sessionToken }
                    })
                .WithExpectNonSuccessStatusCode();

            // Unlike the read, the write is a POST whose body wraps the progress under userData.
            return _conveyor.MakeRequest<SetPlayerDataResponse>(rpc, () => new PlayerDataRequest { userData = data },
                new RequestExecutionParams(false), JsonConvert.SerializeObject);
        }
    }

    public interface IPlayerDataApi
    {
        Task<PlayerDataResponse> GetData();
        Task<SetPlayerDataResponse> SetData(PlayerProgressData data);
    }
}
