namespace Gardalor.ClientServer
{
    public abstract class ClientConnectionCredentialsBase
    {
        protected ClientConnectionCredentialsBase(AuthenticationMode authenticationMode)
        {
            AuthenticationMode = authenticationMode;
        }

        public AuthenticationMode AuthenticationMode { get; }
    }
}
