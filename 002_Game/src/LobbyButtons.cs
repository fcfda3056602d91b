/*
 * Wires four lobby buttons to handlers that play a click sound, if an audio manager was assigned,
 * then raise a matching event. Listeners are registered in Start, so clicks before it do nothing.
 */
using Core.HyperEngine;
using Infra.AudioManager;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LobbyButtons : MonoBehaviour, IViewAudioRequester
{
    [SerializeField] private Button _collectionButton;
    [SerializeField] private Button _settingsButton;
    [SerializeField] private Button _storeButton;
    [Inject(Id = "VipButton")] private Button _vipButton;

    /// <summary>
    /// Null until the setter runs; the handlers use ?. so clicks stay silent without it.
    /// </summary>
    private IViewAudioManager _viewAudioManager;

    public IViewAudioManager ViewAudioManager
    {
        set => _viewAudioManager = value;
    }

    public event Action GalleryClicked;
    public event Action SettingsClicked;
    public event Action<string> StoreClicked;
    public event Action VipClicked;

    void Start()
    {
        _collectionButton.onClick.AddListener(OnCollection);
        _settingsButton.onClick.AddListener(OnSettingsClicked);
        _storeButton.onClick.AddListener(OnStoreClicked);
        _vipButton.onClick.AddListener(OnVipClicked);
        // The listener stays attached, so VipClicked fires only once something reactivates the
        // button.
        _vipButton.gameObject.SetActive(false);

        // Overwrites the "Text" label found under each button's parent.
        Core.HyperEngine.JniSdk.ModifyUILabelText(_settingsButton.transform.parent, "Text", "设置");
        Core.HyperEngine.JniSdk.ModifyUILabelText(_collectionButton.transform.parent, "Text", "场景");
        Core.HyperEngine.JniSdk.ModifyUILabelText(_storeButton.transform.parent, "Text", "商店");

        // Shifts the whole group up 0.6 units, once, at start.
        transform.Translate(0.6f * Vector3.up);
    }

    private void Show()
    {
        Core.HyperEngine.JniSdk.CallPosAds("intervalmainmenu", "StartGame");
    }

    /// <summary>
    /// Runs the gallery path, sound and event, without a UI click.
    /// </summary>
    public void ClickGalleryButton() => OnCollection();

    private void OnVipClicked()
    {
        _viewAudioManager?.PlaySound("ButtonClicked");
        VipClicked?.Invoke();
    }

    private void OnSettingsClicked()
    {
        _viewAudioManager?.PlaySound("ButtonClicked");
        SettingsClicked?.Invoke();
    }

    private void OnCollection()
    {
        _viewAudioManager?.PlaySound("ButtonClicked");
        GalleryClicked?.Invoke();
    }

    private void OnStoreClicked()
    {
        _viewAudioManager?.PlaySound("ButtonClicked");
        // Passes a fixed source string to listeners.
        StoreClicked?.Invoke("Lobby/GetBlocksClicked");
    }
}
