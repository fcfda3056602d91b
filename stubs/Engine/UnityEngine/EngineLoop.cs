// Stand-in for the Unity engine's player loop and Time (UnityEngine); see README.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The frame driver that the host and the tests call instead of the engine's player loop.
    /// Each Step runs: posted continuations, Start, coroutines, FixedUpdate, Update, LateUpdate,
    /// end-of-frame coroutines, destroys and scene switches.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly FrameSynchronizationContext _context = new FrameSynchronizationContext();
        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float time)> _destroys = new List<(Object, float)>();
        private static int _building;
        private static float _fixedTime;

        static EngineLoop()
        {
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        /// <summary>
        /// True while a scene's build callback runs; Awake/OnEnable wait until it returns.
        /// </summary>
        public static bool Building
        {
            get { return _building > 0; }
        }

        internal static List<GameObject> GameObjects
        {
            get { return _gameObjects.FindAll(go => !go._destroyed); }
        }

        internal static void Register(GameObject go)
        {
            _gameObjects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            _gameObjects.Remove(go);
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            _behaviours.Add(behaviour);
        }

        internal static void Register(Coroutine coroutine)
        {
            _coroutines.Add(coroutine);
        }

        internal static void Post(Action action)
        {
            _context.Post(_ => action(), null);
        }

        internal static void ScheduleDestroy(Object target, float time)
        {
            _destroys.Add((target, time));
        }

        /// <summary>
        /// Runs one frame of <paramref name="deltaTime"/> seconds (scaled by Time.timeScale).
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            SynchronizationContext.SetSynchronizationContext(_context);
            Time.unscaledDeltaTime = deltaTime;
            // deltaTime is taken in full with no upper limit, whereas Unity clamps a frame's
            // deltaTime to Time.maximumDeltaTime after a long frame.
            Time.deltaTime = deltaTime * Time.timeScale;
            // realtimeSinceStartup grows only by each step's deltaTime, whereas Unity reads it
            // from the wall clock. So a one-second Step adds exactly one second however long the
            // step takes to run.
            Time.realtimeSinceStartup += deltaTime;
            Time.unscaledTime += deltaTime;
            Time.time += Time.deltaTime;

            _context.RunPosted();
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (!b._started && b._awoken && b.isActiveAndEnabled && !b._destroyed)
                {
                    Lifecycle.Start(b);
                }
            }
            // Coroutines waiting on null, seconds or another coroutine resume here, before
            // FixedUpdate and Update, whereas Unity resumes them after Update and before
            // LateUpdate.
            RunCoroutines(false);
            while (_fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                _fixedTime += Time.fixedDeltaTime;
                // Time.time and Time.deltaTime keep their frame values during these calls, whereas
                // Unity reports fixedTime and fixedDeltaTime inside FixedUpdate.
                CallAll("FixedUpdate");
            }
            CallAll("Update");
            CallAll("LateUpdate");
            RunCoroutines(true);
            EndOfFrame();
            Time.frameCount++;
        }

        /// <summary>
        /// Runs frames of <paramref name="deltaTime"/> until <paramref name="seconds"/> have passed.
        /// </summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / deltaTime));
            for (int i = 0; i < frames; i++)
            {
                Step(deltaTime);
            }
        }

        /// <summary>
        /// Destroys every object, forgets the scenes and restarts time (for tests).
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObjects)
            {
                if (go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            _gameObjects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            _context.Clear();
            _building = 0;
            _fixedTime = 0f;
            SceneManager.Clear();
            Time.Clear();
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        /// <summary>
        /// Sends OnApplicationPause(pause) to every active script, as the platform does.
        /// </summary>
        public static void ApplicationPause(bool pause)
        {
            Broadcast("OnApplicationPause", pause);
        }

        public static void ApplicationFocus(bool focus)
        {
            Broadcast("OnApplicationFocus", focus);
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (b.isActiveAndEnabled && !b._destroyed && b._awoken)
                {
                    Lifecycle.CallMessage(b, message, arg == null ? new object[0] : new[] { arg });
                }
            }
        }

        /// <summary>
        /// Runs <paramref name="build"/> with lifecycle calls held back, then calls every
        /// ISceneBuiltHandler and the held-back Awake/OnEnable in creation order.
        /// </summary>
        internal static void BuildScene(Action build)
        {
            _building++;
            try
            {
                build();
            }
            finally
            {
                _building--;
            }
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (b is ISceneBuiltHandler handler && !b._destroyed)
                {
                    handler.OnSceneBuilt();
                }
            }
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (!b._destroyed && b.gameObject.activeInHierarchy)
                {
                    Lifecycle.Wake(b);
                }
            }
        }

        private static void CallAll(string message)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (b._started && b.isActiveAndEnabled && !b._destroyed && Lifecycle.Has(b, message))
                {
                    Lifecycle.Call(b, message);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (!coroutine.Done && coroutine.WaitsForEndOfFrame == endOfFrame && coroutine.Ready())
                {
                    coroutine.Advance();
                }
            }
            _coroutines.RemoveAll(c => c.Done);
        }

        private static void EndOfFrame()
        {
            foreach ((Object target, float time) in _destroys.ToArray())
            {
                if (time <= Time.time)
                {
                    _destroys.Remove((target, time));
                    if (target != null)
                    {
                        target.DestroyNow();
                    }
                }
            }
            _behaviours.RemoveAll(b => b._destroyed);
            SceneManager.SwitchPending();
        }
    }

    /// <summary>
    /// Internal hook for a scene's context: called after a scene's build, before any held-back Awake.
    /// </summary>
    public interface ISceneBuiltHandler
    {
        void OnSceneBuilt();
    }

    /// <summary>
    /// Queues continuations posted from any thread and runs them at the start of the next frame.
    /// </summary>
    internal sealed class FrameSynchronizationContext : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback, object)> _posted = new Queue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_posted)
            {
                _posted.Enqueue((d, state));
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            // Send runs the callback at once on the calling thread, even a background one, whereas
            // Unity's context queues a Send from another thread for the main thread and waits for
            // it.
            d(state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        internal void RunPosted()
        {
            (SendOrPostCallback, object)[] batch;
            lock (_posted)
            {
                batch = _posted.ToArray();
                _posted.Clear();
            }
            foreach ((SendOrPostCallback callback, object state) in batch)
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal void Clear()
        {
            lock (_posted)
            {
                _posted.Clear();
            }
        }
    }

    /// <summary>
    /// Frame time kept by EngineLoop.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Clear()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
