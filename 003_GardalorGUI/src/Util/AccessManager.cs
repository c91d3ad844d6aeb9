using Gardalor.Support;

namespace Gardalor.Util
{
    public static class AccessManager
    {
        public static AuthenticationMode GetAuthenticatedMode()
        {
            return AuthBase.GetAuthenticationMode();
        }
    }
}
