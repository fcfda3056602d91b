/*
 * Sends the Android registration request to the registration server and returns the parsed
 * RegistrationResponse. The RPC address is keyed by the Registration communicator. UriResolver
 * therefore builds the URL from the base URL, the RegistrationService path and "register/android",
 * and AuthServerCommunicator checks the reply for an error code.
 */
using System.Threading.Tasks;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Network;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Communication.Communicators;
using ColorGarden.Dto.Authentication;
using Core.Http;
using Newtonsoft.Json;

namespace ColorGarden.Communication.Authentication.Android
{
    public class StandaloneAndroidRegistrationServiceApi : IStandaloneRegistrationServiceApi
    {
        /// <summary>
        /// A single static address is shared by all instances, because it holds only fixed routing
        /// data.
        /// </summary>
        private static readonly RpcAddress RegistrationRpc =
            new RpcAddress(ServerCommunicator.Registration, "register/android", RequestPlacement.Body, HttpMethod.Post).WithExpectNonSuccessStatusCode();
        
        private readonly IRequestConveyor _conveyor;
        private readonly AndroidRegisterRequestFactory _registerRequestFactory;

        public StandaloneAndroidRegistrationServiceApi(
            IRequestConveyor conveyor,
            AndroidRegisterRequestFactory registerRequestFactory)
        {
            _conveyor = conveyor;
            _registerRequestFactory = registerRequestFactory;
        }
        
        public Task<RegistrationResponse> Register()
        {
            // The factory's Create method is passed rather than its result, so the body is built,
            // and gets a new GUID, only when the conveyor calls it. Json.NET then serializes it as
            // the JSON body.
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
