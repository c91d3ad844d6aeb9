using System;
using Macroscop;

namespace Gardalor.GUI
{
    public interface IClientLaunchAuthenticator : AuthorizationChecker, IDisposable
    {
        event Action TranslationLicenceError;

        bool Authenticate();

        bool TryAuthorize(Credentials credentials);
    }
}
