/*
 * Value type that holds an access token and a refresh token.
 */
namespace Gardalor.GUI.Oauth2
{
	public struct OauthData
	{
		public string AccessToken;
		public string RefreshToken;
	}
}
