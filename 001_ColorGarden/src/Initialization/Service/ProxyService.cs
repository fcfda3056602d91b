/*
 * Holds the proxy on/off state and IP, applies it through ProxyInfoProvider, and persists the IP
 * in local storage under a fixed key. On initialization the stored IP is reread. The proxy is
 * enabled only if that IP parses as an IP address and is disabled otherwise.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Infra.Communication;
using Infra.Core;

namespace ColorGarden.Initialization.Service
{
    public class ProxyService : IService, IProxyService
    {
        /// <summary>
        /// Evaluates to "ProxyService_ProxyIp", the storage key.
        /// </summary>
        private const string ProxyIp = nameof(ProxyService) + "_" + nameof(ProxyIp);
        
        private readonly ILocalStorage _localStorage;
        private readonly ProxyInfoProvider _proxyInfoProvider;
        
        public bool Enabled { get; private set; }
        public string Ip { get; private set; } = string.Empty;

        public ProxyService(
            ILocalStorage localStorage,
            ProxyInfoProvider proxyInfoProvider)
        {
            _localStorage = localStorage;
            _proxyInfoProvider = proxyInfoProvider;
        }

        public Task Initialize(CancellationToken stopToken)
        {
            InitProxy();
            return Task.FromResult(true);
        }

        public void EnableProxy(bool enabled, string ip)
        {
            Enabled = enabled;
            // Ip is stored as given, even when the proxy is being disabled.
            Ip = ip;

            if (enabled)
            {
                _proxyInfoProvider.ActivateProxy(ip);
                _localStorage.SetData(ProxyIp, ip);
            }
            else
            {
                _proxyInfoProvider.DisableProxy();
                // Storing an empty string makes the next InitProxy treat the proxy as off.
                _localStorage.SetData(ProxyIp, "");
            }
        }

        private void InitProxy()
        {
            var ip = _localStorage.GetData<string>(ProxyIp);
            var enabled = !StringUtil.IsNullOrEmpty(ip) && IPAddress.TryParse(ip, out _);
            EnableProxy(enabled, ip);
        }
    }
}
