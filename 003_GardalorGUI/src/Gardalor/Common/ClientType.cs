using System.ComponentModel;

namespace Gardalor.Common
{
    public enum ClientType
    {
        [Description("Common.ClientType.CLIENT")]
        CLIENT
    }
}
