using System;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden
{
    /// <summary>
    /// Full-screen panel that keeps input out during the tutorial; a tap on it is reported, so the
    /// tutorial can press what it points at.
    /// </summary>
    public class TutorialScreenBlocker : MonoBehaviour
    {
        [SerializeField] private Button _button;

        public event Action Clicked;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        private void Awake()
        {
            _button.onClick.AddListener(() => Clicked?.Invoke());
        }
    }
}
