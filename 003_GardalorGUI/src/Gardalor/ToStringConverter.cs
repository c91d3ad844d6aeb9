using Gardalor.Config;

namespace Gardalor
{
    public class ToStringConverter : IToStringConverter
    {
        public ToStringConverter(ICommonConfigReader commonConfigReader)
        {
        }
    }
}
