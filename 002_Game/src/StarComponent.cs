using UnityEngine;

/// <summary>
/// Lights the first count stars. Unlit stars below recommendedAmount show as recommended: with
/// count 1 and recommended 3, star 0 is lit and stars 1 and 2 are recommended.
/// </summary>
public class StarComponent : MonoBehaviour
{
    [SerializeField] private StarView[] _starView;

    public StarView[] StarViews => _starView;

    public void SetActiveStars(int count, bool playSound = false, int recommendedAmount = 0)
    {
        for (var i = 0; i < _starView.Length; i++)
        {
            var isActive = count > i;
            var isRecommended = recommendedAmount > 0 && recommendedAmount > i && !isActive;
            _starView[i].SetActive(isActive, playSound, isRecommended);
        }        
    }
}
