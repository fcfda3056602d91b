/*
 * Shows one star as active or inactive, with an optional recommended marker. It plays a pop
 * animation and a sound when the star becomes lit.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarView : MonoBehaviour
{
    [SerializeField] private Image _recommendedStar;
    [SerializeField] private Image _inactiveStar; 
    [SerializeField] private Image _activeStar;
    [SerializeField] private Image _readyToBuildStar;
    [SerializeField] private AudioSource _starGainedSound;

    public void SetActive(bool active, bool playSound = false, bool isRecommended = false)
    {
        // The pop only happens on an off-to-on change with playSound set. The sound is not
        // restarted while it is already playing.
        if (playSound && !_activeStar.enabled && active)
        {
            _activeStar.transform.localScale = Vector3.one * 1.5f;
            LeanTween.scale(_activeStar.gameObject, Vector3.one, 0.5f).setEaseOutElastic();
            
            if (!_starGainedSound.isPlaying)
            {
                _starGainedSound.Play();
            }
        }
        
        _activeStar.enabled = active;
        _inactiveStar.enabled = !active;
        _recommendedStar.enabled = isRecommended;
    }
}
