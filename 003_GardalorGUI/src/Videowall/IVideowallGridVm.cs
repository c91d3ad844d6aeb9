/*
 * Exposes monitors as a read-only observable collection, so views see changes but cannot edit it.
 */
using System.Collections.ObjectModel;

namespace Gardalor.GUI.Videowall
{
    internal interface IVideowallGridVm
    {        
        ReadOnlyObservableCollection<VideowallMonitorVm> Monitors { get; }
        int ColumnsCount { get; }
    }
}
