namespace Assets.Core.JellyTools.External_Utils.PlayerPrefs
{
    /// <summary>
    /// A flag kept in PlayerPrefs under its key, as 1 or 0.
    /// </summary>
    public class BooleanPlayerPrefField
    {
        private readonly string _key;
        private readonly bool _defaultValue;

        public BooleanPlayerPrefField(string key, bool defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        public bool Value
        {
            get => UnityEngine.PlayerPrefs.GetInt(_key, _defaultValue ? 1 : 0) == 1;
            set => UnityEngine.PlayerPrefs.SetInt(_key, value ? 1 : 0);
        }
    }
}
