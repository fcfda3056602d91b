namespace ColorGarden.Player
{
    /// <summary>
    /// The tokens of a logged-in user; kept in local storage between launches.
    /// </summary>
    public class UserSession
    {
        public string SessionToken { get; set; }
        public string RefreshToken { get; set; }
    }
}
