namespace ApiCommunication.Network
{
    /// <summary>
    /// A server answer as the communicators read it: the data, or a non-zero error code.
    /// </summary>
    public class UniformResponse<T>
    {
        public T Data { get; }
        public long ErrorCode { get; }
        public bool IsSuccess => ErrorCode == 0;

        public UniformResponse(T data)
        {
            Data = data;
        }

        public UniformResponse(long errorCode)
        {
            ErrorCode = errorCode;
        }

        public UniformResponse(T data, long errorCode)
        {
            Data = data;
            ErrorCode = errorCode;
        }
    }
}
