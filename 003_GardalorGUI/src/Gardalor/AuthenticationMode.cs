namespace Gardalor
{
    public enum AuthenticationMode
    {
        None,
        LocalServer,
        Windows,
        Software,
        Cloud,
        Sso
    }
}
