namespace Gardalor.Config
{
    public class StreamSettings
    {
        public bool IsEnabled { get; set; }
    }
}
