/*
 * Settings popup contract: active flag, closing, and showing the rate-us popup.
 */
namespace Game.Scripts.UI
{
    public interface ISettingsPopup
    {
        bool IsActive { get; set; }
        void Close();
        void ShowRateUsPopup();
    }
}
