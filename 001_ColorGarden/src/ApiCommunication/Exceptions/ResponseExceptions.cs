using System;

namespace ApiCommunication.Exceptions
{
    /// <summary>
    /// No answer: the server could not be reached or the timeout passed.
    /// </summary>
    public class NoResponseException : Exception
    {
        public NoResponseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A non-success status that the RPC does not expect.
    /// </summary>
    public class BadResponseException : Exception
    {
        public int StatusCode { get; }

        public BadResponseException(string message, int statusCode) : base(message)
        {
            StatusCode = statusCode;
        }
    }

    /// <summary>
    /// An answer whose body cannot be read.
    /// </summary>
    public class InvalidResponseException : Exception
    {
        public InvalidResponseException(string message) : base(message)
        {
        }

        public InvalidResponseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
