namespace Gardalor.Config
{
    public class ChannelFullConfig
    {
        public ChannelFullConfig(ChannelDeviceDef chDef)
        {
            ChDef = chDef;
        }

        public ChannelDeviceDef ChDef { get; }

        public ChannelBinding Bindings { get; set; } = new ChannelBinding();
    }
}
