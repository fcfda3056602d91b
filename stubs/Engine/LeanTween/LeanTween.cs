// Stand-in for the LeanTween tweening library (LeanTween, LTDescr, LeanTweenType); see README.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This stub's enum holds only these eases, far fewer than LeanTween's LeanTweenType, so an ease
/// such as easeInQuad does not exist here.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInOutQuad,
    easeInOutCubic,
    easeInCirc,
    easeOutCirc,
    easeOutExpo,
    easeInOutSine,
    easeOutSine,
    easeInBack,
    easeOutBack,
    easeOutElastic,
    animationCurve
}

/// <summary>
/// Starts and cancels tweens. A hidden "~LeanTween" object, made on first use and kept across scenes,
/// advances every tween by the frame's time in its Update.
/// </summary>
public class LeanTween : MonoBehaviour
{
    /// <summary>
    /// Tweens sit in a list that grows as needed, unlike LeanTween, which keeps a fixed number of
    /// tween slots made on init.
    /// </summary>
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static LeanTween _runner;

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Value, gameObject, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Value, gameObject, from, to, time));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, gameObject, null, to, time));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveLocal, gameObject, null, to, time));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveLocalX, gameObject, null, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveLocalY, gameObject, null, new Vector3(to, 0f, 0f), time));
    }

    /// <summary>
    /// Moves a UI element's anchored position along x.
    /// </summary>
    public static LTDescr moveX(RectTransform rectTransform, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.CanvasMoveX, rectTransform.gameObject, null, new Vector3(to, 0f, 0f), time));
    }

    /// <summary>
    /// Stops every tween of the object without calling its completion.
    /// </summary>
    public static void cancel(GameObject gameObject)
    {
        _tweens.RemoveAll(tween => tween.gameObject == gameObject && tween.Stop());
    }

    public static void cancel(int id)
    {
        _tweens.RemoveAll(tween => tween.id == id && tween.Stop());
    }

    public static bool isTweening(int id)
    {
        return _tweens.Exists(tween => tween.id == id);
    }

    private static LTDescr Add(LTDescr tween)
    {
        if (_runner == null)
        {
            // A fresh runner (first use, or the old one destroyed with the world) drops stale tweens.
            _tweens.Clear();
            var runnerObject = new GameObject("~LeanTween");
            DontDestroyOnLoad(runnerObject);
            _runner = runnerObject.AddComponent<LeanTween>();
        }
        _tweens.Add(tween);
        return tween;
    }

    private void Update()
    {
        foreach (LTDescr tween in _tweens.ToArray())
        {
            if (!tween.stopped && tween.Advance(tween.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime))
            {
                tween.Stop();
                _tweens.Remove(tween);
            }
        }
    }
}

/// <summary>
/// One tween: what it moves, from where to where over how long, its ease, loop and callbacks.
/// </summary>
public class LTDescr
{
    internal enum Kind
    {
        Value,
        Scale,
        MoveLocal,
        MoveLocalX,
        MoveLocalY,
        CanvasMoveX
    }

    private const float BackOvershoot = 1.70158f;

    private static int _lastId;

    private readonly Kind _kind;
    private readonly float _time;
    private Vector3 _from;
    private readonly Vector3 _to;
    private bool _started;
    private float _passed;
    private int _direction = 1;
    private bool _pingPong;
    private LeanTweenType _ease = LeanTweenType.linear;
    private AnimationCurve _curve;
    private Action<float> _onUpdateFloat;
    private Action<Vector2> _onUpdateVector2;
    private Action _onComplete;

    internal LTDescr(Kind kind, GameObject gameObject, Vector3? from, Vector3 to, float time)
    {
        id = ++_lastId;
        _kind = kind;
        this.gameObject = gameObject;
        _started = from.HasValue;
        _from = from ?? Vector3.zero;
        _to = to;
        _time = time;
    }

    public int id { get; }

    internal GameObject gameObject { get; }

    internal bool useEstimatedTime { get; private set; }

    internal bool stopped { get; private set; }

    public LTDescr setEase(LeanTweenType easeType)
    {
        _ease = easeType;
        return this;
    }

    public LTDescr setEase(AnimationCurve curve)
    {
        _curve = curve;
        return setEase(LeanTweenType.animationCurve);
    }

    public LTDescr setEaseInOutQuad()
    {
        return setEase(LeanTweenType.easeInOutQuad);
    }

