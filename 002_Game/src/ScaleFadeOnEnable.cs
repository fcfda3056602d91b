/*
 * Each time the object is enabled, it grows from zero to _scaleTo while the image fades from
 * opaque to clear, as an expanding ring effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleFadeOnEnable : MonoBehaviour
{
    [SerializeField] private Image _imageToFade;
    [SerializeField] private float _duration = 2f;
    [SerializeField] private float _scaleTo = 3f;
    
    private void OnEnable()
    {
        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.zero;
        
        // The colour is captured once, so only alpha changes. At val 0.5 the scale is 1.5 and the
        // alpha is 0.5.
        var imageColor = _imageToFade.color;
        
        LeanTween.value(gameObject, 0, 1, _duration).setEaseOutExpo().setOnUpdate((val) =>
        {
            transform.localScale = Vector3.one * val * _scaleTo;
            imageColor.a = 1f - val;
            _imageToFade.color = imageColor;
        });
    }

    private void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }
}
