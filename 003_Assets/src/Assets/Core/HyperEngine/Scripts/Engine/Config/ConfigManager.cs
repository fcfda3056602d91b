/*
 * Loads, once, the engine config asset named "Hyper Engine Config" from Resources and exposes the
 * game configuration it points to. The static constructor and Unity's load-time hook both call
 * LoadConfig, and the early return stops the second call from loading it again.
 */
using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.Engine.Config
{
    public static class ConfigManager
    {
        private static BaseGameConfiguration _loadedConfig;

        static ConfigManager()
        {
            LoadConfig();
        }

        [RuntimeInitializeOnLoadMethod]
        private static void LoadConfig()
        {
            if (_loadedConfig != null) return;

            var engineConfigFile = Resources.Load<HyperEngineConfig>("Hyper Engine Config");

            // When the asset is missing, only an error is logged, so both getters below return
            // null.
            if(engineConfigFile == null)
            {
                Debug.LogError("[HyperEngine] Failed to find engine config file!");
                return;
            }

            _loadedConfig = engineConfigFile.Configuration;
        }

        public static BaseGameConfiguration GetLoadedBaseConfig()
        {
            return _loadedConfig;
        }

        /// <summary>
        /// Returns null when nothing was loaded or when the loaded configuration is not of type T.
        /// </summary>
        public static T GetLoadedConfig<T>() where T : BaseGameConfiguration
        {
            return _loadedConfig as T;
        }
    }
}
