/*
 * Plays a click sound through the audio manager reached via the serialized link each time the
 * sibling Button is clicked, subscribing in Awake and unsubscribing on destroy.
 */
using Infra.AudioManager;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden
{
    [RequireComponent(typeof(Button))]
    public class ButtonSound : MonoBehaviour
    {
        [SerializeField] private ViewAudioLink _viewAudioLink;
        
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            _viewAudioLink.ViewAudioManager.PlaySound("ButtonClicked");
        }

        private void OnDestroy()
        {
            // Unity's overloaded null check also returns false for a Button that has already been
            // destroyed along with this object.
            if (_button != null)
            {
                _button.onClick.RemoveListener(OnClicked);
            }
        }
    }
}
