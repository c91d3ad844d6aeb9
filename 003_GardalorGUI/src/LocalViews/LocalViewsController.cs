using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;

namespace Gardalor.GUI.LocalViews
{
    public class LocalViewsController
    {
        private LocalViewVm _currentLocalViewVm;

        public LocalViewsController(IEnumerable<BaseViewVm> viewVms, IEnumerable<Guid> pinnedViewIds, Guid currentViewId)
        {
            ViewVms = new ObservableCollection<BaseViewVm>(viewVms);

            var pinned = new HashSet<Guid>(pinnedViewIds ?? Enumerable.Empty<Guid>());
            foreach (var viewVm in ViewVms)
                viewVm.IsPinned = pinned.Contains(viewVm.Id);

            _currentLocalViewVm = LocalViewVms.FirstOrDefault(view => view.Id == currentViewId) ?? LocalViewVms.FirstOrDefault();
        }

        public event Action CurrentLocalViewChanged;

        public ObservableCollection<BaseViewVm> ViewVms { get; }

        public List<LocalViewVm> LocalViewVms => ViewVms.OfType<LocalViewVm>().ToList();

        public List<AutoSwitchableViewVm> AutoSwitchableViewVms => ViewVms.OfType<AutoSwitchableViewVm>().ToList();

        public LocalViewVm CurrentLocalViewVm
        {
            get { return _currentLocalViewVm; }
            set
            {
                if (_currentLocalViewVm == value)
                    return;

                _currentLocalViewVm = value;
                CurrentLocalViewChanged?.Invoke();
            }
        }

        public List<GridViewerInfo> GetViewersInfoForCurrentView()
        {
            var result = new List<GridViewerInfo>();
            if (CurrentLocalViewVm == null)
                return result;

            foreach (var cell in CurrentLocalViewVm.ViewCellConfigs)
            {
                var cellConfig = cell.CellConfig;
                if (cellConfig == null)
                    continue;

                result.Add(new GridViewerInfo(cell.CellPositionInGrid, cellConfig.Mode, cellConfig.ChannelGuid,
                    cellConfig.ArchivePlayParams.PlayTime, cellConfig.ArchivePlayParams.PlaySpeed));
            }
            return result;
        }

        public Guid GetViewIdIfViewExists(GridTypes gridType, List<Guid> channels)
        {
            var view = LocalViewVms.FirstOrDefault(localViewVm =>
                localViewVm.GridType == gridType &&
                localViewVm.ViewCellConfigs.Count == channels.Count &&
                localViewVm.ViewCellConfigs.All(cell => cell.CellConfig != null && channels.Contains(cell.CellConfig.ChannelGuid)));
            return view?.Id ?? Guid.Empty;
        }

        public ViewInfo GetViewInfo(LocalViewVm localViewVm)
        {
            return new ViewInfo
            {
                ViewInfoId = localViewVm.Id,
                ViewName = localViewVm.Name,
                GridType = localViewVm.GridType,
                GridCells = localViewVm.ViewCellConfigs
                    .Where(cell => cell.CellConfig != null)
                    .Select(cell => new GridCellParameters
                    {
                        CellIndex = cell.CellPositionInGrid,
                        ChannelId = cell.CellConfig.ChannelGuid,
                        IsArchive = cell.CellConfig.Mode != GridCellMode.Realtime,
                        ArchiveStartTime = cell.CellConfig.ArchivePlayParams.PlayTime,
                        ArchivePlaySpeed = cell.CellConfig.ArchivePlayParams.PlaySpeed
                    })
                    .ToList()
            };
        }

        /// <summary>
        /// Виды клиента, запущенного на мониторе clientCreatedOnMonitor (у клиента каждого монитора свои виды).
        /// </summary>
        public MonitorInfo GetMonitorInfo(int clientCreatedOnMonitor, bool isProductTypeServicesEnabled)
        {
            return new MonitorInfo
            {
                ViewInfos = LocalViewVms.Select(GetViewInfo).ToList()
            };
        }

        public void AddCreatedViewUnderPinned(LocalViewVm localViewVm)
        {
            var index = 0;
            while (index < ViewVms.Count && ViewVms[index].IsPinned)
                index++;

            ViewVms.Insert(index, localViewVm);
        }
    }
}
