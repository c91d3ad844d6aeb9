namespace Gardalor.ClientServer
{
    public class SAUAddressRequest : ServerRequest
    {
        public SAUAddressRequest(ServerUrls serverUrls, string authenticationToken, int updateType)
            : base(serverUrls)
        {
            AuthenticationToken = authenticationToken;
            UpdateType = updateType;
        }

        public string AuthenticationToken { get; }

        public int UpdateType { get; }
    }
}
