namespace ColorGarden.Lobby.Controllers
{
    /// <summary>
    /// Lobby argument: the path the lobby is entered from.
    /// </summary>
    public class LobbyData
    {
        public LobbyState LobbyState { get; set; }
    }
}
