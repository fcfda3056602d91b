/*
 * Shows the block-energy count and the countdown to the next energy point, and reports presses of
 * the add-more button. Awake wires the button and builds Point from the icon transform and canvas,
 * so Point is null before Awake runs. A click plays the click sound if an audio manager was set,
 * then raises AddMoreClicked.
 */
using System;
using Game.Scripts.UI;
using Infra.AtoB;
using Infra.AudioManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.UI.GameTopPanel
{
  public class BlockBoxView : MonoBehaviour, IBlockBoxView
  {
    [Header("Buttons:")]
    [SerializeField] private Button _addMoreButton;

    [Header("Texts:")]
    [SerializeField] private TextMeshProUGUI _timer;
    [SerializeField] private TextMeshProUGUI _blockEnergyAmountTxt;

    [SerializeField] private Transform _blockBoxIconTransform;
    [SerializeField] private Canvas _canvas;

    private IViewAudioManager _viewAudioManager;

    private int _blockEnergyAmount;
    
    
    public event Action  AddMoreClicked;
    
    public IViewAudioManager ViewAudioManager { set { _viewAudioManager = value; } }
    
    public string TimeValue { get { return _timer.text; } set { _timer.text = value; } }

    /// <summary>
    /// The setter keeps the cached number and the label in step, so the getter returns the last
    /// value set rather than reading the text.
    /// </summary>
    public int BlockEnergyAmount
    { 
      get => _blockEnergyAmount; 
      set
      { 
        _blockEnergyAmount = value; 
        _blockEnergyAmountTxt.text = value.ToString();
      }
    }

    /// <summary>
    /// Target for fly-to animations: the block box icon together with the canvas it is drawn on.
    /// </summary>
    public BesierPointInput Point { get; private set; }

    public void UpdateNextEnergyTimer(TimeSpan timeSpan)
    {
      _timer.text = TimeSpanUtil.GetFormattedTime(timeSpan);
    }

    private void Awake()
    {
      InitializeButtons();
      InitializePoint();
    }
    
    private void InitializeButtons()
    {
      _addMoreButton.onClick.AddListener(HandleOnAddMoreClicked);
    }

    private void InitializePoint()
    {
      Point = new BesierPointInput
      {
        Point = _blockBoxIconTransform,
        Canvas = _canvas
      };
    }

    private void HandleOnAddMoreClicked()
    {
      _viewAudioManager?.PlaySound("ButtonClicked", "", PlayType.OneShot, false);
      AddMoreClicked?.Invoke();
    }
  }
}
