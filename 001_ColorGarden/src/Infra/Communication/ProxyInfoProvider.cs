using System.Net;

namespace Infra.Communication
{
    /// <summary>
    /// The debug proxy that requests go through, at the given address and ProxyPort.
    /// </summary>
    public class ProxyInfoProvider
    {
        public const int ProxyPort = 8888;

        /// <summary>
        /// Null while the proxy is off.
        /// </summary>
        public IWebProxy Proxy { get; private set; }

        public void ActivateProxy(string ip)
        {
            Proxy = new WebProxy(ip, ProxyPort);
        }

        public void DisableProxy()
        {
            Proxy = null;
        }
    }
}
