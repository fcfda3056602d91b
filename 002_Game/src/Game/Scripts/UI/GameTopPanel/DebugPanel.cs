/*
 * Debug overlay: a toggle button and a panel of buttons whose clicks are forwarded as events, plus
 * a text field for a proxy address. Awake wires every listener. If IronSourceManager has no
 * instance, the ads button is hidden and never wired. Otherwise its label reflects the current
 * Deliver flag. Each edit to the proxy field raises OnProxyStateChanged with an on/off flag and
 * the parsed address. Hiding the whole object also closes the inner panel, so it reopens
 * collapsed.
 */
using System;
using System.Net;
using Assets.Scripts.UI;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.UI.GameTopPanel
{
  public class DebugPanel : MonoBehaviour, IDebugPanelView
  {
    [Header("Debug button:")]
    [SerializeField] private Button _debugButton;

    [Header("Panel:")]
    [SerializeField] private GameObject _panel;
    [SerializeField] private Button _adsButton;
    [SerializeField] private Button _resetButton;
    [SerializeField] private Button _coinsButton;
    [SerializeField] private Button _energyButton;
    [SerializeField] private Button _vipButton;
    [SerializeField] private Button _expButton;
    [SerializeField] private TextAdapter _adsBtnText;
    [SerializeField] private InputField _proxyAddress;

    public event Action OnDebugButtonClicked;
    public event Action OnAdsButtonClicked;
    public event Action OnResetButtonClicked;
    public event Action OnCoinsButtonClicked;
    public event Action OnEnergyButtonClicked;
    public event Action OnVipButtonClicked;
    public event Action OnExpButtonClicked;
    
    /// <summary>
    /// Receives true plus the address for a valid four-part IP, otherwise false plus
    /// IPAddress.None.
    /// </summary>
    public event Action<bool, IPAddress> OnProxyStateChanged; 

    public string AdsButtonText { set { _adsBtnText.text = value; } }

    private void Awake()
    {
      InitiallizeButtons();
    }

    private void InitiallizeButtons()
    {
      _debugButton.onClick.AddListener(DebugPanelOnDebugButtonClicked);

      _resetButton.onClick.AddListener(DebugPanelOnResetButtonClicked);
      _coinsButton.onClick.AddListener(DebugPanelOnCoinsButtonClicked);
      _energyButton.onClick.AddListener(DebugPanelOnEnergyButtonClicked);
      _vipButton.onClick.AddListener(DebugPanelOnVipButtonClicked);
      _expButton.onClick.AddListener(DebugPanelOnExpButtonClicked);

      _proxyAddress.onValueChanged.AddListener(OnProxyTextChanged);
      
      // This check comes last so the other buttons and the proxy field are wired even when the ads
      // button is hidden.
      if (IronSourceManager.instance == null)
      {
        _adsButton.gameObject.SetActive(false);
        return;
      }
      _adsButton.onClick.AddListener(DebugPanelOnAdsButtonClicked);
      _adsBtnText.text = IronSourceManager.instance.Deliver ? "Ads On" : "Ads Off";
    }

    /// <summary>
    /// Setting the text fires onValueChanged, so this also raises OnProxyStateChanged for the new
    /// value.
    /// </summary>
    public void SetProxyIp(string ip)
    {
      _proxyAddress.text = ip;
    }

    /// <summary>
    /// Fires on every edit. Only text that parses as a four-part IP address enables the proxy;
    /// empty or partial input disables it and passes IPAddress.None.
    /// </summary>
    private void OnProxyTextChanged(string text)
    {
      if (!string.IsNullOrEmpty(text))
      {
        var address = IPAddress.None;
        if (IPAddress.TryParse(text, out address) && text.Split('.').Length == 4)
        {
          OnProxyStateChanged?.Invoke(true, address);
          return;
        }
      }

      OnProxyStateChanged?.Invoke(false, IPAddress.None);  
    }

    private void DebugPanelOnAdsButtonClicked()
    {
      OnAdsButtonClicked?.Invoke();
    }

    private void DebugPanelOnResetButtonClicked()
    {
      OnResetButtonClicked?.Invoke();
    }

    private void DebugPanelOnCoinsButtonClicked()
    {
      OnCoinsButtonClicked?.Invoke();
    }

    private void DebugPanelOnEnergyButtonClicked()
    {
      OnEnergyButtonClicked?.Invoke();
    }

    private void DebugPanelOnVipButtonClicked()
    {
      OnVipButtonClicked?.Invoke();
    }

    private void DebugPanelOnExpButtonClicked()
    {
      OnExpButtonClicked?.Invoke();
    }

    private void DebugPanelOnDebugButtonClicked()
    {
      OnDebugButtonClicked?.Invoke();
    }

    /// <summary>
    /// Showing the object leaves the inner panel as it was; hiding also closes the panel.
    /// </summary>
    public void SetActive(bool isActive)
    {
      gameObject.SetActive(isActive);
      if (!isActive)
      {
        SetPanelActive(isActive);
      }
    }

    public void SetPanelActive(bool isActive)
    {
      _panel.SetActive(isActive);
    }
  }
}
