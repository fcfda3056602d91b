using UnityEngine;

namespace ColorGarden.Lobby.Views
{
    /// <summary>
    /// Effect played over the map while it unlocks.
    /// </summary>
    public class MapUnlockEffect : MonoBehaviour, IMapUnlockEffect
    {
        [SerializeField] private GameObject _effect;

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void SetEffectActive(bool isActive)
        {
            _effect.SetActive(isActive);
        }
    }
}
