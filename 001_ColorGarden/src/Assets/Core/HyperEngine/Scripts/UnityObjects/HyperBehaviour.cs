using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.UnityObjects
{
    /// <summary>
    /// An engine component typed by its configuration asset; subclasses hook its Awake and
    /// OnDestroy.
    /// </summary>
    public abstract class HyperBehaviour<TConfig> : MonoBehaviour where TConfig : ScriptableObject
    {
        protected virtual void Awake()
        {
            OnHyperAwake();
        }

        protected virtual void OnDestroy()
        {
            OnHyperDestroy();
        }

        protected abstract void OnHyperAwake();

        protected abstract void OnHyperDestroy();
    }
}
