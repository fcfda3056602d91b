/*
 * Map unlock popup that shows a stars label and, on PlayOpenAnimation, fires the animator's Open
 * trigger, plays its open sound and then raises AnimationStarted.
 */
using System;
using Infra.AudioManager;
using TMPro;
using UnityEngine;

namespace ColorGarden.Lobby.Views.Popups
{
    /// <summary>
    /// Map unlock popup with the stars it took; its open animation raises AnimationStarted.
    /// </summary>
    public class MapUnlockAnimatedPopup : Popup, IMapUnlockAnimatedPopup
    {
        public event Action AnimationStarted;

        [SerializeField] private TextMeshProUGUI _starsAmountLabel;
        [SerializeField] private Animator _animator;

        private IViewAudioManager _viewAudioManager;

        public IViewAudioManager ViewAudioManager { set => _viewAudioManager = value; }

        public string StarsAmount { set => _starsAmountLabel.text = value; }

        public void PlayOpenAnimation()
        {
            _animator.SetTrigger("Open");
            // The sound is skipped while no audio manager is set; the trigger and event still run.
            _viewAudioManager?.PlaySound("PopupOpen", "Popup");
            // Raised right after the trigger is set, not when the animation ends.
            AnimationStarted?.Invoke();
        }
    }
}
