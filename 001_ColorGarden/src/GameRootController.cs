/*
 * Runs the top-level game flow as a cycle between two child controllers. It starts the lobby, and
 * when the lobby completes it either reopens the lobby in reload state or opens the tile builder
 * with the lobby's coordinates and energy flag. When the tile builder completes, the lobby opens
 * again. The cycle continues through nested awaits and stops once a child does not complete or the
 * stop token is cancelled.
 */
using System.Threading.Tasks;
using ColorGarden.Lobby;
using ColorGarden.Lobby.Controllers;
using ColorGarden.Lobby.Controllers.Results;
using ColorGarden.TileBuilder;
using Infra.Controllers.Core;

namespace ColorGarden
{
    public class GameRootController : ControllerBase
    {
        public GameRootController(ControllerFactory controllerFactory)
            : base(controllerFactory)
        { }
        protected override async void OnStart()
        {
            await ShowLobby(LobbyState.StartApp);
        }

        private async Task ShowLobby(LobbyState lobbyState)
        {
            LobbyData lobbyData = new LobbyData();
            lobbyData.LobbyState = lobbyState;

            OperationResult<LobbyResult> lobbyResult = await this.CreateAndAddController<LobbyController, LobbyResult>(lobbyData);
            // Checking the stop token after the await ends the cycle if this controller was
            // stopped while the lobby was open.
            if (lobbyResult.IsCompleted && !StopToken.IsCancellationRequested)
            {
                if (lobbyResult.Result.Reload)
                {
                    await ShowLobby(LobbyState.Reload);
                }
                else
                {
                    await ShowTileBuilder(lobbyResult.Result);
                }
            }
        }

        private async Task ShowTileBuilder(LobbyResult lobbyResult)
        {
            TileBuilderData tileBuilderData =
                new TileBuilderData(lobbyResult.Coords, lobbyResult.SpendEnergy);

            OperationResult<TileBuilderResult> tileBuilderResult =
                await this.CreateAndAddController<TileBuilderController, TileBuilderResult>(tileBuilderData);

            if (tileBuilderResult.IsCompleted&& !StopToken.IsCancellationRequested)
            {
                await ShowLobby(LobbyState.FromTile);
            }
        }
    }
}
