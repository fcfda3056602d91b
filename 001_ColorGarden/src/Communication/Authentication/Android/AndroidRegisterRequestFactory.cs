/*
 * Builds the body of the Android registration request. It combines a freshly generated GUID, the
 * device ID, the serial number and the advertising ID from injected providers, and adds a fixed
 * client type name. Each Create call makes a new GUID, so repeated requests from one device differ
 * in that field.
 */
using System;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Dto.Authentication;

namespace ColorGarden.Communication.Authentication.Android
{
    public class AndroidRegisterRequestFactory
    {
        private readonly IAndroidDeviceIdProvider _androidDeviceIdProvider;
        private readonly IAndroidSerialNumberProvider _androidSerialNumberProvider;
        private IAdvertisingIdProviderService _advertisingIdProviderService;

        public AndroidRegisterRequestFactory(
            IAdvertisingIdProviderService advertisingIdProviderService,
            IAndroidDeviceIdProvider androidDeviceIdProvider,
            IAndroidSerialNumberProvider androidSerialNumberProvider)
        {
            _advertisingIdProviderService = advertisingIdProviderService;
            _androidDeviceIdProvider = androidDeviceIdProvider;
            _androidSerialNumberProvider = androidSerialNumberProvider;
        }

        /// <summary>
        /// The advertising ID is whatever the service holds when this is called. With
        /// AdvertisingIdProviderService it is null until that service's Initialize has finished.
        /// </summary>
        public AndroidRegistrationRequest Create()
        {
            return new AndroidRegistrationRequest
            {
                guid = Guid.NewGuid().ToString(),
                androidId = _androidDeviceIdProvider.GetAndroidId(),
                serialNumber = _androidSerialNumberProvider.GetSerialNumber(),
                clientTypeName = "android-google",
                idForAdvertiser = _advertisingIdProviderService.GetAdvertisingId()
            };
        }
    }
}
