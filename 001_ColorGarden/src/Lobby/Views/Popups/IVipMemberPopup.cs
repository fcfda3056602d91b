namespace ColorGarden.Lobby.Views.Popups
{
    /// <summary>
    /// Welcome popup for VIP members; Submitted is its "let's color" button.
    /// </summary>
    public interface IVipMemberPopup : IPopup
    {
    }
}
