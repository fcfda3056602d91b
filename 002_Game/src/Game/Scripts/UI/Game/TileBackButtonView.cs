using System;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AudioManager;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.UI.Game
{
  public class TileBackButtonView : MonoBehaviour, ITileBackButtonView, ITileBackButtonTutorial
  {
    /// <summary>
    /// Looks up the component on every read instead of caching it.
    /// </summary>
    public RectTransform Transform { get { return GetComponent<RectTransform>(); } }

    public event Action Clicked;

    [SerializeField] private Button _button;

    private IViewAudioManager _viewAudioManager;

    /// <summary>
    /// Optional: when this is not set, clicks still raise Clicked but play no sound.
    /// </summary>
    public IViewAudioManager ViewAudioManager { set { _viewAudioManager = value; } }

    public void SetActive(bool isActive)
    {
      Show(isActive, false);
    }

    public void SetActiveAnimated(bool isActive)
    {
      Show(isActive, true);
    }

    private void Show(bool isActive, bool isAnimated)
    {
      // The object is activated before the appearance is told to show, because an inactive object
      // cannot run its show animation; hiding with animation leaves it active for the same reason.
      if (!isAnimated || isActive)
      {
        this.gameObject.SetActive(isActive);
      }
      UIAppearance appearance = GetComponent<UIAppearance>();
      if (appearance != null)
      {
        appearance.Show(isActive, isAnimated);
      }
    }

    private void Awake()
    {
      _button.onClick.AddListener(() =>
      {
        // The click sound plays before listeners run, in case a handler hides or disables this
        // button.
        _viewAudioManager?.PlaySound("ButtonClicked", "", PlayType.OneShot, false);
        Clicked?.Invoke();
      });
    }
  }
}
