namespace ApiCommunication.Network
{
    public interface IApiUriResolver
    {
        /// <summary>
        /// Returns the full URL of the RPC.
        /// </summary>
        string Resolve(RpcAddress rpcAddress);
    }
}
