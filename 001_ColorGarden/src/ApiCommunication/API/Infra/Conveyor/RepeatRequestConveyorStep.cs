using System;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using ApiCommunication.Http;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra.Conveyor
{
    /// <summary>
    /// Repeats a request that got no answer, after the network check interval, up to
    /// MaxRepeats times; the last failure is thrown.
    /// </summary>
    public class RepeatRequestConveyorStep : IRequestConveyorStep
    {
        private const int MaxRepeats = 2;

        private readonly IClientHttpSettings _httpSettings;

        public RepeatRequestConveyorStep(IClientHttpSettings httpSettings)
        {
            _httpSettings = httpSettings;
        }

        public async Task<ApiResponse<T>> Process<T>(Func<Task<ApiResponse<T>>> func, RequestExecutionParams reqParams)
        {
            for (var repeat = 0; ; repeat++)
            {
                try
                {
                    return await func();
                }
                catch (NoResponseException) when (repeat < MaxRepeats)
                {
                }

                await Task.Delay(_httpSettings.NetworkCheckIntervalMs);
            }
        }
    }
}
