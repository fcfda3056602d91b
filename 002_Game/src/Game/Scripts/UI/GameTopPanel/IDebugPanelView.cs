/*
 * Debug panel view with buttons for debug, ads, reset, coins, energy, VIP and experience, each
 * raising its own event. It toggles its panel and sets the ads button text. A proxy change reports
 * an on/off flag with an IPAddress, while SetProxyIp takes the address as text.
 */
using System;
using System.Net;
using Game.BELBEREL_Engine.Scripts.Common;

namespace Game.Scripts.UI.GameTopPanel
{
    public interface IDebugPanelView : IView
    {
        string AdsButtonText { set; }
        event Action OnDebugButtonClicked;
        event Action OnAdsButtonClicked;
        event Action OnResetButtonClicked;
        event Action OnCoinsButtonClicked;
        event Action OnEnergyButtonClicked;
        event Action OnVipButtonClicked;
        event Action OnExpButtonClicked;
        event Action<bool, IPAddress> OnProxyStateChanged;
        void SetPanelActive(bool isActive);
        void SetProxyIp(string ip);
    }
}
