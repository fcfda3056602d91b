/*
 * Error check for the user data server. It reads the response as UserDataErrorResponse, reports a
 * non-zero resultCode as an error result, and otherwise lets JsonServerCommunicator read the
 * payload.
 */
using System;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Infra.Communication.Model;
using Newtonsoft.Json;

namespace ColorGarden.Communication.Communicators
{
    public class UserDataServerCommunicator : JsonServerCommunicator
    {
        protected override UniformResponse<T> ProcessErrorCode<T>(Func<Type, object> responseDataDelegate)
        {
            try
            {
                var error = (UserDataErrorResponse) responseDataDelegate(typeof(UserDataErrorResponse));
                if (error.resultCode != 0)
                {
                    return new UniformResponse<T>(error.resultCode);
                }
            }
            catch (JsonException e)
            {
                // Unreadable bodies become InvalidResponseException rather than a raw JSON
                // exception.
                throw new InvalidResponseException("Response couldn't be deserialized", e);
            }

            // Null signals that no error was found.
            return null;
        }
    }
}
