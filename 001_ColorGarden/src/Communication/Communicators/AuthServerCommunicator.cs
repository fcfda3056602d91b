/*
 * Error check used by the login and registration communicators. It reads the response as
 * AuthErrorResponse and turns a non-zero code into an error result. Otherwise
 * JsonServerCommunicator goes on to read the expected payload.
 */
using System;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Infra.Communication.Model;
using Newtonsoft.Json;

namespace ColorGarden.Communication.Communicators
{
    public class AuthServerCommunicator : JsonServerCommunicator
    {
        protected override UniformResponse<T> ProcessErrorCode<T>(Func<Type, object> responseDataDelegate)
        {
            try
            {
                var error = (AuthErrorResponse) responseDataDelegate(typeof(AuthErrorResponse));
                if (error.code != 0)
                {
                    return new UniformResponse<T>(error.code);
                }
            }
            catch (JsonException e)
            {
                // A body that cannot be read as the error shape is reported as invalid instead of
                // surfacing a raw JSON exception.
                throw new InvalidResponseException("Response couldn't be deserialized", e);
            }

            // Null tells the caller that no error code was set.
            return null;
        }
    }
}
