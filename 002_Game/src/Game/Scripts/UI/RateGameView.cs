/*
 * Shows the popup on request unless GameManager says not to ask, and raises PopupOpened whenever
 * it shows it. Each button raises ButtonClicked first and ends in Close, which hides the popup and
 * raises PopupClosed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.UI
{
    /// <summary>
    /// Rate-us popup: rating opens the store page and is remembered; later just closes.
    /// </summary>
    public class RateGameView : MonoBehaviour, IRateGameView
    {
        [SerializeField] private GameObject _popup;
        [SerializeField] private Button _rateButton;
        [SerializeField] private Button _laterButton;
        [SerializeField] private string _storeURL;

        public event Action PopupOpened;
        public event Action PopupClosed;
        public event Action ButtonClicked;

        public void TriggerRating(bool force)
        {
            // A forced call never asks GameManager, so the popup shows whatever
            // NeedToShowRateUsPopup would return.
            if (!force && !GameManager.instance.NeedToShowRateUsPopup())
            {
                return;
            }

            _popup.SetActive(true);
            PopupOpened?.Invoke();
        }

        private void Awake()
        {
            // Listeners are added once in Awake, so both buttons must be assigned before the
            // object wakes.
            _rateButton.onClick.AddListener(OnRateClicked);
            _laterButton.onClick.AddListener(OnLaterClicked);
        }

        private void OnRateClicked()
        {
            ButtonClicked?.Invoke();
            Application.OpenURL(_storeURL);
            // The status is saved before Close, so PopupClosed handlers already see it saved.
            GameManager.instance.SaveRateUsStatus();
            Close();
        }

        private void OnLaterClicked()
        {
            ButtonClicked?.Invoke();
            Close();
        }

        private void Close()
        {
            _popup.SetActive(false);
            PopupClosed?.Invoke();
        }
    }
}
