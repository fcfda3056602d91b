namespace ApiCommunication.Network
{
    /// <summary>
    /// How the conveyor treats one request.
    /// </summary>
    public class RequestExecutionParams
    {
        public bool UsePasswordRequest { get; }

        /// <summary>
        /// Set for the calls made to obtain tokens (registration, login, refresh): their answer is
        /// what they need, and they need no session.
        /// </summary>
        public bool NeedResponse { get; }

        /// <summary>
        /// A session-less request does not log in again on an auth error code.
        /// </summary>
        public bool IsSessionLess => NeedResponse;

        public RequestExecutionParams(bool usePasswordRequest, bool needResponse = false)
        {
            UsePasswordRequest = usePasswordRequest;
            NeedResponse = needResponse;
        }
    }
}
