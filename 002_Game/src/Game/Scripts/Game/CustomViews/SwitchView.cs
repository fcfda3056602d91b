/*
 * Slider-backed on/off switch where the slider at its minimum means on and at its maximum means
 * off. The private IsOn setter only repaints the fill and labels. Every slider change recomputes
 * IsOn and raises SwitchDone.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.Game.CustomViews
{
    public class SwitchView : MonoBehaviour
    {
        [SerializeField] 
        private Image _fill = default;
        
        [SerializeField] 
        private TextMeshProUGUI _offLabel = default;
        
        [SerializeField] 
        private TextMeshProUGUI _onLabel = default;
        
        [SerializeField] 
        private Slider _slider = default;

        [SerializeField] 
        private Color _fillColor = default;

        public event Action<bool> SwitchDone;
        
        public bool IsOn {
            get => Math.Abs(_slider.value - _slider.minValue) < Double.Epsilon;
            private set {
                _fill.color = value ? Color.clear : _fillColor;
                _offLabel.text = value ? "" : "off";
                _onLabel.text = value ? "on" : "";
            }
        }

        private void Awake() => _slider.onValueChanged.AddListener(HandleValueChanged);

        public void InitializeSwitchView(bool isOn) {
            IsOn = isOn;
            // Changing the slider value here fires onValueChanged, so SwitchDone is raised
            // whenever the new value differs from the current one.
            _slider.value = isOn ? _slider.minValue : _slider.maxValue;
        }

        private void HandleValueChanged(float value) {
            IsOn = Math.Abs(_slider.value - _slider.minValue) < Double.Epsilon;
            
            SwitchDone?.Invoke(IsOn);
        }
    }
}
