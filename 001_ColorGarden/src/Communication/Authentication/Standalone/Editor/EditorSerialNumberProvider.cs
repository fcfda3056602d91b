using ColorGarden.Communication.Authentication.Android;

namespace ColorGarden.Communication.Authentication.Standalone.Editor
{
    /// <summary>
    /// The editor has no serial number, so an empty string is sent.
    /// </summary>
    public class EditorSerialNumberProvider : IAndroidSerialNumberProvider
    {
        public string GetSerialNumber()
        {
            return string.Empty;
        }
    }
}
