using System;
using Assets.Scripts;
using Core.HyperEngine;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    /// <summary>
    /// Out-of-coins popup: submit goes to the store, and the video button, off while the map's
    /// coins video cooldown runs, raises AdRewardSubmitted once the video has played.
    /// </summary>
    public class OutOfCoinsPopup : Popup, IOutOfCoinsPopup
    {
        public event Action AdRewardSubmitted;

        [SerializeField] private Button _getRewardButton;

        protected override void Awake()
        {
            base.Awake();
            _getRewardButton.onClick.AddListener(HandleGetRewardButtonClick);
        }

        private void OnEnable()
        {
            _getRewardButton.interactable =
                GameManager.instance.IsCoinsRVAvailable(GameLogic.instance.GameModel.LastUnlockedMapDescription.id);
        }

        private void HandleGetRewardButtonClick()
        {
            _getRewardButton.interactable = false;
            JniSdk.CallPosAds("videogetcoins", name + "|success|HandleGetRewardButtonClick");
        }

        private void success(string param)
        {
            Debug.Log(name + ".success  " + param + ")");
            AdRewardSubmitted?.Invoke();
        }
    }
}
