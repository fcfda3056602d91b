/*
 * Shows the coin balance, the coin rate, and a harvest area that switches between a countdown and
 * a collect button. Awake wires both buttons and builds Point from the coin icon and canvas. Both
 * click handlers play the click sound before raising their events, so ViewAudioManager must be set
 * before the first click or the handler throws. CollectHarvestedCoins takes the same path as a
 * real press on the collect button.
 */
using System;
using Assets.Game.Scripts.UI;
using Game.Scripts.Utilities;
using Infra.AtoB;
using Infra.AudioManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.UI.GameTopPanel
{
  public class CoinsView : MonoBehaviour, ICoinsView
  {
    #region Constants

    private const string CoinsPerMinFormat = "{0} / HOUR";

    #endregion

    #region Fields

    [SerializeField] private Button _addMoreButton;
    [SerializeField] private TextMeshProUGUI _coinAmountLabel;
    [SerializeField] private TextMeshProUGUI _infoCoinPerMin;
    [SerializeField] private HitScaler _coinScaler;
    [SerializeField] private HitScaler _coinPerMinScaler;

    [SerializeField] private GameObject _timerState;
    [SerializeField] private TextMeshProUGUI _collectTimerText;

    [SerializeField] private GameObject _collectState;
    [SerializeField] private Button _collectButton;
    [SerializeField] private TextMeshProUGUI _readyToCollectCoinsAmount;

    [SerializeField] private Transform _coinIconTransform;
    [SerializeField] private Canvas _canvas;

    private IViewAudioManager _viewAudioManager;
    #endregion

    #region IViewAudioRequester

    public IViewAudioManager ViewAudioManager { set { _viewAudioManager = value; } }

    #endregion

    public RectTransform CollectButton
    {
      get { return _collectButton.GetComponent<RectTransform>(); }
    }

    #region ICoinsView

    public event Action CollectHarvestedCoinsClicked;
    public event Action AddMoreCoinsClicked;
    public BesierPointInput Point { get; private set; }

    /// <summary>
    /// Calls Hit on the scaler each time a value is written, even an unchanged one; the number is
    /// shown in shortened form.
    /// </summary>
    public double CoinAmount
    {
      set
      {
        _coinScaler.Hit(1);
        _coinAmountLabel.text = StringExtensions.ToShortenedString(value);
      }
    }

    /// <summary>
    /// Rates below 1 are shown in hundredths with a C suffix, e.g. 0.456 → Math.Round(45.6) = 46 →
    /// "46C"; rates of 1 or more keep one decimal, e.g. 2.34 → 2.3. Math.Round rounds midpoints to
    /// even, so 0.125 → 12.5 → 12.
    /// </summary>
    public double CoinPerMin
    {
      set
      {
        _coinPerMinScaler.Hit(1);
        if (value < 1)
        {
          _infoCoinPerMin.text = String.Format("{0} / 小时", ((Math.Round(value * 100)) + "C"));
        }
        else
        {
          _infoCoinPerMin.text = (Math.Round(value, 1)) + " / 小时";
        }
      }
    }

    /// <summary>
    /// Exactly one of the two states is visible at a time: the countdown while waiting, the collect
    /// button when coins are ready.
    /// </summary>
    public void SetReadyToCollect(bool isReadyToCollect)
    {
      _timerState.SetActive(!isReadyToCollect);
      _collectState.SetActive(isReadyToCollect);
    }

    public void UpdateTimerView(TimeSpan timeSpan)
    {
      _collectTimerText.text = "COLLECT IN: " + TimeSpanUtil.GetFormattedTime(timeSpan);
    }

    /// <summary>
    /// Lets code start a collect as if the button were pressed, including the click sound.
    /// </summary>
    public void CollectHarvestedCoins()
    {
      HandleOnCollectCLick();
    }

    /// <summary>
    /// Writes the raw double with no shortening, unlike CoinAmount.
    /// </summary>
    public void SetReadyToCollectValue(double value)
    {
      _readyToCollectCoinsAmount.text = value.ToString();
    }

    #endregion

    #region Unity Lifecycle

    private void Awake()
    {
      Initialize();
    }

    #endregion

    #region Methods

    private void Initialize()
    {
      InitializeButtons();
      InitializePoint();
    }

    private void InitializeButtons()
    {
      _addMoreButton.onClick.AddListener(HandleOnAddMoreClicked);
      _collectButton.onClick.AddListener(HandleOnCollectCLick);
    }

    private void InitializePoint()
    {
      Point = new BesierPointInput
      {
        Point = _coinIconTransform,
        Canvas = _canvas
      };
    }

    private void HandleOnAddMoreClicked()
    {
      _viewAudioManager.PlaySound("ButtonClicked", "", PlayType.OneShot, false);
      AddMoreCoinsClicked?.Invoke();
    }

    private void HandleOnCollectCLick()
    {
      _viewAudioManager.PlaySound("ButtonClicked", "", PlayType.OneShot, false);
      CollectHarvestedCoinsClicked?.Invoke();
    }

    #endregion
  }
}
