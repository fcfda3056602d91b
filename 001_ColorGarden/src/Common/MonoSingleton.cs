using UnityEngine;

namespace Common
{
    /// <summary>
    /// A component with one live instance, reachable through instance from its Awake until its
    /// OnDestroy.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T instance { get; private set; }

        protected virtual void Awake()
        {
            instance = this as T;
            InternalInit();
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
            InternalOnDestroy();
        }

        protected abstract void InternalInit();

        protected abstract void InternalOnDestroy();
    }
}

/// <summary>
/// The same singleton under its global name.
/// </summary>
public abstract class MonoSingleton<T> : Common.MonoSingleton<T> where T : MonoBehaviour
{
}
