/*
 * Sends one RPC over HTTP and turns the answer into an ApiResponse through the RPC's communicator.
 * Execute resolves the URL, puts the request fields in the query or the body, and sends the
 * message on the client from GetClient. A 2xx body goes to ProcessResponse, and an unexpected
 * non-success status throws BadResponseException. An unreachable server or timeout throws
 * NoResponseException, which RepeatRequestConveyorStep retries. The client and the proxy it was
 * built with persist between calls.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using ApiCommunication.Http;
using ApiCommunication.Network;
using Core.Http;
using Infra.Communication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiCommunication.API.Infra
{
    /// <summary>
    /// Sends one RPC over HTTP and lets its communicator read the answer.
    /// </summary>
    public class ApiRequestManager
    {
        private readonly IApiUriResolver _uriResolver;
        private readonly IClientHttpSettings _httpSettings;
        private readonly ProxyInfoProvider _proxyInfoProvider;
        private HttpClient _client;
        private IWebProxy _clientProxy;

        public ApiRequestManager(IApiUriResolver uriResolver, IClientHttpSettings httpSettings,
            ProxyInfoProvider proxyInfoProvider)
        {
            _uriResolver = uriResolver;
            _httpSettings = httpSettings;
            _proxyInfoProvider = proxyInfoProvider;
        }

        /// <summary>
        /// The fields go to the URL query or, serialized, to the body. A non-success status throws
        /// BadResponseException unless the RPC expects it; no answer throws NoResponseException.
        /// </summary>
        public async Task<ApiResponse<T>> Execute<T>(RpcAddress rpc, Func<object> requestFactory,
            Func<object, string> serializer, string contentType)
        {
            var url = _uriResolver.Resolve(rpc);
            var request = requestFactory();
            HttpContent content = null;
            if (rpc.Placement == RequestPlacement.Body)
            {
                content = new StringContent(serializer(request), Encoding.UTF8,
                    contentType ?? JsonRequestMessageHandler.JsonContentType);
            }
            else
            {
                // Each top-level property of the request becomes an escaped name=value pair; for
                // example {"id":5,"name":"a b"} gives id=5&name=a%20b.
                var query = string.Join("&", JObject.FromObject(request).Properties()
                    .Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(p.Value.ToString())));
                if (query.Length > 0)
                {
                    // A URL that already has a query gets the fields after '&', otherwise after
                    // '?'; an empty query leaves the URL unchanged.
                    url += (url.Contains("?") ? "&" : "?") + query;
                }
            }

            // The enum name is upper-cased into the HTTP verb, so Post becomes POST; for URL
            // placement Content stays null and no body is sent.
            using var message = new HttpRequestMessage(
                new System.Net.Http.HttpMethod(rpc.Method.ToString().ToUpperInvariant()), url)
            {
                Content = content
            };
            foreach (var header in rpc.Headers.Where(h => h.Value != null))
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            string body;
            HttpStatusCode status;
            try
            {
                // The response is disposed when the try block ends, so its body is read to a
                // string inside it.
                using var response = await GetClient().SendAsync(message);
                status = response.StatusCode;
                body = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                // HttpClient reports a passed timeout as TaskCanceledException, so both cases
                // become NoResponseException; other exceptions pass through unchanged.
                throw new NoResponseException($"No response from {url}", e);
            }

            // Deserializes the body again on each call, so a communicator may read it as several
            // types.
            Func<Type, object> read = type => JsonConvert.DeserializeObject(body, type);
            var communicator = rpc.ServerCommunicator;
            if ((int) status >= 200 && (int) status < 300)
            {
                return new ApiResponse<T>(communicator.ProcessResponse<T>(read));
            }

            // For example, a 404 on an RPC without ExpectNonSuccessStatusCode throws
            // BadResponseException with StatusCode 404.
            if (!rpc.ExpectNonSuccessStatusCode)
            {
                throw new BadResponseException($"{url} answered {(int) status}", (int) status);
            }

            return new ApiResponse<T>(communicator.SupportsErrorResponse
                ? communicator.ProcessErrorResponse<T>(read)
                : communicator.ProcessResponse<T>(read));
        }

        /// <summary>
        /// The client is made again when the proxy changes; without a proxy none is used.
        /// </summary>
        private HttpClient GetClient()
        {
            var proxy = _proxyInfoProvider.Proxy;
            // A different proxy reference builds a new client, because the proxy belongs to the
            // handler the client was made with.
            if (_client == null || _clientProxy != proxy)
            {
                var handler = new HttpClientHandler { Proxy = proxy, UseProxy = proxy != null };
                _client = new HttpClient(handler) { Timeout = _httpSettings.CoreHttpSettings.HttpTimeout };
                _clientProxy = proxy;
            }

            return _client;
        }
    }
}
