/*
 * Slides a UI element between on-screen and off-screen positions, with an optional fade. In pivot
 * mode it tweens the RectTransform pivot. In rect mode (_moveOnRect) it tweens anchoredPosition.
 * Awake places the element off screen first, and Show moves it either way. The fade tweens the
 * alpha of any TextAdapter, Image or CanvasGroup present on the object.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIAppearance : MonoBehaviour
{
    [SerializeField] 
    private Vector2 _pivotOnScreen = new Vector2(0.5f, 0.5f);
    [SerializeField] 
    private Vector2 _pivotOffScreen;
    [SerializeField] 
    private float _duration = 0.3f;

    [SerializeField]
    private bool _useFade;
    [SerializeField] 
    private bool _showOnStart;
    [SerializeField]
    private bool _moveOnRect;
    
    private Image _image;
    private RectTransform _rect;
    private TextAdapter _textAdapter;

    [HideInInspector] 
    public bool IsShown;
    
    private CanvasGroup _canvasGroup;

    public TextAdapter getTextAdapter()
    {
        return _textAdapter;
    }

    protected virtual void Awake()
    {
        _rect = GetComponent<RectTransform>();
        
        if (_moveOnRect)
        {
            // In rect mode, the serialized _pivotOnScreen is replaced by the position the element
            // has in the scene.
            _pivotOnScreen = _rect.anchoredPosition;
            _rect.anchoredPosition = _pivotOffScreen;
        }
        else
        {
            _rect.pivot = _pivotOffScreen;
        }

        if (_useFade)
        {
            // These components are looked up only when fading is on. Any of them may be missing,
            // and SetFadeMoment skips the missing ones.
            _textAdapter = GetComponent<TextAdapter>();
            _image = GetComponent<Image>();
            _canvasGroup = GetComponent<CanvasGroup>();
        }
    }
    
    [ContextMenu("Apply Current To Pivots")]
    public void ApplyCurrentToPivots()
    {
        // An editor menu action that sets both positions to the current anchored position.
        _pivotOnScreen = _pivotOffScreen = (transform as RectTransform).anchoredPosition;
    }
    
    protected virtual void Start()
    {
        if (_showOnStart)
        {
            Show(true);
        }
    }

    public virtual void Show(bool visibility, bool useTransition = true)
    {
        if (_moveOnRect)
        {
            MoveToDesitnationRect(visibility, useTransition);
        }
        else
        {
            MoveToDestinationPivot(visibility, useTransition);
        }
        
        // The fade always animates, even when useTransition is false.
        if (_useFade)
        {
            FadeToDestination(visibility);
        }
    }

    private void MoveToDestinationPivot(bool visibility, bool useTransition = true)
    {
        // IsShown changes at once, before the tween finishes.
        IsShown = visibility;

        var targetPivot = visibility ? _pivotOnScreen : _pivotOffScreen;
        // Covers Show being called before Awake has run.
        if (_rect == null)
        {
            _rect = GetComponent<RectTransform>();
        }

        if (!useTransition)
        {
            _rect.pivot = targetPivot;
            return;
        }

        LeanTween.value(gameObject, _rect.pivot, targetPivot, _duration).setOnUpdate(val =>
        {
            _rect.pivot = val;
        }).setEaseInOutCubic();
    }
    
    private void MoveToDesitnationRect(bool visibility, bool useTransition = true)
    {
        IsShown = visibility;

        var targetPivot = visibility ? _pivotOnScreen : _pivotOffScreen;
        if (_rect == null)
        {
            _rect = GetComponent<RectTransform>();
        }

        if (!useTransition)
        {
            _rect.anchoredPosition = targetPivot;
            return;
        }

        LeanTween.value(gameObject, _rect.anchoredPosition, targetPivot, _duration).setOnUpdate(val =>
        {
            _rect.anchoredPosition = val;
        }).setEaseInOutCubic();
    }

    private void FadeToDestination(bool visibility)
    {
        var targetAlpha = visibility ? 1 : 0;
        
        // The tweened value is a lerp factor from 0 to 1, not an alpha. Each frame lerps from the
        // current colour toward the target, which compounds and reaches the target when the factor
        // hits 1.
        LeanTween.value(gameObject, 0, 1, _duration).setOnUpdate((val) =>
        {
            SetFadeMoment(targetAlpha, val);
        }).setEaseInOutCubic();
    }

    private void SetFadeMoment(float targetAlpha, float lerpVal)
    {
        if (_textAdapter != null)
        {
            var color = _textAdapter.color;
            color.a = targetAlpha;
            _textAdapter.color = Color.Lerp(_textAdapter.color, color, lerpVal);
        }

        if (_image != null)
        {
            var color = _image.color;
            color.a = targetAlpha;
            _image.color = Color.Lerp(_image.color, color, lerpVal);
        }

        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, targetAlpha, lerpVal);
        }
    }
}
