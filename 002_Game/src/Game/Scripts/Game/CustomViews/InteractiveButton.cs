using System;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.Game.CustomViews
{
    /// <summary>
    /// Button that slides horizontally by _offsetX when shown and snaps back to its stored position
    /// when hidden.
    /// </summary>
    public class InteractiveButton : MonoBehaviour, IResetPositionButtonView, IAnimatedView
    {
        [SerializeField] 
        private Button _button = default;
        
        [SerializeField] 
        private float _duration = default;

        [SerializeField] private float _offsetX = default;
        
        private RectTransform _rectTransform;
        private Vector2 _defaultAnchoredPos;
        
        public event Action Clicked;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            // Captured once in Awake; every hide restores this position, so later moves never
            // drift the rest point.
            _defaultAnchoredPos = _rectTransform.anchoredPosition;
            
            _button.onClick.AddListener(OnClicked);
        }

        public void SetActive(bool isActive) {
            // Stops any running slide first so a tween can't overwrite the instant position set
            // below.
            LeanTween.cancel(gameObject);

            gameObject.SetActive(isActive);

            if (isActive)
            {
                var pos = _defaultAnchoredPos;
                // Jumps straight to the shifted position: a default of 100 with an offset of 30
                // lands at 70.
                pos.x = CalculateMoveXPosition();
                _rectTransform.anchoredPosition = pos;
            }
            else
            {
                _rectTransform.anchoredPosition = _defaultAnchoredPos;
            }

            // Runs on every call, shown or hidden, after the position is set from the stored one,
            // so the button always ends 0.7 world units above it.
            transform.Translate(Vector3.up * 0.7f);
        }

        public void SetActiveAnimated(bool isActive) {   
            gameObject.SetActive(isActive);

            if (isActive)
            {
                LeanTween.cancel(gameObject);
                // The target is taken from the stored position, so showing while already shifted
                // slides no further.
                LeanTween.moveX(_rectTransform, CalculateMoveXPosition(), _duration).setEase(LeanTweenType.easeInBack);
            }
            else
            {
                _rectTransform.anchoredPosition = _defaultAnchoredPos;
            }
        }

        /// <summary>
        /// With the default isOn the result is the stored x minus _offsetX; passing false adds it
        /// instead.
        /// </summary>
        private float CalculateMoveXPosition(bool isOn = true)
        {
            var pos = _defaultAnchoredPos;
            return !isOn ? pos.x + _offsetX : pos.x - _offsetX;
        }

        private void OnClicked()
        {
            Clicked?.Invoke();
        }
    }
}
