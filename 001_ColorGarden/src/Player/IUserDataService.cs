/*
 * Async contract for saving and loading player progress. Each call can be stopped by a
 * cancellation token and returns the same response types as IPlayerDataApi.
 */
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden.Api;
using ColorGarden.Dto.PlayerData;

namespace ColorGarden.Player
{
    public interface IUserDataService
    {
        Task<SetPlayerDataResponse> SaveUserData(PlayerProgressData data, CancellationToken stopToken);
        Task<PlayerDataResponse> GetUserData(CancellationToken stopToken);
    }
}
