using UnityEngine;

namespace ColorGarden.Communication.Authentication.Ios
{
    /// <summary>
    /// Supplies the device's identifier for vendor, which the engine reports as its unique id on iOS.
    /// </summary>
    public class VendorIdProvider : IVendorIdProvider
    {
        public string GetVendorIdentifier()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
