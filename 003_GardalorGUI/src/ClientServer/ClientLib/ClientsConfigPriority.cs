namespace Gardalor.ClientServer.ClientLib
{
    public enum ClientsConfigPriority
    {
        NetworkHighLocalLow,
        Optimistic
    }
}
