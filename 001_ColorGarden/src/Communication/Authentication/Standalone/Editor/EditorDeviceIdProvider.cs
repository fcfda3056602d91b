/*
 * Editor device ID provider that reuses the Android provider's Unity device identifier unchanged.
 */
using ColorGarden.Communication.Authentication.Android;

namespace ColorGarden.Communication.Authentication.Standalone.Editor
{
    public class EditorDeviceIdProvider : AndroidDeviceIdProvider
    {
    }
}
