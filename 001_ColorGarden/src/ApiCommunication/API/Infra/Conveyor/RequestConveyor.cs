/*
 * Wraps the request in the conveyor steps, Steps[0] outermost, then checks the server's error code
 * on the final answer.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra.Conveyor
{
    /// <summary>
    /// Runs a request through Steps: the first step is the outermost, the last one calls the
    /// request itself.
    /// </summary>
    public class RequestConveyor : IRequestConveyor
    {
        private readonly ApiRequestManager _apiRequestManager;

        protected IRequestConveyorStep[] Steps { get; set; } = new IRequestConveyorStep[0];

        public RequestConveyor(ApiRequestManager apiRequestManager)
        {
            _apiRequestManager = apiRequestManager;
        }

        public async Task<T> MakeRequest<T>(RpcAddress rpcAddress, Func<object> requestFactory,
            RequestExecutionParams reqParams, Func<object, string> serializer, string contentType = null)
        {
            Func<Task<ApiResponse<T>>> func = () =>
                _apiRequestManager.Execute<T>(rpcAddress, requestFactory, serializer, contentType);
            for (var i = Steps.Length - 1; i >= 0; i--)
            {
                var step = Steps[i];
                // The copy matters: a lambda that used func directly would see its later value and
                // call itself. For Steps [A, B], the result runs A, which runs B, which runs
                // Execute.
                var inner = func;
                func = () => step.Process(inner, reqParams);
            }

            var response = await func();
            // Runs once the outermost step returns, so a non-zero error code reaches the caller as
            // ApiResponseException.
            response.EnsureSuccess();
            return response.Data;
        }
    }
}
