/*
 * Popup with a close button and a let's-colour button, reporting their clicks as Closed and
 * Submitted. Listeners are added in Awake, so each button gets one listener per instance.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class VipMemberPopup : MonoBehaviour, IVipMemberPopup
    {
        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _letsColorButton;

        public event Action Closed;
        public event Action Submitted;

        public void SetActive(bool isActive)
        {
            Closed?.Invoke();
        }

        private void Awake()
        {
            InitButtons();
        }

        /// <summary>
        /// Called only from Awake, so the listeners are registered once for the object's lifetime.
        /// </summary>
        private void InitButtons()
        {
            _closeButton.onClick.AddListener(HandleCloseButtonClick);
            _letsColorButton.onClick.AddListener(HandleLetsColorButtonClick);
        }

        private void HandleLetsColorButtonClick()
        {
            Submitted?.Invoke();
        }

        private void HandleCloseButtonClick()
        {
            Closed?.Invoke();
        }
    }
}
