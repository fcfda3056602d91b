/*
 * Authenticates the client. Registration goes to a separate registration service, while login and
 * token refresh are POSTs sent through the request conveyor to the login communicator. Login and
 * refresh send the same fields apart from their token: a fixed client type, the app version and
 * the local time zone as a UTC offset string.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Network;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Communication.Communicators;
using ColorGarden.Dto.Authentication;
using Core.Http;
using Infra.Communication;
using Newtonsoft.Json;
using UnityEngine;

namespace ColorGarden.Authentication.Api
{
    public interface IAuthenticationApi
    {
        Task<RegistrationResponse> StandaloneRegister();
        Task<LoginResponse> StandaloneLogin(string loginToken);
        Task<RefreshResponse> Refresh(string refreshToken);
    }

    public class AuthenticationApi : IAuthenticationApi
    {
        /// <summary>
        /// Built once per type. Using LoginMethod here works even though it is declared below,
        /// because a const is substituted at compile time.
        /// </summary>
        private static readonly RpcAddress LoginRpc =
            new RpcAddress(ServerCommunicator.Login, LoginMethod, placement: RequestPlacement.Body, method: HttpMethod.Post)
                .WithExpectNonSuccessStatusCode();

        private static readonly RpcAddress RefreshRpc = new RpcAddress(ServerCommunicator.Login, RefreshMethod,
                placement: RequestPlacement.Body, method: HttpMethod.Post)
            .WithExpectNonSuccessStatusCode();

        private const string LoginMethod = "login";
        private const string RefreshMethod = "refresh";
        /// <summary>
        /// Sent unchanged as clientType with both login and refresh.
        /// </summary>
        private const string ClientType = "android-google";

        private readonly IStandaloneRegistrationServiceApi _registrationServiceApi;
        private readonly IRequestConveyor _conveyor;

        public AuthenticationApi(IStandaloneRegistrationServiceApi registrationServiceApi, IRequestConveyor conveyor)
        {
            _registrationServiceApi = registrationServiceApi;
            _conveyor = conveyor;
        }

        public Task<RegistrationResponse> StandaloneRegister()
        {
            return _registrationServiceApi.Register();
        }

        public Task<LoginResponse> StandaloneLogin(string loginToken)
        {
            // Read before the lambda, so the version is captured at call time. The time zone is
            // computed only when the conveyor invokes the factory.
            var appVersion = Application.version;
            return _conveyor.MakeRequest<LoginResponse>(LoginRpc,
                () => new UniformRequest()
                    .WithField("loginToken", loginToken)
                    .WithField("clientType", ClientType)
                    .WithField("clientVersion", appVersion)
                    .WithField("timeZone", FormatTimeZone(TimeZoneInfo.Local)).Fields,
                new RequestExecutionParams(usePasswordRequest: false, needResponse: true), JsonConvert.SerializeObject);
        }

        public Task<RefreshResponse> Refresh(string refreshToken)
        {
            var appVersion = Application.version;
            return _conveyor.MakeRequest<RefreshResponse>(RefreshRpc,
                () => new UniformRequest()
                    .WithField("refreshToken", refreshToken)
                    .WithField("clientType", ClientType)
                    .WithField("clientVersion", appVersion)
                    .WithField("timeZone", FormatTimeZone(TimeZoneInfo.Local)).Fields,
                new RequestExecutionParams(usePasswordRequest: false, needResponse: true), JsonConvert.SerializeObject);
        }

        /// <summary>
        /// Uses BaseUtcOffset, which ignores daylight saving, and writes the hours and minutes
        /// after a sign prefix because hh drops the sign. For example, +05:30 gives UTC+05:30 and
        /// -03:00 gives UTC-03:00.
        /// </summary>
        private string FormatTimeZone(TimeZoneInfo timeZone)
        {
            var baseUtcOffset = timeZone.BaseUtcOffset;
            return (baseUtcOffset.Hours < 0 ? "UTC-" : "UTC+") + baseUtcOffset.ToString("hh\\:mm");
        }
    }
}
