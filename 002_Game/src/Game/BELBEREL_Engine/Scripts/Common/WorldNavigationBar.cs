/*
 * Navigation bar for switching worlds. The left and right buttons play a click sound when an audio
 * manager has been set, then raise NavigationButtonClicked with the matching sign. IsGallery moves
 * the bar between a checkpoint transform and its starting position. The title text and the notify
 * indicator are exposed as properties.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Infra.AudioManager;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class WorldNavigationBar : MonoBehaviour, IWorldNavigationBarView
    {
        [SerializeField]
        private TextMeshProUGUI _worldTitle;

        [SerializeField]
        private GameObject _notifyIndicator;

        [Header("Navigation buttons")]
        [SerializeField]
        private Button _rightNavButton;

        [SerializeField]
        private Button _leftNavButton;

        [SerializeField]
        private Transform _checkpoint;

        private Vector3 _startNavBarPosition;
        private IViewAudioManager _viewAudioManager;

        public IViewAudioManager ViewAudioManager
        {
            set => _viewAudioManager = value;
        }

        public bool IsGallery
        {
            // This is true only while the world position equals the checkpoint's, using Unity's
            // approximate Vector3 equality.
            get => this.transform.position == _checkpoint.position;
            set => this.transform.position = value ? _checkpoint.position : _startNavBarPosition;
        }

        public string WorldTitle
        {
            get => _worldTitle.text;
            set => _worldTitle.text = value;
        }
        public bool IsVisibleNotifyIndicator 
        {
            get => _notifyIndicator.activeInHierarchy;
            set => _notifyIndicator.SetActive(value);
        }

        private void Awake()
        {
            _rightNavButton.onClick.AddListener(OnRightNavButtonClicked);
            _leftNavButton.onClick.AddListener(OnLeftNavButtonClicked);
            // The upward shift happens before the start position is recorded, so leaving gallery
            // mode returns the bar to the shifted spot.
            this.transform.Translate(Vector3.up * .45f);

            _startNavBarPosition = transform.position;
        }

        private void OnLeftNavButtonClicked()
        {
            // The null-conditional lets the navigation event fire even before ViewAudioManager is
            // assigned.
            _viewAudioManager?.PlaySound(AudioClipTag.ButtonClicked, playType: PlayType.Single);
            NavigationButtonClicked?.Invoke(NavigationButtonSign.Left);
        }

        private void OnRightNavButtonClicked()
        {
            _viewAudioManager?.PlaySound(AudioClipTag.ButtonClicked, playType: PlayType.Single);
            NavigationButtonClicked?.Invoke(NavigationButtonSign.Right);
        }

        public event Action<NavigationButtonSign> NavigationButtonClicked;
        public void SetActive(bool value)
        {
            this.gameObject.SetActive(value);
        }
    }
}
