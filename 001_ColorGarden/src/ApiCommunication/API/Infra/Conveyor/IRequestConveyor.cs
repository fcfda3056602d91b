using System;
using System.Threading.Tasks;
using ApiCommunication.Network;
using Infra.Communication;

namespace ApiCommunication.API.Infra.Conveyor
{
    public interface IRequestConveyor
    {
        /// <summary>
        /// Sends the RPC with the fields made by requestFactory and returns the answer's data; an
        /// error code in the answer is thrown as an ApiResponseException.
        /// </summary>
        Task<T> MakeRequest<T>(RpcAddress rpcAddress, Func<object> requestFactory,
            RequestExecutionParams reqParams, Func<object, string> serializer, string contentType = null);
    }

    /// <summary>
    /// One step of the conveyor; it runs func, the rest of the conveyor and the request, in its
    /// own way.
    /// </summary>
    public interface IRequestConveyorStep
    {
        Task<ApiResponse<T>> Process<T>(Func<Task<ApiResponse<T>>> func, RequestExecutionParams reqParams);
    }

    /// <summary>
    /// A step that logs in again through the given login executor.
    /// </summary>
    public interface IReloginExecutorRequestConveyorStep : IRequestConveyorStep
    {
        void SetLoginExecutor(ILoginService auth);
    }
}
