using System;
using Core.HyperEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    /// <summary>
    /// Harvest popup: shows the amount; collect submits, and the video button plays a reward video
    /// whose success raises OnSubmittedWithAd.
    /// </summary>
    public class CollectHarvestingPopup : Popup, ICollectHarvestingPopup
    {
        public event Action OnSubmittedWithAd;

        [SerializeField] private Button _collectWithAdButton;
        [SerializeField] private TextMeshProUGUI _amountLabel;

        public void InitHarvestingAmount(double value)
        {
            _amountLabel.text = Math.Round(value).ToString("N0");
        }

        protected override void Awake()
        {
            base.Awake();
            _collectWithAdButton.onClick.AddListener(HandleCollectWithAdClick);
        }

        private void HandleCollectWithAdClick()
        {
            // The platform calls success on this object when the video has played.
            JniSdk.CallPosAds("videocollectcoins", name + "|success|HandleCollectWithAdClick");
        }

        private void success(string param)
        {
            Debug.Log(name + ".success  " + param + ")");
            OnSubmittedWithAd?.Invoke();
        }
    }
}
