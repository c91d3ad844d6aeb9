/*
 * Refreshes the list of channels to export from a checkable channel tree.
 */
using System.Collections.Generic;
using GUISDK;

namespace Gardalor.GUI
{
    public interface IArchiveExport
    {
        void UpdateExportingChannels(CheckableChannelTreeViewModel root, List<ChannelForExport> exportingChannels);
    }
}
