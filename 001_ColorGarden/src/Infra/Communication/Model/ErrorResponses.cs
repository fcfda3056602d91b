// ReSharper disable InconsistentNaming
namespace Infra.Communication.Model
{
    /// <summary>
    /// Error body of the auth services.
    /// </summary>
    public class AuthErrorResponse
    {
        public long code;
    }

    /// <summary>
    /// Error body of plain JSON services.
    /// </summary>
    public class JsonErrorResponse
    {
        public long errorCode;
    }

    /// <summary>
    /// Error body of the user data service.
    /// </summary>
    public class UserDataErrorResponse
    {
        public long resultCode;
    }

    /// <summary>
    /// Answer wrapped in a data/service envelope.
    /// </summary>
    public class CommonServerResponseDto<T>
    {
        public T data;
        public ServiceDto service;
    }

    public class CommonServerErrorResponseDto
    {
        public ServiceDto service;
    }

    /// <summary>
    /// The service block of the envelope; a non-zero ErrorCode is an error.
    /// </summary>
    public class ServiceDto
    {
        public long ErrorCode;
    }
}
