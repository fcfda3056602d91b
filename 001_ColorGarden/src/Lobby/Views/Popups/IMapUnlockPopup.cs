/*
 * Unlock popup with a readable and writable world name label.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IMapUnlockPopup : IPopup
    {
        string WorldNameLabel { get; set; }
    }
}
