using Core.Http;

namespace ApiCommunication.Http
{
    public interface IClientHttpSettings
    {
        /// <summary>
        /// The HTTP client's settings (timeout).
        /// </summary>
        HttpSettings CoreHttpSettings { get; }

        /// <summary>
        /// Milliseconds to wait before a request that got no answer is repeated.
        /// </summary>
        int NetworkCheckIntervalMs { get; }
    }
}
