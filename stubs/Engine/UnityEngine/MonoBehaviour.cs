// Stand-in for the Unity engine's MonoBehaviour and its message lifecycle (UnityEngine); see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of the game's scripts: lifecycle messages found by reflection, coroutines and Invoke.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _enabledCalled;
        internal bool _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            _coroutines.Add(coroutine);
            EngineLoop.Register(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine.Runs(routine))
                {
                    coroutine.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }

        /// <summary>
        /// Calls the named method of this script after <paramref name="time"/> seconds.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeLater(methodName, time));
        }

        private IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Lifecycle.CallMessage(this, methodName, new object[0]);
        }
    }

    /// <summary>
    /// Runs the lifecycle messages of MonoBehaviours; exceptions are logged as the engine does.
    /// </summary>
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Wake(MonoBehaviour b)
        {
            if (EngineLoop.Building || b._destroyed)
            {
                return;
            }
            if (!b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b._enabledCalled && !b._destroyed && b.gameObject.activeInHierarchy)
            {
                b._enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (b._enabledCalled)
            {
                b._enabledCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (EngineLoop.Building)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour b && go.activeInHierarchy)
                {
                    Wake(b);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child.gameObject._activeSelf && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                    Disable(b);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child.gameObject._activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c._destroyed)
            {
                return;
            }
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                Disable(b);
                if (b._awoken)
                {
                    Call(b, "OnDestroy");
                }
            }
            c._destroyed = true;
            c._gameObject._components.Remove(c);
        }

        internal static void Start(MonoBehaviour b)
        {
            b._started = true;
            if (Call(b, "Start") is IEnumerator routine)
            {
                b.StartCoroutine(routine);
            }
        }

        internal static bool Has(MonoBehaviour b, string name)
        {
            return Find(b.GetType(), name, 0) != null;
        }

        internal static object Call(object b, string name)
        {
            MethodInfo method = Find(b.GetType(), name, 0);
            return method == null ? null : Invoke(b, method, null);
        }

        internal static void CallMessage(MonoBehaviour b, string name, object[] args)
        {
            MethodInfo method = Find(b.GetType(), name, args.Length);
            if (method == null && args.Length > 0)
            {
                method = Find(b.GetType(), name, 0);
                args = null;
            }
            if (method != null)
            {
                Invoke(b, method, args);
            }
        }

        private static object Invoke(object b, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo Find(Type type, string name, int argCount)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name, argCount), out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                _methods[(type, name, argCount)] = found;
                return found;
            }
        }
    }
}
