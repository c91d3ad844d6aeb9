namespace Gardalor.Config
{
    public class ChannelFullConfig
    {
        public ChannelFullConfig(ChannelDeviceDef chDef)
        {
            ChDef = chDef;
        }

        public ChannelDeviceDef ChDef { get; }
    }
}
