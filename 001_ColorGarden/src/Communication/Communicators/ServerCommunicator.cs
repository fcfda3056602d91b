/*
 * Base for the client's server communicators and registry of the three shared instances. RPC
 * addresses and UriResolver use these instances as keys. Login and Registration are separate
 * AuthServerCommunicator objects, so they map to different service paths even though they share a
 * type.
 */
using System;
using ApiCommunication.API.Infra.Communicators;
using ApiCommunication.Network;

namespace ColorGarden.Communication.Communicators
{
    public abstract class ServerCommunicator : IServerCommunicator
    {
        public static readonly ServerCommunicator Login = new AuthServerCommunicator();
        public static readonly ServerCommunicator Registration = new AuthServerCommunicator();
        public static readonly ServerCommunicator UserData = new UserDataServerCommunicator();

        private string _name;

        public string Name
        {
            get
            {
                // Falls back to the runtime type name and caches it, so both auth instances report
                // "AuthServerCommunicator".
                var name = _name ?? GetType().Name;
                _name = name;
                return name;
            }
        }

        public abstract UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate);
        public abstract UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate);
        /// <summary>
        /// Non-virtual and always false for every derived communicator.
        /// </summary>
        public bool SupportsErrorResponse => false;
    }
}
