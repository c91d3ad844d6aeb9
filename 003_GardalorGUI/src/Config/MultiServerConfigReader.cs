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

        public SecServer GetServer(Guid serverId)
        {
            return _commonConfigReader.ConfigExists ? _commonConfigReader.GetCommonConfig().GetServer(serverId) : null;
        }
    }
}
