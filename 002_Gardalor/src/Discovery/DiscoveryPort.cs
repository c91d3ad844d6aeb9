/*
 * Pair of a port value and its default, both set only through the constructor and read-only from
 * outside.
 */
namespace Gardalor.Discovery
{
    public class DiscoveryPort
    {
        public int DefaultValue { get; private set; }
        public int Value { get; private set; }
        public DiscoveryPort(int value, int defaultValue)
        {
            DefaultValue = defaultValue;
            Value = value;
        }
    }
}
