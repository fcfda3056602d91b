// Stand-in for the Unity engine's Application, Screen, Input, SystemInfo, PlayerPrefs and Debug (UnityEngine); see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>
    /// The application's platform values; the host and tests set them.
    /// </summary>
    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        private static string _persistentDataPath;

        public static string version { get; set; } = "1.0";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor => false;

        /// <summary>
        /// Where PlayerPrefs and the game's files are kept; a folder under the user's data unless set.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                return _persistentDataPath ?? (_persistentDataPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ColorGarden"));
            }
            set { _persistentDataPath = value; }
        }

        public static string dataPath
        {
            get { return Path.GetDirectoryName(Resources.RootPath); }
        }

        /// <summary>
        /// The URLs opened so far, in order.
        /// </summary>
        public static List<string> OpenedUrls { get; } = new List<string>();

        /// <summary>
        /// What the platform answers to RequestAdvertisingIdentifierAsync; false means not supported.
        /// </summary>
        public static bool AdvertisingIdentifierSupported { get; set; } = true;
        public static string AdvertisingIdentifier { get; set; } = Guid.NewGuid().ToString();
        public static bool AdvertisingTrackingEnabled { get; set; } = true;
        public static string AdvertisingIdentifierError { get; set; }

        /// <summary>
        /// This stub only records the URL; Unity's OpenURL hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
        }

        /// <summary>
        /// Answers with the advertising values above on the next frame; false when not supported.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            if (!AdvertisingIdentifierSupported)
            {
                return false;
            }
            string id = AdvertisingIdentifier;
            bool enabled = AdvertisingTrackingEnabled;
            string error = AdvertisingIdentifierError;
            EngineLoop.Post(() => delegateMethod(id, enabled, error));
            return true;
        }

        /// <summary>
        /// This stub only sends OnApplicationQuit to scripts, and the process keeps running, unlike
        /// Unity's Quit, which ends the player.
        /// </summary>
        public static void Quit()
        {
            EngineLoop.Broadcast("OnApplicationQuit", null);
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A stable id of this machine and user unless set.
        /// </summary>
        public static string deviceUniqueIdentifier { get; set; } = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToString("N");
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Input state that the host and tests set: touches, mouse and keys pressed this frame.
    /// </summary>
    public static class Input
    {
        public static List<Touch> Touches { get; } = new List<Touch>();
        public static HashSet<int> MouseButtons { get; } = new HashSet<int>();
        public static HashSet<KeyCode> KeysDown { get; } = new HashSet<KeyCode>();

        public static int touchCount => Touches.Count;

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return MouseButtons.Contains(button);
        }

        /// <summary>
        /// This stub reports a key for as long as the host leaves it in KeysDown, whereas Unity's
        /// GetKeyDown is true only during the frame in which the key was pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }
    }

    /// <summary>
    /// Key-value preferences kept as a JSON file under Application.persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(_loadedFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(_loadedFrom))
                        : new Dictionary<string, object>();
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object value) && value is long l ? (int)l : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, (long)value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, new JsonSerializerSettings { FloatFormatHandling = FloatFormatHandling.DefaultValue }));
        }

        /// <summary>
        /// Each SetInt or SetString rewrites the file at once in this stub; Unity keeps changes in
        /// memory until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }
    }

    /// <summary>
    /// Log to the console; errors and exceptions to standard error.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// False: the game runs as a release build; a test may set it.
        /// </summary>
        public static bool isDebugBuild { get; set; }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void Log(object message, Object context)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    /// <summary>
    /// A web request made with HttpClient; coroutines poll isDone.
    /// </summary>
    public class WWW : IEnumerator
    {
        private static readonly HttpClient _client = new HttpClient();
        private readonly System.Threading.Tasks.Task<byte[]> _request;

        public WWW(string url)
        {
            this.url = url;
            _request = _client.GetByteArrayAsync(url);
        }

        public string url { get; }
        public bool isDone => _request.IsCompleted;
        public string error => _request.IsFaulted ? _request.Exception.GetBaseException().Message : null;
        public byte[] bytes => _request.IsCompletedSuccessfully ? _request.Result : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public object Current => null;

        public bool MoveNext()
        {
            return !isDone;
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// An asset bundle; nothing in this build loads one.
    /// </summary>
    public class AssetBundle : Object
    {
    }
}
