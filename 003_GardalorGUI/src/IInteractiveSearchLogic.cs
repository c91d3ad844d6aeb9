/*
 * Interactive search logic that receives its frame-removal handler, time solver, session config
 * and cross-camera starter through Init, and creates search filters by filter type.
 */
using System;
using Gardalor.Archiving;
using Gardalor.Search;
using CommonTools.Indexing;

namespace Gardalor.GUI
{
    internal interface IInteractiveSearchLogic : IDisposable, ISearchLogic
    {
        void Init(RemoveMaxTimeFramePartHandler removeFramePartWithMaxTime, ITimeSolver timeSolver, SearchFilterSessionConfig sessionConfig, Action<CrossCameraStartData> externalStarter);

        SearchFilterSdkBase CreateFilter(SearchFilterType filterType);
    }
}
