// Stand-in for the Unity engine's SceneManager over scenes built in code (UnityEngine.SceneManagement); see README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(int buildIndex, string name)
        {
            this.buildIndex = buildIndex;
            this.name = name;
        }

        public int buildIndex { get; }

        public string name { get; }

        /// <summary>
        /// The live objects at the root of the hierarchy.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            return EngineLoop.GameObjects.FindAll(go => go.transform.parent == null).ToArray();
        }
    }

    /// <summary>
    /// Loads the scenes that the host registers; a load happens at the end of the current frame.
    /// </summary>
    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> _scenes = new List<(string, Action)>();
        private static int _active = -1;
        private static int _pending = -1;
        private static AsyncOperation _pendingOperation;
        private static bool _initialized;

        /// <summary>
        /// Adds a scene whose objects <paramref name="build"/> creates; its build index is the
        /// registration order.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            _scenes.Add((name, build));
        }

        public static Scene GetActiveScene()
        {
            return _active < 0 ? new Scene(-1, "") : new Scene(_active, _scenes[_active].name);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(_scenes.FindIndex(s => s.name == sceneName));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= _scenes.Count)
            {
                throw new ArgumentException("Scene " + sceneBuildIndex + " couldn't be loaded because it has not been registered.");
            }
            _pending = sceneBuildIndex;
            _pendingOperation = new AsyncOperation();
            return _pendingOperation;
        }

        /// <summary>
        /// Replaces the current scene by the pending one: destroys the objects not kept by
        /// DontDestroyOnLoad, then builds the new scene.
        /// </summary>
        internal static void SwitchPending()
        {
            if (_pending < 0)
            {
                return;
            }
            int index = _pending;
            AsyncOperation operation = _pendingOperation;
            _pending = -1;
            _pendingOperation = null;
            foreach (GameObject go in GetActiveScene().GetRootGameObjects())
            {
                if (!go._dontDestroyOnLoad)
                {
                    go.DestroyNow();
                }
            }
            _active = index;
            bool first = !_initialized;
            _initialized = true;
            if (first)
            {
                RunInitializeOnLoadMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
            }
            EngineLoop.BuildScene(_scenes[index].build);
            if (first)
            {
                RunInitializeOnLoadMethods(RuntimeInitializeLoadType.AfterSceneLoad);
            }
            operation.isDone = true;
        }

        /// <summary>
        /// Calls the static [RuntimeInitializeOnLoadMethod] methods of the scripts' assemblies.
        /// </summary>
        private static void RunInitializeOnLoadMethods(RuntimeInitializeLoadType loadType)
        {
            Assembly engine = typeof(Object).Assembly;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != engine && !assembly.GetReferencedAssemblies().Any(a => a.Name == engine.GetName().Name))
                {
                    continue;
                }
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == loadType)
                        {
                            method.Invoke(null, null);
                        }
                    }
                }
            }
        }

        internal static void Clear()
        {
            _initialized = false;
            _scenes.Clear();
            _active = -1;
            _pending = -1;
            _pendingOperation = null;
        }
    }
}
