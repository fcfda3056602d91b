using Newtonsoft.Json;

namespace JellyTools.Utils
{
    /// <summary>
    /// JSON through Newtonsoft.Json with its default settings.
    /// </summary>
    public static class JsonUtil
    {
        public static string Serialize(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T Deserialize<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
