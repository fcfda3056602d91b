/*
 * Builds the body of the iOS registration request. It uses a freshly generated GUID, the vendor
 * identifier, the advertising ID cached by the advertising service and a fixed client type name.
 */
using System;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Dto.Authentication;

namespace ColorGarden.Communication.Authentication.Ios
{
    public class AppleRegisterRequestFactory
    {
        private readonly IAdvertisingIdProviderService _advertisingIdProviderService;
        private readonly IVendorIdProvider _vendorIdProvider;

        public AppleRegisterRequestFactory(IAdvertisingIdProviderService advertisingIdProviderService, IVendorIdProvider vendorIdProvider)
        {
            _advertisingIdProviderService = advertisingIdProviderService;
            _vendorIdProvider = vendorIdProvider;
        }
        
        /// <summary>
        /// Each call creates a new GUID. The advertising ID is null if the advertising service has
        /// not finished initializing yet.
        /// </summary>
        public AppleUserRegistrationRequest Create()
        {
            return new AppleUserRegistrationRequest()
            {
                guid = Guid.NewGuid().ToString(),
                idForVendor = _vendorIdProvider.GetVendorIdentifier(),
                idForAdvertiser = _advertisingIdProviderService.GetAdvertisingId(),
                clientTypeName = "ios"
            };
        }
    }
}
