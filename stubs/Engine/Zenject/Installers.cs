// Stand-in for the Zenject dependency injection library's installers and scene context (Zenject); see README.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    /// <summary>
    /// Installer on a scene object; the scene context injects it and runs its bindings.
    /// </summary>
    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public abstract void InstallBindings();
    }

    /// <summary>
    /// Installer kept as an asset; the scene context injects it and runs its bindings.
    /// </summary>
    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }

    /// <summary>
    /// The scene's container. When the scene is built it binds, runs the installers the host set and
    /// injects every MonoBehaviour of the active scene (inactive ones too) before their Awake.
    /// </summary>
    public class SceneContext : MonoBehaviour, ISceneBuiltHandler
    {
        public List<MonoInstaller> Installers { get; set; } = new List<MonoInstaller>();

        public List<ScriptableObjectInstaller> ScriptableObjectInstallers { get; set; } =
            new List<ScriptableObjectInstaller>();

        public DiContainer Container { get; private set; }

        void ISceneBuiltHandler.OnSceneBuilt()
        {
            Container = new DiContainer();
            foreach (var installer in Installers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var installer in ScriptableObjectInstallers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    Container.QueueForInject(behaviour);
                }
            }
            Container.ResolveRoots();
        }
    }
}
