/*
 * Pops the object in from zero scale each time it is enabled. It can also pop the listed
 * sub-objects in one after another.
 */
using System.Collections;
using UnityEngine;

public class ScaleAppearance : MonoBehaviour
{
    private Vector3 baseScale;
    
    [SerializeField] 
    private float _duration = 0.33f;
    [SerializeField] 
    private bool _easeBack = true;
    [SerializeField] 
    private bool _ignoreTimeScale;
    [SerializeField] 
    private float _fullAppearanceDuration = 0.5f;
    [SerializeField] 
    private GameObject[] _subObjectsScale;

    private void Awake()
    {
        // Read once, so re-enabling mid-animation still grows to the full scale.
        baseScale = transform.localScale;
    }

    private void OnEnable()
    {
        transform.localScale = Vector3.zero;
        var easeType = _easeBack ? LeanTweenType.easeOutBack : LeanTweenType.easeOutExpo;
        LeanTween.scale(gameObject, baseScale, _duration).setEase(easeType).setIgnoreTimeScale(_ignoreTimeScale);
        
        if (_subObjectsScale.Length > 0)
        {
            StartCoroutine(AnimateSubObjects());
        }
    }

    private IEnumerator AnimateSubObjects()
    {
        // All sub-objects are hidden first, then each grows to unit scale rather than its own
        // scale. With the default 0.5 s and 4 objects, they start 0.125 s apart in real time,
        // whatever _ignoreTimeScale says.
        foreach (var obj in _subObjectsScale)
        {
            obj.transform.localScale = Vector3.zero;
        }
        
        var easeType = _easeBack ? LeanTweenType.easeOutBack : LeanTweenType.easeOutExpo;
        
        for (var i = 0; i < _subObjectsScale.Length; i++)
        {
            yield return new WaitForSecondsRealtime(_fullAppearanceDuration / _subObjectsScale.Length);
            LeanTween.scale(_subObjectsScale[i], Vector3.one, _duration).setEase(easeType).setIgnoreTimeScale(_ignoreTimeScale);
        }
    }
}
