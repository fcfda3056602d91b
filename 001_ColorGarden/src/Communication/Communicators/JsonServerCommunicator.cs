/*
 * Reads plain JSON responses in two passes. First the overridable ProcessErrorCode reads the body
 * as an error shape; only when no error code is found is it read again as the requested type.
 * Subclasses change just the error shape and field: auth servers read code, and user data servers
 * read resultCode. Deserialization failures during the error check become
 * InvalidResponseException.
 */
using System;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Infra.Communication.Model;
using Newtonsoft.Json;
using XLog;

namespace ColorGarden.Communication.Communicators
{
    public class JsonServerCommunicator : ServerCommunicator
    {
        private static readonly Logger Log =
            LogManager.Default.GetLogger(nameof(JsonServerCommunicator));

        public override UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate)
        {
            // The delegate is called once per target type. A body such as {"errorCode": 5} yields
            // an error result holding 5 and is never read as T.
            var checkCodeResponse = ProcessErrorCode<T>(responseDataDelegate);
            if (checkCodeResponse != null)
            {
                return checkCodeResponse;
            }
            
            // Unlike the error check, a failure here is not wrapped, so the deserializer's
            // exception propagates as is.
            var responseData = (T)responseDataDelegate(typeof(T));
            return new UniformResponse<T>(responseData);
        }

        public override UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var errorResponse = (JsonErrorResponse)responseDataDelegate(typeof(JsonErrorResponse));
            // Used for non-success replies. The body must carry a non-zero errorCode to produce an
            // error result.
            if (errorResponse.errorCode != 0)
            {
                return new UniformResponse<T>(errorResponse.errorCode);
            }

            // Reached when an error reply has errorCode 0, which leaves no code to report.
            throw new InvalidResponseException(
                $"Response couldn't be deserialized and error code == 0");
        }

        /// <summary>
        /// Returns null when no error is present, and an error result otherwise. Overrides must
        /// keep that contract, because ProcessResponse treats any non-null value as final.
        /// </summary>
        protected virtual UniformResponse<T> ProcessErrorCode<T>(Func<Type, object> responseDataDelegate)
        {
            try
            {
                var error = (JsonErrorResponse) responseDataDelegate(typeof(JsonErrorResponse));
                if (error.errorCode != 0)
                {
                    return new UniformResponse<T>(error.errorCode);
                }
            }
            catch (JsonException e)
            {
                throw new InvalidResponseException("Response couldn't be deserialized", e);
            }

            return null;
        }
    }
}
