/*
 * String keys for discovery data; being const, their values are compiled into the code that uses
 * them.
 */
namespace Gardalor.Discovery
{
    public class DiscoveryDataKeys
    {
        public const string OnvifMediaPath = "OnvifMediaPath";
        public const string OnvifPortKey = "OnvifPort";
        public const string WebPortKey = "WebPort";
        public const string MacAddressKey = "Mac";
        public const string SerialNumberKey = "SerialNumber";
    }
}
