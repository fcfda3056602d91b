/*
 * Settings popup with exit, rate and sound buttons. It also plays sounds for the rate popup's
 * open, close and button events. Awake wires the buttons and the rate view events, hides the rate
 * button's parent, and sets two label texts. Start loads the saved sound flag and applies it.
 * Later clicks on the sound button toggle the flag and apply it again.
 */
using System.Collections.Generic;
using Core.HyperEngine;
using Infra.AudioManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Game.Scripts.UI
{
  public class SettingsPopup : MonoBehaviour, ISettingsPopup
  {
    [Inject] private IRateGameView _rateGameView;
    [Inject] private IViewAudioManager _viewAudioManager;
    
    [Header("Buttons")]
    [SerializeField] private Button _exitButton;
    [SerializeField] private Button _rateUsButton;
    [SerializeField] private Button _soundButton;

    [SerializeField] private string _facebookPageURL;
    
    [SerializeField] private UIAppearance _body;

    [SerializeField] private Image _soundButtonImage; 
    [SerializeField] private List<Sprite> _soundBtnStates;

    /// <summary>
    /// Always 0 or 1. It is the listener volume, the saved preference and the index into
    /// _soundBtnStates. The list therefore needs at least two sprites: index 0 for muted, 1 for on.
    /// </summary>
    private int _sound = 1;
    
    /// <summary>
    /// The setter switches the object and tells the body appearance to show or hide with animation.
    /// </summary>
    public bool IsActive { 
      get => gameObject.activeInHierarchy; 
      set
      {
        gameObject.SetActive(value);
        _body.Show(value, true);
      } 
    }

    private void Awake()
    {
      _exitButton.onClick.AddListener(OnExitClicked);
      _rateUsButton.onClick.AddListener(OnRateUsClicked);
      _soundButton.onClick.AddListener(OnSoundClicked);
      _rateGameView.PopupOpened += RateGameViewOnPopupOpened;
      _rateGameView.PopupClosed += RateGameViewOnPopupClosed;
      _rateGameView.ButtonClicked += RateGameViewOnButtonClicked;
      _rateUsButton.transform.parent.gameObject.SetActive(false);
      JniSdk.ModifyUILabelText(_soundButton.transform.parent, "Text", "声音");
      JniSdk.ModifyUILabelText(_soundButton.transform.parent.parent, "Settings/Text", "设置");
    }

    private void RateGameViewOnButtonClicked()
    {
      _viewAudioManager.PlaySound("ButtonClicked", "", PlayType.OneShot, false);
    }

    private void RateGameViewOnPopupClosed()
    {
      _viewAudioManager.StopSounds("Popup", true);
      _viewAudioManager.PlaySound("PopupClose", "Popup", PlayType.OneShot, false);
    }

    /// <summary>
    /// Stopping the Popup group first keeps open and close sounds from overlapping when the popup
    /// is toggled quickly.
    /// </summary>
    private void RateGameViewOnPopupOpened()
    {
      _viewAudioManager.StopSounds("Popup", true);
      _viewAudioManager.PlaySound("PopupOpen", "Popup", PlayType.OneShot, false);
    }

    private void Start()
    {
      // Defaults to 1 (sound on) when nothing is saved yet.
      _sound = PlayerPrefs.GetInt("SoundSettings", 1);
      ApplySoundChange();
    }

    private void OnSoundClicked()
    {
      _sound = _sound == 0 ? 1 : 0;
      ApplySoundChange();
    }

    /// <summary>
    /// Applies the volume, persists it and updates the icon in one place, so loading and toggling
    /// give the same result.
    /// </summary>
    private void ApplySoundChange()
    {
      AudioListener.volume = _sound;
      PlayerPrefs.SetInt("SoundSettings", _sound);
      _soundButtonImage.sprite = _soundBtnStates[_sound];
    }

    private void OnRateUsClicked()
    {
      ShowRateUsPopup();
    }

    /// <summary>
    /// Closes settings before triggering the rating, so both popups are not shown at once.
    /// </summary>
    public void ShowRateUsPopup()
    {
      OnExitClicked();
      _rateGameView.TriggerRating(true);
    }

    public void Close()
    {
      IsActive = false;
    }

    private void OnExitClicked()
    {
      Close();
    }
  }
}
