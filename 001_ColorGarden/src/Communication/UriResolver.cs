/*
 * Turns an RPC address into a full URL. It looks up the address's communicator and joins the
 * production base URL, that service's path segment and the method path. The paths are built by
 * lambdas, so changes to the settings object after construction are still picked up.
 */
using System;
using System.Collections.Generic;
using ApiCommunication.API.Infra.Communicators;
using ApiCommunication.Network;
using ColorGarden.Communication.Communicators;

namespace ColorGarden.Communication
{
    public class UriResolver : IApiUriResolver
    {
        private readonly CommunicationSettings _communicationSettings;

        private string BaseUrl => _communicationSettings.ProdUrlBase;
        
        /// <summary>
        /// Keyed by the three shared communicator instances, which are matched by reference.
        /// </summary>
        readonly Dictionary<IServerCommunicator, Func<string>> _servicePath;

        public UriResolver(CommunicationSettings communicationSettings)
        {
            _communicationSettings = communicationSettings;

            _servicePath = new Dictionary<IServerCommunicator, Func<string>>
            {
                {ServerCommunicator.Login, () => BaseUrl + _communicationSettings.LoginService},
                {ServerCommunicator.Registration, () => BaseUrl + _communicationSettings.RegistrationService},
                {ServerCommunicator.UserData, () => BaseUrl + _communicationSettings.UserDataService},
            };
        }

        public string Resolve(RpcAddress rpcAddress)
        {
            if (_servicePath.TryGetValue(rpcAddress.ServerCommunicator, out var servicePath))
            {
                // The parts are concatenated with no separator. For example, base "api/", service
                // "auth/" and method "register/apple" give "api/auth/register/apple".
                return servicePath() + rpcAddress.RpcMethod;
            }

            // Communicators other than the three registered ones have no URL.
            throw new NotImplementedException();
        }
    }
}
