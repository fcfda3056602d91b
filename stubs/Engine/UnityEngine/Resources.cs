// Stand-in for the Unity engine's Resources, TextAsset, ScriptableObject and JsonUtility (UnityEngine); see README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// A data asset; CreateInstance fills its null serialized fields and calls Awake/OnEnable.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return Create(type, null);
        }

        internal static ScriptableObject Create(Type type, string json)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            if (json != null)
            {
                JsonUtility.FromJsonOverwrite(json, asset);
            }
            SerializedFields.Fill(asset, null);
            Lifecycle.Call(asset, "Awake");
            Lifecycle.Call(asset, "OnEnable");
            return asset;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>
    /// Loads assets from the game's Resources folder: text files as TextAsset, PNGs as blank
    /// Texture2D/Sprite of the image's size, JSON files as ScriptableObjects.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();
        private static string _rootPath;

        /// <summary>
        /// The Resources folder; found by walking up from the current and base directories to
        /// 002_Game/Resources unless set.
        /// </summary>
        public static string RootPath
        {
            get { return _rootPath ?? (_rootPath = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory)); }
            set { _rootPath = value; }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            if (_loaded.TryGetValue((path, type), out Object cached) && cached != null)
            {
                return cached;
            }
            string file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            Object asset = Read(file, type);
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                _loaded[(path, type)] = asset;
            }
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            // Only removes the asset from the load cache; Unity also unloads its data from memory.
            foreach (var key in _loaded.Where(pair => pair.Value == assetToUnload).Select(pair => pair.Key).ToList())
            {
                _loaded.Remove(key);
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Frees nothing and returns an operation that is already done; Unity unloads
            // unreferenced assets asynchronously.
            var operation = new AsyncOperation();
            operation.isDone = true;
            return operation;
        }

        private static Object Read(string file, Type type)
        {
            if (type == typeof(TextAsset))
            {
                return new TextAsset(File.ReadAllBytes(file));
            }
            if (type == typeof(Texture2D) || type == typeof(Sprite))
            {
                byte[] png = File.ReadAllBytes(file);
                int width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
                int height = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
                var texture = new Texture2D(width, height);
                texture.name = Path.GetFileNameWithoutExtension(file);
                return type == typeof(Texture2D) ? texture : Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return ScriptableObject.Create(type, File.ReadAllText(file));
            }
            return null;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(RootPath, path);
            string directory = Path.GetDirectoryName(full);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            string name = Path.GetFileName(full);
            return Directory.GetFiles(directory).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        private static string FindRoot(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "002_Game", "Resources");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// JSON of public and [SerializeField] fields, as the engine writes it.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, _settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, _settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, _settings);
        }

        private sealed class FieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    members.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(SerializedFields.IsSerialized));
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}
