namespace CommonTools.RegistryKey
{
    public enum RegistryKeyLocation
    {
        LocalMachine,
        CurrentUser
    }
}
