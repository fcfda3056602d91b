/*
 * Scales a canvas through its scaleFactor with two-finger pinches. It also pans through the Panner
 * by the fingers' average motion. The static IsPinching flag tells Panner to ignore ordinary
 * drags. _baseScale is read at Start and is the rest scale that map loads and ResetZoom return to.
 * Entering the game screen doubles the scale and then tweens back, giving a zoom-out intro.
 */
using Assets.Scripts;
using UnityEngine;

public class PinchZoom : MonoBehaviour
{
    public static PinchZoom instance;

    public Canvas canvas; 
    public float zoomSpeed = 0.21f;
    public float _baseScale;
    
    [SerializeField] 
    private Panner _panner;

    private bool _canZoom = true;
    
    public static bool IsPinching;
    
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        TileManager.instance.MapLoaded += Reset;
        _baseScale = canvas.scaleFactor;
        GameUIManager.instance.GameSceneChanged += OnSceneChanged;
    }

    private void OnSceneChanged(ScreenStates state)
    {
        if (state == ScreenStates.Game)
        {
            // Jumps to twice the rest scale so that ResetZoom visibly shrinks it back over 0.75 s.
            canvas.scaleFactor = _baseScale * 2;
            ResetZoom();
        }
    }

    public void ResetZoom()
    {
        // Pinching is blocked until the tween completes, so touches don't fight the animation.
        _canZoom = false;
        LeanTween.cancel(canvas.gameObject);
        LeanTween.value(canvas.gameObject, canvas.scaleFactor, _baseScale, 0.75f).setEaseInOutQuad().setOnUpdate(val =>
        {
            // The canvas can be destroyed while the tween still runs.
            if (canvas == null)
            {
                return;
            }

            canvas.scaleFactor = val;
        }).setOnComplete(() =>
        {
            _canZoom = true;
        });
    }

    private void OnDestroy()
    {
        if (TileManager.instance != null)
        {
            TileManager.instance.MapLoaded -= Reset;
        }

        if (GameUIManager.instance != null)
        {
            GameUIManager.instance.GameSceneChanged -= OnSceneChanged;
        }
    }

    public void Reset()
    {
        canvas.scaleFactor = _baseScale;
        _canZoom = true;
        IsPinching = false;
    }

    void Update()
    {
        if (!_canZoom)
        {
            return;
        }
        
        // Compares finger spacing before and after this frame. Spreading from 200 to 210 px gives
        // a difference of -10 and a scale change of +10 × 0.21 × 0.1 = +0.21, clamped to 0.5 to 2.
        if (Input.touchCount == 2)
        {
            IsPinching = true;
            var firstTouch = Input.GetTouch(0);
            var secondTouch = Input.GetTouch(1);
            var prevFirstTouchPos = firstTouch.position - firstTouch.deltaPosition;
            var prevSecondTouchPos = secondTouch.position - secondTouch.deltaPosition;
            float prevMagnitude = (prevFirstTouchPos - prevSecondTouchPos).magnitude;
            float currentMagnitude = (firstTouch.position - secondTouch.position).magnitude;
            float difference = prevMagnitude - currentMagnitude;
            
            canvas.scaleFactor -= difference * zoomSpeed * 0.1f;
            canvas.scaleFactor = Mathf.Clamp(canvas.scaleFactor, 0.5f, 2f); 
            
            var midPointDelta = (secondTouch.deltaPosition + firstTouch.deltaPosition) / 2;
            _panner.Pan(midPointDelta);
        }
        else if (IsPinching && Input.touchCount == 0)
        {
            IsPinching = false;
        }
        
    }
    
}
