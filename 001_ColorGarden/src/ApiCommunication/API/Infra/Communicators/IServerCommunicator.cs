using System;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra.Communicators
{
    /// <summary>
    /// Turns the body of a server's answer into a UniformResponse. The delegate deserializes the
    /// body as the given type and may be called more than once.
    /// </summary>
    public interface IServerCommunicator
    {
        string Name { get; }
        UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate);
        UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate);

        /// <summary>
        /// True when a body that comes with a non-success status has its own error shape, read by
        /// ProcessErrorResponse; otherwise such a body is read by ProcessResponse.
        /// </summary>
        bool SupportsErrorResponse { get; }
    }
}
