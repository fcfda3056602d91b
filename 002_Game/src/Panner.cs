/*
 * Pans a target RectTransform with pointer drags and with pinch-midpoint motion from PinchZoom,
 * keeping it inside a circle around the local origin. When a drag ends, a coroutine glides the
 * target a little further along the last drag delta. ResetPosition tweens back to the origin while
 * panning is blocked. Map loads and EnteredGameMode snap it back at once. The static IsPanning
 * flag, together with PinchZoom.IsPinching, lets other code tell drags from pinches.
 */
using System;
using System.Collections;
using Assets.Scripts;
using Game.Scripts.Data;
using Game.Scripts.Game.CustomViews;
using UnityEngine;
using UnityEngine.EventSystems;

public class Panner : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPanner
{
    public static Panner instance;

    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private RectTransform _target;
    [SerializeField]
    private EndDragEventConfig _endDragEventConfig;
    
    [SerializeField] private InteractiveButton resetPositionInteractiveButton;
    [SerializeField] private PinchZoom _canvasZoom;


    /// <summary>
    /// The radius in local units. It only takes effect when Reset copies it into
    /// _currentMaxDistance on each map load.
    /// </summary>
    private float _maxDistance = 1400;
    private bool _canPan = true;
    private Coroutine _stopDragRoutine;
    private float _currentMaxDistance;
    
    public static bool IsPanning;
    [HideInInspector] 
    public bool IsOverflowMaxDistance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        TileManager.instance.MapLoaded += Reset;
        Debug.Log("Int Pointer Size : " + IntPtr.Size);
    }

    public void ResetZoom()
    {
        StopDragCoroutine();
        _canvasZoom.ResetZoom();
    }

    public void ResetPosition()
    {
        StopDragCoroutine();
        _canPan = false;
        // Cancels earlier tweens on the target so returns don't overlap. Panning stays off until
        // the 0.85 s tween completes.
        LeanTween.cancel(_target.gameObject);
        LeanTween.moveLocal(_target.gameObject, Vector3.zero, 0.85f).setEaseInOutQuad().setOnComplete(() =>
        {
            _canPan = true;
        });
    }

    public void EnteredGameMode()
    {
        LeanTween.cancel(_target.gameObject);
        StopDragCoroutine();
        _target.localPosition = Vector3.zero;
        // The cancelled reset tween can no longer re-enable panning on completion.
        _canPan = true;
        IsPanning = false;
        _canvasZoom.Reset();
    }

    private void OnDestroy()
    {
        if (TileManager.instance != null)
        {
            TileManager.instance.MapLoaded -= Reset;
        }
    }

    private void Reset()
    {
        _currentMaxDistance = _maxDistance;
        StopDragCoroutine();
        _target.localPosition = Vector3.zero;
        _canPan = true;
        IsPanning = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Drags are ignored during a reset tween and during a pinch, because PinchZoom pans
        // through Pan itself.
        if (!_canPan || PinchZoom.IsPinching)
        {
            return;
        }

        Pan(eventData.delta);
    }

    public void Pan(Vector2 deltaPosition)
    {
        var positionOffset = new Vector3(deltaPosition.x, deltaPosition.y, 0);
        var finalPosition = _target.localPosition + positionOffset;
        
        // Example with radius 1400: at (1390, 0), a delta of (20, 0) reaches 1410. The delta is
        // dropped and the target is pinned to (1400, 0), along its current direction.
        if (finalPosition.magnitude > _currentMaxDistance)
        {
            var scaledPosition = _target.localPosition.normalized * _currentMaxDistance;
            _target.localPosition = scaledPosition;
            IsOverflowMaxDistance = true;
            return;
        }
        
        _target.localPosition = finalPosition;
        IsOverflowMaxDistance = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        IsPanning = true;
        // A new drag stops any running glide so it takes over at once.
        StopDragCoroutine();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        IsPanning = false;
        // No glide after hitting the edge, which would only push outward again, nor while drags
        // are ignored.
        if (!IsOverflowMaxDistance && _canPan && !PinchZoom.IsPinching)
        {
            SmoothlyEndDrag(eventData);
        }

        IsOverflowMaxDistance = false;
    }

    public void SmoothlyEndDrag(PointerEventData eventData)
    {
        // Only the final drag event's delta sets the glide, so a slow last frame gives a short
        // glide.
        var positionOffset = new Vector3(eventData.delta.x, eventData.delta.y, 0);
        _stopDragRoutine = StartCoroutine(SmoothlyStopDragRoutine(positionOffset));
    }

    private IEnumerator SmoothlyStopDragRoutine(Vector3 positionOffset)
    {
        var elapsedTime = 0f;
        // For example, an OffsetMultiplier of 5 turns a last delta of (10, 0) into a target 50
        // units ahead.
        var scaledPositionOffset = positionOffset * _endDragEventConfig.OffsetMultiplier;
        var finalEndPos = _target.localPosition + scaledPositionOffset;
        
        while (elapsedTime < _endDragEventConfig.Duration)
        {
            // Clamps the glide target onto the boundary when the scaled target lies outside the
            // circle.
            if (finalEndPos.magnitude > _currentMaxDistance)
            {
                var scaledPosition = _target.localPosition.normalized * _currentMaxDistance;
                finalEndPos = scaledPosition;
            }
            
            // Lerping by deltaTime times Speed each frame eases toward the target. The loop ends
            // after Duration whether or not the target was reached.
            _target.localPosition = Vector3.Lerp(_target.localPosition, finalEndPos, Time.deltaTime * _endDragEventConfig.Speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Clears the handle as well, so a later call does not stop an already finished coroutine.
    /// </summary>
    public void StopDragCoroutine()
    {
        if (_stopDragRoutine != null)
        {
            StopCoroutine(_stopDragRoutine);
            _stopDragRoutine = null;
        }
    }
}
