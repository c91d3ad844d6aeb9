namespace Gardalor.GUI.Authentication.Cloud
{
    public enum ClientCloudAuthenticationResult
    {
        Ok,
        Failed,
        Skipped
    }
}
