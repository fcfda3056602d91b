using ApiCommunication.Exceptions;

namespace ApiCommunication.Network
{
    /// <summary>
    /// The result of one request as it passes through the conveyor steps.
    /// </summary>
    public class ApiResponse<T>
    {
        private readonly UniformResponse<T> _response;

        public ApiResponse(UniformResponse<T> response)
        {
            _response = response;
        }

        public T Data => _response.Data;
        public long ErrorCode => _response.ErrorCode;
        public bool IsSuccess => _response.IsSuccess;

        /// <summary>
        /// Throws an ApiResponseException with the error code when the server answered with one.
        /// </summary>
        public void EnsureSuccess()
        {
            if (!IsSuccess)
            {
                throw new ApiResponseException(ErrorCode);
            }
        }
    }
}
