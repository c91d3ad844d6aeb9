using Gardalor.ClientServer;

namespace Gardalor.ConfigProviding
{
    public class ChangeUserPasswordRequest : ServerRequest
    {
        public ChangeUserPasswordRequest(ServerUrls serverUrls, AuthInfo requesterAuthInfo, AuthInfo userAuthInfo, string newPassword)
            : base(serverUrls)
        {
            RequesterAuthInfo = requesterAuthInfo;
            UserAuthInfo = userAuthInfo;
            NewPassword = newPassword;
        }

        public AuthInfo RequesterAuthInfo { get; }

        public AuthInfo UserAuthInfo { get; }

        public string NewPassword { get; }
    }
}
