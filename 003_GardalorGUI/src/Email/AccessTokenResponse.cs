namespace Gardalor.Email
{
    public class AccessTokenResponse
    {
        public string access_token = string.Empty;

        public string refresh_token = string.Empty;

        public string expires_in = string.Empty;
    }
}
