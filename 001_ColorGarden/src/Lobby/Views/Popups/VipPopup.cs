/*
 * VIP subscription popup view. Awake fills the benefit labels from VipSubscriptionConfig, hides
 * the restore label on WebGL and wires the buttons, while SetActive shows the object and hides
 * several child paths through JniSdk. The close button and the success callback both end in the
 * same close routine, which plays a click sound and raises Closed. Audio goes through an optional
 * view audio manager supplied via the write-only ViewAudioManager property.
 */
using System;
using Core.HyperEngine;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AudioManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class VipPopup : MonoBehaviour, IVipPopupView, IViewAudioRequester
    {
        public event Action Closed;
        public IViewAudioManager ViewAudioManager { set => _viewAudioManager = value; }
        [Header("Configurations")] 
        [SerializeField] 
        private VipSubscriptionConfig _vipSubscriptionConfig;
        
        [SerializeField] 
        private Color _gradient;
        
        [Header("Buttons")]
        [SerializeField] 
        private Button _closeButton;
        
        [SerializeField] 
        private Button _trialButton;
        
        [SerializeField] 
        private Button _subscribeButton;
        
        [Header("Labels")]
        [SerializeField] 
        private TextMeshProUGUI _packsInstantlyLabel;
        
        [SerializeField] 
        private TextMeshProUGUI _packsPerDayLabel;
        
        [SerializeField] 
        private TextMeshProUGUI _coinsPerMinBoostLabel;
        
        [SerializeField] 
        private TextMeshProUGUI _restoreLabel;

        /// <summary>
        /// May stay null; each use goes through ?., so without a manager the popup works silently.
        /// </summary>
        private IViewAudioManager _viewAudioManager;
        
        public virtual void Show()
        {
        }
        
        public Color Gradient => _gradient;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);

            if (isActive)
            {
                // The GameObject is renamed to a fixed "VipPopup" each time it is shown, so its
                // name no longer depends on the instance name.
                name = "VipPopup";
                JniSdk.HideObj(transform, "SafeArea/Footer");
                JniSdk.HideObj(transform, "SafeArea/Trial Button");
                JniSdk.HideObj(transform, "SafeArea/Bullets");
                JniSdk.HideObj(transform, "SafeArea/Paragraph");
                JniSdk.HideObj(transform, "SafeArea/InfoLabel");
            }
        }

        void Awake()
        {
            _packsInstantlyLabel.text = $"{_vipSubscriptionConfig.EnergyInstantly} packs instantly";
            _packsPerDayLabel.text = $"{100 / _vipSubscriptionConfig.VipEnergyPerDurationMultiplier}% More packs per day";
            // Example: a multiplier of 1.25 gives Round(125) minus 100, which is 25, shown as "25%
            // More coins per hour".
            _coinsPerMinBoostLabel.text = $"{(Mathf.Round(_vipSubscriptionConfig.BoostCoinsPerMinMultiplier * 100f) - 100f).ToString()}% More coins per hour";

            // Only the WebGL player hides the restore label; other platforms keep it.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                _restoreLabel.gameObject.SetActive(false);
            }

            _closeButton.onClick.AddListener(VipPopupOnClosed);
            // The trial and subscribe buttons only play the click sound here; they raise no event
            // of this class.
            _trialButton.onClick.AddListener(() =>
            {
                _viewAudioManager?.PlaySound("ButtonClicked", "", PlayType.Parallel, false);
            });
            _subscribeButton.onClick.AddListener(() =>
            {
                _viewAudioManager?.PlaySound("ButtonClicked", "", PlayType.Parallel, false);
            });
            
            JniSdk.ModifyUILabelText(transform, "SafeArea/Title", "看视频解锁关卡");
            JniSdk.ModifyUILabelText(transform, "SafeArea/Subscription Button/Title (1)", "观看");
        }

        public void success(string str)
        {
            Debug.Log(name + ".success  " +str+ ")");  
            // A result string containing "monthly" turns the subscription on; any other string
            // still closes the popup without changing it.
            if (str.Contains("monthly"))
            {
                GameManager.instance.SetSubscription(true);           
            }
            VipPopupOnClosed();
        }

        private void VipPopupOnClosed()
        {
            _viewAudioManager?.PlaySound("ButtonClicked", "", PlayType.Parallel, false);
            Closed?.Invoke();
        }
    }
}
