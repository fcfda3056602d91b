namespace ColorGarden.Player
{
    /// <summary>
    /// The running game's user session; null while logged out.
    /// </summary>
    public class GameSession
    {
        public UserSession UserSession { get; private set; }

        public void UpdateUserSession(UserSession userSession)
        {
            UserSession = userSession;
        }
    }
}
