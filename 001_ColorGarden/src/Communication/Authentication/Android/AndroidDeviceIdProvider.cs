/*
 * Supplies the Android ID for registration from Unity's device unique identifier. The value is
 * read once at construction and the same string is returned on every call.
 */
using UnityEngine;

namespace ColorGarden.Communication.Authentication.Android
{
    public class AndroidDeviceIdProvider : IAndroidDeviceIdProvider
    {
        private readonly string _deviceId;

        public AndroidDeviceIdProvider()
        {
            _deviceId = SystemInfo.deviceUniqueIdentifier;
        }
        
        public string GetAndroidId()
        {
            return _deviceId;
        }
    }
}
