/*
 * Contract for reading the Android device serial number as a string.
 */
namespace ColorGarden.Communication.Authentication.Android
{
    public interface IAndroidSerialNumberProvider
    {
        string GetSerialNumber();
    }
}