    public LTDescr setEaseInOutCubic()
    {
        return setEase(LeanTweenType.easeInOutCubic);
    }

    public LTDescr setEaseInCirc()
    {
        return setEase(LeanTweenType.easeInCirc);
    }

    public LTDescr setEaseOutCirc()
    {
        return setEase(LeanTweenType.easeOutCirc);
    }

    public LTDescr setEaseOutExpo()
    {
        return setEase(LeanTweenType.easeOutExpo);
    }

    public LTDescr setEaseOutBack()
    {
        return setEase(LeanTweenType.easeOutBack);
    }

    public LTDescr setEaseOutElastic()
    {
        return setEase(LeanTweenType.easeOutElastic);
    }

    /// <summary>
    /// Runs forth and back for ever.
    /// </summary>
    public LTDescr setLoopPingPong()
    {
        _pingPong = true;
        return this;
    }

    /// <summary>
    /// Advances by unscaled time, so the tween runs while the game is paused.
    /// </summary>
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        useEstimatedTime = useUnScaledTime;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        _onUpdateFloat = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector2> onUpdate)
    {
        _onUpdateVector2 = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
        return this;
    }

    internal bool Stop()
    {
        stopped = true;
        return true;
    }

    /// <summary>
    /// Moves the tween on by deltaTime; true when it has finished (or its object is gone).
    /// </summary>
    internal bool Advance(float deltaTime)
    {
        if (gameObject == null)
        {
            return true;
        }
        if (!_started)
        {
            // Tweens of a transform start from where it is when they first run.
            _started = true;
            _from = Read();
        }
        _passed += deltaTime * _direction;
        if (_pingPong && (_passed >= _time || _passed <= 0f))
        {
            _direction = _passed >= _time ? -1 : 1;
        }
        _passed = Mathf.Clamp(_passed, 0f, _time);
        float ratio = _time > 0f ? _passed / _time : 1f;
        Apply(_from + (_to - _from) * Ease(ratio));
        if (_pingPong || ratio < 1f)
        {
            return false;
        }
        _onComplete?.Invoke();
        return true;
    }

    private Vector3 Read()
    {
        Transform transform = gameObject.transform;
        switch (_kind)
        {
            case Kind.Scale:
                return transform.localScale;
            case Kind.MoveLocalY:
                return new Vector3(transform.localPosition.y, 0f, 0f);
            case Kind.CanvasMoveX:
                return ((RectTransform)transform).anchoredPosition;
            default:
                return transform.localPosition;
        }
    }

    private void Apply(Vector3 value)
    {
        Transform transform = gameObject.transform;
        Vector3 position = transform.localPosition;
        switch (_kind)
        {
            case Kind.Value:
                _onUpdateFloat?.Invoke(value.x);
                _onUpdateVector2?.Invoke(value);
                break;
            case Kind.Scale:
                transform.localScale = value;
                break;
            case Kind.MoveLocal:
                transform.localPosition = value;
                break;
            case Kind.MoveLocalX:
                transform.localPosition = new Vector3(value.x, position.y, position.z);
                break;
            case Kind.MoveLocalY:
                transform.localPosition = new Vector3(position.x, value.x, position.z);
                break;
            case Kind.CanvasMoveX:
                var rectTransform = (RectTransform)transform;
                rectTransform.anchoredPosition = new Vector2(value.x, rectTransform.anchoredPosition.y);
                break;
        }
    }

    /// <summary>
    /// Maps the linear progress t (0..1) through the ease; back and elastic eases overshoot.
    /// </summary>
    private float Ease(float t)
    {
        switch (_ease)
        {
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
            case LeanTweenType.easeInCirc:
                return 1f - Mathf.Sqrt(1f - t * t);
            case LeanTweenType.easeOutCirc:
                return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeInOutSine:
                return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case LeanTweenType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInBack:
                return (BackOvershoot + 1f) * t * t * t - BackOvershoot * t * t;
            case LeanTweenType.easeOutBack:
                return 1f + (BackOvershoot + 1f) * Mathf.Pow(t - 1f, 3f) + BackOvershoot * Mathf.Pow(t - 1f, 2f);
            case LeanTweenType.easeOutElastic:
                return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            case LeanTweenType.animationCurve:
                return _curve.Evaluate(t);
            default:
                return t;
        }
    }
}
