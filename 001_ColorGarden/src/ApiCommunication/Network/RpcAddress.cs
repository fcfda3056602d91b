using System.Collections.Generic;
using ApiCommunication.API.Infra.Communicators;
using Core.Http;

namespace ApiCommunication.Network
{
    /// <summary>
    /// Where the request fields go: the URL query or the body.
    /// </summary>
    public enum RequestPlacement
    {
        Url,
        Body
    }

    /// <summary>
    /// One server method: the communicator that reads its answers (and names its service), the
    /// method path, the field placement, the HTTP method and the headers.
    /// </summary>
    public class RpcAddress
    {
        public IServerCommunicator ServerCommunicator { get; }
        public string RpcMethod { get; }
        public RequestPlacement Placement { get; }
        public HttpMethod Method { get; }
        public Dictionary<string, string> Headers { get; }

        /// <summary>
        /// When set, a non-success status still has its body read for an error code.
        /// </summary>
        public bool ExpectNonSuccessStatusCode { get; private set; }

        public RpcAddress(IServerCommunicator serverCommunicator, string rpcMethod,
            RequestPlacement placement = RequestPlacement.Body, HttpMethod method = HttpMethod.Get,
            Dictionary<string, string> headers = null)
        {
            ServerCommunicator = serverCommunicator;
            RpcMethod = rpcMethod;
            Placement = placement;
            Method = method;
            Headers = headers ?? new Dictionary<string, string>();
        }

        public RpcAddress WithExpectNonSuccessStatusCode()
        {
            ExpectNonSuccessStatusCode = true;
            return this;
        }
    }
}
