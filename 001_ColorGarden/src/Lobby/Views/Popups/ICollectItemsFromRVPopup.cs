/*
 * Popup with a write-only Amount text that also implements IBesierPointable.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ICollectItemsFromRVPopup : IPopup, IBesierPointable
    {
        string Amount { set; }
    }
}
