using JellyTools.Utils;
using UnityEngine;

namespace Infra.Core
{
    /// <summary>
    /// Local storage over PlayerPrefs; each value is kept as JSON. Values stored by type use the
    /// type's full name as their key.
    /// </summary>
    public class PlayerPrefsLocalStorage : ILocalStorage
    {
        public T GetData<T>()
        {
            return GetData<T>(typeof(T).FullName);
        }

        public T GetData<T>(string key)
        {
            return PlayerPrefs.HasKey(key) ? JsonUtil.Deserialize<T>(PlayerPrefs.GetString(key)) : default;
        }

        public void SetData<T>(T value)
        {
            SetData(typeof(T).FullName, value);
        }

        public void SetData<T>(string key, T value)
        {
            PlayerPrefs.SetString(key, JsonUtil.Serialize(value));
            PlayerPrefs.Save();
        }
    }
}
