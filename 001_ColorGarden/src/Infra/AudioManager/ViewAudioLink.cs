using UnityEngine;
using Zenject;

namespace Infra.AudioManager
{
    /// <summary>
    /// Hands the scene's audio manager to a view: injected with the scene, or set by the view's
    /// owner.
    /// </summary>
    public class ViewAudioLink : MonoBehaviour
    {
        [Inject] private IViewAudioManager _viewAudioManager;

        public IViewAudioManager ViewAudioManager
        {
            get => _viewAudioManager;
            set => _viewAudioManager = value;
        }
    }
}
