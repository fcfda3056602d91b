/*
 * Interprets responses wrapped in an envelope with a service section holding an error code and a
 * data section holding the payload. Success responses keep their data even when the code is
 * non-zero. Error responses must carry a non-zero code, or they are treated as unreadable.
 */
using System;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Infra.Communication.Model;

namespace ColorGarden.Communication.Communicators
{
    internal class CommonServerCommunicator : ServerCommunicator
    {
        public override UniformResponse<T> ProcessResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var responseData = (CommonServerResponseDto<T>)responseDataDelegate(typeof(CommonServerResponseDto<T>));

            // A missing service section counts as code 0, meaning success.
            var code = responseData.service?.ErrorCode ?? 0;
            if (code != 0)
            {
                // The error result still carries the data, so callers can inspect a partial
                // payload alongside the code.
                return new UniformResponse<T>(responseData.data, code);
            }

            return new UniformResponse<T>(responseData.data);
        }

        public override UniformResponse<T> ProcessErrorResponse<T>(Func<Type, object> responseDataDelegate)
        {
            var errorResponse = (CommonServerErrorResponseDto)responseDataDelegate(typeof(CommonServerErrorResponseDto));
            var code = errorResponse.service?.ErrorCode ?? 0;
            if (code != 0)
            {
                return new UniformResponse<T>(code);
            }

            // An error response without a code gives the caller nothing to act on, so it is
            // reported as invalid.
            throw new InvalidResponseException(
                $"Response couldn't be deserialized and error code == 0");
        }
    }
}
