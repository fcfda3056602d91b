using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using ColorGarden.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ColorGarden.Tests
{
    /// <summary>
    /// Starts the game as the host does, on a save folder of its own, and plays it frame by frame.
    /// </summary>
    public static class GameBoot
    {
        public const int ServerPort = 5187;

        /// <summary>
        /// A new save folder, so the next start is a first launch, on a device of its own, so the
        /// game server holds no account for it.
        /// </summary>
        public static string NewSave()
        {
            string path = Path.Combine(Path.GetTempPath(), "cg-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            SystemInfo.deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
            return path;
        }

        /// <summary>
        /// Loads the scenes from Init on the given save, approves the terms when they are asked and
        /// waits for the game scene's lobby or tutorial tile; true when the terms were asked.
        /// </summary>
        public static bool Start(string save, SystemLanguage language = SystemLanguage.English, int port = ServerPort,
            RuntimePlatform platform = RuntimePlatform.Android)
        {
            Launch(save, language, port, platform);
            Until(() => Find("_agreeButton") != null || Find("_worldTitle") != null && Text("_worldTitle") != "");
            bool asked = Find("_agreeButton") != null;
            if (asked)
            {
                Tap("_agreeButton");
            }
            Until(() => Find("_worldTitle") != null || Find("_blockButtonContainer") != null);
            return asked;
        }

        /// <summary>
        /// Loads the scenes from Init on the given save, as a new process does.
        /// </summary>
        public static void Launch(string save, SystemLanguage language = SystemLanguage.English, int port = ServerPort,
            RuntimePlatform platform = RuntimePlatform.Android)
        {
            EngineLoop.Reset();
            ResetStatics();
            Application.persistentDataPath = save;
            Application.platform = platform;
            Application.systemLanguage = language;
            Scenes.Register(port);
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// The game's settable static fields as a new process has them, read when the tests load
        /// (invoking a type initializer again does not run it, so its values are kept here).
        /// </summary>
        private static Dictionary<FieldInfo, object> _firstStatics;

        [ModuleInitializer]
        internal static void ReadFirstStatics()
        {
            _firstStatics = typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        }

        /// <summary>
        /// Puts the game's static state back as a new process has it, so a second start is a relaunch.
        /// </summary>
        private static void ResetStatics()
        {
            foreach (KeyValuePair<FieldInfo, object> field in _firstStatics)
            {
                field.Key.SetValue(null, field.Value);
            }
        }

        /// <summary>
        /// Runs frames, letting real time pass for server answers, until the condition holds.
        /// </summary>
        public static void Until(Func<bool> condition, float seconds = 10f)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("The game did not reach the expected state in time.");
                }
                EngineLoop.Step();
                Thread.Sleep(1);
            }
            EngineLoop.Run(0.2f);
        }

        /// <summary>
        /// The first active object with this name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return SceneManager.GetActiveScene().GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<Transform>())
                .Select(t => t.gameObject)
                .FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static string Text(string name)
        {
            return Find(name).GetComponent<TMPro.TMP_Text>()?.text ?? Find(name).GetComponent<Text>().text;
        }

        /// <summary>
        /// Clicks the named button as the player does, then runs a few frames.
        /// </summary>
        public static void Tap(string name)
        {
            Find(name).GetComponent<Button>().onClick.Invoke();
            EngineLoop.Run(0.2f);
        }
    }
}
