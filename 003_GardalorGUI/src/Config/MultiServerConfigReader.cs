using System;

namespace Gardalor.Config
{
    public class MultiServerConfigReader : IMultiServerConfigReader
    {
        private readonly ICommonConfigReader _commonConfigReader;

        public MultiServerConfigReader(ICommonConfigReader commonConfigReader)
        {
            _commonConfigReader = commonConfigReader ?? throw new ArgumentNullException(nameof(commonConfigReader));
        }
    }
}
