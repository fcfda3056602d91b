/*
 * Singleton popup manager that toggles a fade overlay object. Start hides the fade, so it stays
 * off until SetFadeActive(true) is called.
 */
using Infra.AudioManager;
using UnityEngine;

namespace Game.Scripts.Game.Popups
{
    public class PopupManager : MonoSingleton<PopupManager>, IPopupManager
    {
        [SerializeField] 
        private GameObject _fade = default;
        
        [SerializeField] 
        private Transform _staticPopupsContainer = default;

        public void SetFadeActive(bool isActive)
        {
            _fade.SetActive(isActive);
        }
        
        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }

        private void Start()
        {
            SetFadeActive(false);
        }
    }
}
