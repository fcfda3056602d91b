/*
 * Popup shown when energy runs out, offering a refill, a reward-video energy pack, a close button
 * and a notification switch. Awake sets label texts and wires buttons once, and each enable
 * reloads the switch and whether the video button is usable. Every frame it copies the top panel's
 * timer text, and each physics step it shows a countdown to the next video reward or restores the
 * reward label. Clicks are reported through Closed, Submitted and AdRewardSubmitted.
 */
using System;
using ColorGarden.Lobby.Views.Popups;
using Core.HyperEngine;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ColorGarden.Lobby.Views.Popups
{
    public class OutOfEnergyPopup : MonoBehaviour, IOutOfEnergyPopup
    {
        [Inject] private GameResourcesConfig _resourcesConfig;

        public event Action Closed;
        public event Action Submitted;
        public event Action AdRewardSubmitted;

        private const string RewardRVTxtFormat = "Get {0} pack";

        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _refillButton;
        [SerializeField] private Button _getRewardButton;
        [SerializeField] private Button _switchButton;
        
        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _timerValue;
        [SerializeField] private TextMeshProUGUI _rewardRVLabel;
        
        [Header("Sprites:")]
        [SerializeField] private Sprite[] _onOffSprites;
        
        public bool IsInteractableADsRewardButton
        {
            set => _getRewardButton.interactable = value;
        }

        /// <summary>
        /// Read from the global game model on each use, so it follows the latest unlocked map
        /// rather than the one present at enable time.
        /// </summary>
        private string LastUnlockedMapID => Assets.Scripts.GameLogic.instance.GameModel.LastUnlockedMapDescription.id;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        private void Awake()
        {
            InitRewardRvText();
            InitButtons();
        }

        private void OnEnable()
        {
            // Runs on every showing, so a video button disabled by an earlier click becomes usable
            // again whenever GameManager reports the reward as available.
            HandleSwitch(GameManager.instance.GetIsNotifyMe());

            IsInteractableADsRewardButton = GameManager.instance.IsEnergyRVAvailable(LastUnlockedMapID);
        }

        private void InitButtons()
        {
            _closeButton.onClick.AddListener(HandleCloseButtonClick);
            _refillButton.onClick.AddListener(HandleRefillButtonClick);
            _getRewardButton.onClick.AddListener(HandleGetRewardButtonClick);
            _switchButton.onClick.AddListener(ToggleIsNotification);
        }

        private void Update()
        {
            _timerValue.text = Game.Scripts.UI.GameTopPanel.TopPanelView.instance.BlockBoxTimerValue;
        }

        private void FixedUpdate()
        {
            // While the next video reward time is still ahead, the label shows the remaining
            // TimeSpan, taken from a second call to GetNextRVEnergyDate and formatted by
            // TimeSpanUtil.
            if (GameManager.instance.GetNextRVEnergyDate(LastUnlockedMapID) > DateTime.Now)
            {
                var remainingTime = GameManager.instance.GetNextRVEnergyDate(LastUnlockedMapID) - DateTime.Now;
                _rewardRVLabel.text = TimeSpanUtil.GetFormattedTime(remainingTime);
            }
            else if (!_rewardRVLabel.text.Equals(string.Format("获取 {0} 个", _resourcesConfig.AddEnergyPerRV)))
            {
                // The label is rewritten only when it differs from the reward text, so once
                // restored it is not set again on every step.
                InitRewardRvText();
            }
        }

        private void InitRewardRvText()
        {
            _rewardRVLabel.text = string.Format("获取 {0} 个", _resourcesConfig.AddEnergyPerRV);

            JniSdk.ModifyUILabelText(transform, "Panel back/Title", "砖块不足");
            JniSdk.ModifyUILabelText(transform, "Panel back/InfoLabel", "下次");
            JniSdk.ModifyUILabelText(transform, "Panel back/RefillButton/Text", "获取更多");
        }

        private void ToggleIsNotification()
        {
            // Flips the saved preference, so the stored value rather than the current sprite
            // decides the new state.
            HandleSwitch(GameManager.instance.GetIsNotifyMe() == false);
        }

        private void HandleSwitch(bool isOnNotifications)
        {
            // The sprite array needs at least two entries: index 0 for notifications on, index 1
            // for off. The chosen state is also saved through GameManager.
            _switchButton.image.sprite = isOnNotifications ? _onOffSprites[0] : _onOffSprites[1];
            GameManager.instance.UpdateIsNotifyMe(isOnNotifications);
        }

        private void HandleGetRewardButtonClick()
        {
            // Disabled at once so repeated taps do not start several videos; it stays off until
            // OnEnable or an outside caller sets it again.
            IsInteractableADsRewardButton = false;

            // The second argument joins this object's name, the word success and this handler's
            // name with pipes; the success method below matches that name and raises
            // AdRewardSubmitted.
            JniSdk.CallPosAds("videogetblock", name + "|success|HandleGetRewardButtonClick");
        }

        private void success(string param) {
            Debug.Log(name + ".success  " +param+ ")");
            AdRewardSubmitted?.Invoke();
        }

        private void HandleRefillButtonClick()
        {
            Submitted?.Invoke();
        }

        private void HandleCloseButtonClick()
        {
            Closed?.Invoke();
        }
    }
}
