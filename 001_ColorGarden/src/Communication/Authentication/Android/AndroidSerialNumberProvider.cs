/*
 * Provides the serial number for Android registration requests. It always answers with an empty
 * string, so that field is sent empty.
 */
using XLog;

namespace ColorGarden.Communication.Authentication.Android
{
    public class AndroidSerialNumberProvider : IAndroidSerialNumberProvider
    {
        private readonly Logger Logger = LogManager.Default.GetLogger(nameof(AndroidSerialNumberProvider));


        public string GetSerialNumber()
        {
            return string.Empty;
        }
    }
}
