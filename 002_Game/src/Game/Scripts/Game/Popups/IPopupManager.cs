/*
 * Popup manager contract that turns the background fade on or off.
 */
namespace Game.Scripts.Game.Popups
{
    public interface IPopupManager
    {
        void SetFadeActive(bool isActive);
    }
}
