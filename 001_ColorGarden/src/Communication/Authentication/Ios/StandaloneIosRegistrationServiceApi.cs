/*
 * Sends the iOS registration request to the registration server and returns the parsed
 * RegistrationResponse. Its address uses the Registration communicator, so the URL is the base URL
 * plus the RegistrationService path plus "register/apple", and AuthServerCommunicator checks the
 * reply for an error code.
 */
using System.Threading.Tasks;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Network;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Communication.Communicators;
using ColorGarden.Dto.Authentication;
using Core.Http;
using Newtonsoft.Json;

namespace ColorGarden.Communication.Authentication.Ios
{
    public class StandaloneIosRegistrationServiceApi : IStandaloneRegistrationServiceApi
    {
        /// <summary>
        /// A static address is shared by all instances, since it carries only fixed routing data.
        /// </summary>
        private static readonly RpcAddress RegistrationRpc =
            new RpcAddress(ServerCommunicator.Registration, "register/apple", RequestPlacement.Body, HttpMethod.Post).WithExpectNonSuccessStatusCode();
        
        private readonly IRequestConveyor _conveyor;
        private readonly AppleRegisterRequestFactory _registerRequestFactory;

        public StandaloneIosRegistrationServiceApi(
            IRequestConveyor conveyor,
            AppleRegisterRequestFactory registerRequestFactory)
        {
            _conveyor = conveyor;
            _registerRequestFactory = registerRequestFactory;
        }
        
        public Task<RegistrationResponse> Register()
        {
            // Passing the Create method defers building the body, with its fresh GUID, until the
            // conveyor invokes it. Json.NET serializes the body into a JSON payload.
            return _conveyor.MakeRequest<RegistrationResponse>(
                RegistrationRpc, 
                _registerRequestFactory.Create,
                new RequestExecutionParams(false, true),
                JsonConvert.SerializeObject,
                JsonRequestMessageHandler.JsonContentType
            );
        }
    }
}
