using System;

namespace Core.Http
{
    public class HttpSettings
    {
        /// <summary>
        /// How long a request may wait for its answer.
        /// </summary>
        public TimeSpan HttpTimeout { get; set; }
    }

    public enum HttpMethod
    {
        Get,
        Post
    }

    /// <summary>
    /// Content type of the JSON bodies; the default body type of a request.
    /// </summary>
    public static class JsonRequestMessageHandler
    {
        public const string JsonContentType = "application/json";
    }
}
