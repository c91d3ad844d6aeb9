namespace Gardalor.GUI.Common.ClientConfig
{
    internal enum ReloadMode
    {
        NotNeeded,
        Delayed,
        Forced
    }
}
