using System;

namespace ApiCommunication.Exceptions
{
    /// <summary>
    /// The server answered with an error code, or the request was refused before it was sent
    /// (ErrorCode 0).
    /// </summary>
    public class ApiResponseException : Exception
    {
        public long ErrorCode { get; }

        public ApiResponseException(string message) : base(message)
        {
        }

        public ApiResponseException(long errorCode) : base($"Server answered with error code {errorCode}")
        {
            ErrorCode = errorCode;
        }
    }
}
