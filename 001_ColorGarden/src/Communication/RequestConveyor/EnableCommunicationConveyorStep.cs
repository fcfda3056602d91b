/*
 * Conveyor step that gates each request on the EnableServerCommunication setting. When the switch
 * is on, it runs the rest of the pipeline; when it is off, it throws ApiResponseException without
 * sending anything.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;

namespace ColorGarden.Communication.RequestConveyor
{
    public class EnableCommunicationConveyorStep : IRequestConveyorStep
    {
        private readonly CommunicationSettings _communicationSettings;

        public EnableCommunicationConveyorStep(
            CommunicationSettings communicationSettings)
        {
            _communicationSettings = communicationSettings;
        }

        public async Task<ApiResponse<T>> Process<T>(Func<Task<ApiResponse<T>>> func,
            RequestExecutionParams reqParams)
        {
            // The flag is read on every request, so a change to the shared settings object applies
            // to later requests.
            if (_communicationSettings.EnableServerCommunication)
            {
                return await func();
            }

            throw new ApiResponseException($"Communications with server is disabled");
        }
    }
}
