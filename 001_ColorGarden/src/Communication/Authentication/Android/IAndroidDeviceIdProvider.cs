/*
 * Contract for reading the Android device identifier as a string.
 */
namespace ColorGarden.Communication.Authentication.Android
{
    public interface IAndroidDeviceIdProvider
    {
        string GetAndroidId();
    }
}
