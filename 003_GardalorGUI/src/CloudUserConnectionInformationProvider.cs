using System;

namespace Gardalor.GUI
{
    public class CloudUserConnectionInformationProvider
    {
        private readonly UserAuthenticationService _userAuthenticationService;

        public CloudUserConnectionInformationProvider(UserAuthenticationService userAuthenticationService)
        {
            _userAuthenticationService = userAuthenticationService ?? throw new ArgumentNullException(nameof(userAuthenticationService));
        }

        public bool IsUserAuthorizedInCloud()
        {
            return _userAuthenticationService.AuthenticationMode == AuthenticationMode.Cloud;
        }

        public bool IsUnionCloudUser()
        {
            var user = _userAuthenticationService.CurrentUser;
            return IsUserAuthorizedInCloud() && user != null && user.IsUnionUser;
        }
    }
}
