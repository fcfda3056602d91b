/*
 * Shows the required star count in a TextMeshPro label using the "{0}" format. It shows or hides
 * its whole GameObject through SetActive for the IView contract.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class LockMapView : MonoBehaviour, IView
    {
        [SerializeField] 
        private TextMeshProUGUI _starsAmount = default;

        public readonly string StarsAmountFormat = "{0}";

        public void SetStarsAmount(int availableStars, int requiredStars)
        {
            _starsAmount.text = string.Format(StarsAmountFormat, requiredStars);
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
