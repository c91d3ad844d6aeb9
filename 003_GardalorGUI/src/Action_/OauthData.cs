/*
 * Holds an access token and refresh token as two plain string fields.
 */
namespace Gardalor.GUI.Action_
{
    public struct OauthData
    {
        public string AccessToken;
        public string RefreshToken;
    }
}
