/*
 * Makes the object pulse in scale with a looping ping-pong LeanTween that ignores time scale, and
 * restores its starting scale when it is disabled. With UntilClicked set, a PlayerPrefs flag keyed
 * by the object's name ends the pulse on the first button click and keeps it off in later
 * sessions.
 */
using UnityEngine;
using UnityEngine.UI;

public class Breather : MonoBehaviour
{
    public float StartDelay = 2f;
    public float Duration = 0.8f;
    public float ScaleAmount = 1.14f;
    public bool UntilClicked;

    private Vector3 baseScale;

    private void Start()
    {
        baseScale = transform.localScale;

        if (UntilClicked)
        {
            // Already clicked earlier: skips the listener, and OnEnable does not start the pulse.
            if (PlayerPrefs.GetInt(gameObject.name, 0) == 1)
                return;

            GetComponent<Button>().onClick.AddListener(OnClick);
        }
    }

    private void OnEnable()
    {
        if (!UntilClicked || PlayerPrefs.GetInt(gameObject.name, 0) == 0)
            Breath();
    }

    private void OnDisable()
    {
        Dismiss();
    }

    private void Dismiss()
    {
        LeanTween.cancel(gameObject);
        transform.localScale = baseScale;
    }

    private void OnClick()
    {
        // The key is the object's name, so objects sharing a name share this flag.
        PlayerPrefs.SetInt(gameObject.name, 1);
        Dismiss();
    }

    private System.Collections.IEnumerator DelayedStart()
    {
        yield return new WaitForSecondsRealtime(StartDelay);

        Breath();
    }

    private void Breath()
    {
        LeanTween.scale(gameObject, Vector3.one * ScaleAmount, Duration).setEase(LeanTweenType.easeInOutSine).setLoopPingPong().setIgnoreTimeScale(true);
    }
}
