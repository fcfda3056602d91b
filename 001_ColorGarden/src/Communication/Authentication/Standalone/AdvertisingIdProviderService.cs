/*
 * Fetches the advertising ID once during service initialization and saves it in local storage
 * under a fixed key. It also caches the ID so the registration request factories can read it
 * synchronously. Any failure, such as disabled tracking or an unsupported platform, is swallowed
 * and leaves the ID as an empty string.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Infra.Core;
using UnityEngine;

namespace ColorGarden.Communication.Authentication.Standalone
{
    public class AdvertisingIdProviderService : IService, IAdvertisingIdProviderService
    {
        private const string AdvertisingIdKey = "AdvertisingIdProviderService_StorageKey";
        private readonly IAdvertisingIdProvider _advertisingIdProvider;
        private readonly ILocalStorage _localStorage;
        private string _advertisingId;
        
        public AdvertisingIdProviderService(IAdvertisingIdProvider advertisingIdProvider, ILocalStorage localStorage)
        {
            _advertisingIdProvider = advertisingIdProvider;
            _localStorage = localStorage;
        }
        
        public async Task Initialize(CancellationToken stopToken)
        {
            string advertisingId = string.Empty;
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so the storage write
                // continues on the caller's context.
                advertisingId = await _advertisingIdProvider.GetAdvertisingId().ConfigureAwait(true);
            }
            catch (Exception)
            {
            }
            
            _localStorage.SetData(AdvertisingIdKey, advertisingId);
            _advertisingId = advertisingId;
        }

        /// <summary>
        /// Returns null before Initialize completes and an empty string if fetching failed.
        /// </summary>
        public string GetAdvertisingId()
        {
            return _advertisingId;
        }
    }
}
