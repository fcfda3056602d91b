/*
 * Lobby bottom panel that shows or hides its buttons through animator triggers and reports VIP
 * button clicks as a VIP popup event tagged with its source.
 */
using System;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;

namespace ColorGarden.Lobby.Views
{
    public class BottomPanelView : MonoBehaviour, IBottomPanelView, IVipPopupEvent
    {
        public bool ButtonsAreShown = true;

        [SerializeField] private Animator animator;

        [SerializeField] private RectTransform _galleryButton;
        public RectTransform GalleryButton => _galleryButton;


        [SerializeField] private LobbyButtons _lobbyButtons;
        public LobbyButtons Buttons => _lobbyButtons;

        private bool _boxIsAvailable;
        
        public event Action<string> VipPopupShown;
        
        private void Awake()
        {
            // Subscribed in Awake, so the LobbyButtons reference has to be assigned before this
            // object wakes.
            Buttons.VipClicked += ButtonsOnVipClicked;
        }


        private void ButtonsOnVipClicked()
        {
            VipPopupShown?.Invoke("VIP Button");
        }

        public void SetActive(bool value)
        {
            this.gameObject.SetActive(value);
        }

        public void UpdateLobbyButtons(bool show)
        {
            // Fires Show or Hide only when the requested state differs from the tracked one.
            // ButtonsAreShown starts true, so a first UpdateLobbyButtons(true) does nothing.
            if (show != ButtonsAreShown)
            {
                if (show)
                {
                    animator.SetTrigger("Show");
                }
                else
                {
                    animator.SetTrigger("Hide");
                }

                ButtonsAreShown = show;
            }
        }
    }
}
