/*
 * Generic two-button popup view that forwards close and submit clicks as its Closed and Submitted
 * events and toggles its GameObject on SetActive.
 */
using System;
using Core.HyperEngine;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class Popup : MonoBehaviour, IPopup
    {
        public event Action Closed;
        public event Action Submitted;

        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _submitButton;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
        
        /// <summary>
        /// Virtual so that derived popups can extend it; an override must call base.Awake, or the
        /// buttons are never wired.
        /// </summary>
        protected virtual void Awake()
        {
            Initialize();
        }

        private void Initialize()
        {
            InitializeButtons();
        }

        private void InitializeButtons()
        {
            // The null checks let a prefab leave out either button.
            _closeButton?.onClick.AddListener(PopupOnCloseButtonClicked);
            _submitButton?.onClick.AddListener(PopupOnSubmitButtonClicked);
        }

        private void PopupOnCloseButtonClicked() =>Closed?.Invoke();

        private void PopupOnSubmitButtonClicked() => Submitted?.Invoke();
    }
}
